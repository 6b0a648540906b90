// Stand-in for the EZ GUI kit: SpriteRoot, the base of every sprite (colour and width kept as values)
using UnityEngine;

[KitComponent]
public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public float width;

	public Color Color
	{
		get { return color; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	// Only the width is read back; the height and texture only change what is drawn.
	public void SetSize(float w, float h)
	{
		width = w;
	}

	public void SetTexture(Texture2D tex)
	{
	}
}
