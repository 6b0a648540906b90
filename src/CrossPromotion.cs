/*
 * The promotion of other games that a scene may hold. Instance is null when the scene has none.
 */
using UnityEngine;

public class CrossPromotion : MonoBehaviour
{
	private static CrossPromotion m_instance;

	// The promotion banner of the scene.
	public GameObject promotion;

	public static CrossPromotion Instance
	{
		get { return m_instance; }
	}

	void Awake()
	{
		m_instance = this;
	}

	public void ShowPromotion()
	{
		promotion.SetActive(true);
	}
}
