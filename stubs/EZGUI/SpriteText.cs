// Stand-in for the EZ GUI kit: SpriteText, a text label (string, font, size and colour kept as values)
using System;
using UnityEngine;

[KitComponent]
public class SpriteText : MonoBehaviour
{
	public string text = "";
	public TextAsset font;
	public float characterSize = 1f;
	public float maxWidth;
	public Color color = Color.white;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public Color Color
	{
		get { return color; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	// The material only changes what is drawn.
	public void SetFont(TextAsset newFont, Material mat)
	{
		font = newFont;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	// No glyph metrics without the font art: each character counts half a character size wide.
	public float GetWidth(string str)
	{
		return str.Length * characterSize * 0.5f;
	}

	// Lines of the text as shown, wrapped at maxWidth when one is set.
	public int GetDisplayLineCount()
	{
		int lines = 0;
		foreach (string line in text.Split('\n'))
			lines += maxWidth > 0f ? Math.Max(1, (int)Math.Ceiling(GetWidth(line) / maxWidth)) : 1;
		return lines;
	}
}
