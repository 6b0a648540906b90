/*
 * Sets the "_GrayScale" float on this renderer's material instance.
 */
using UnityEngine;

public class GrayScale : MonoBehaviour
{
	Renderer m_renderer ;

	void Awake ()
	{
		m_renderer = GetComponent <Renderer> ();
	}

	public void ChangeGrayScale(float value)
	{
		m_renderer.material.SetFloat("_GrayScale", value);
	}
}
