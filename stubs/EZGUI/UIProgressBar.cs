// Stand-in for the EZ GUI kit: UIProgressBar, a bar whose Value runs 0..1
using System;

public class UIProgressBar : SpriteRoot
{
	float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Math.Clamp(value, 0f, 1f); }
	}
}
