// Stand-in for the EZ GUI kit: SpriteRoot, the base of every sprite (colour, size, texture kept as values)
using UnityEngine;

[KitComponent]
public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public float width;
	public float height;
	public Texture2D texture;

	public Color Color
	{
		get { return color; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetTexture(Texture2D tex)
	{
		texture = tex;
	}
}
