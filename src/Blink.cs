/*
 * Makes its object blink while enabled by switching the object's layer between HideGUI and GUI every
 * half second. Activate shows the object and starts the blinking, Deactivate hides the object; when
 * the component is switched off, the object is left shown.
 */
using UnityEngine;

public class Blink : MonoBehaviour {

	private float m_fElapsedTime;

	void Update () {
		m_fElapsedTime += Time.deltaTime;
		if (m_fElapsedTime >= 1.0f)
			m_fElapsedTime = 0f;

		if (m_fElapsedTime < 0.5f)
			gameObject.layer = LayerMask.NameToLayer(Globals.HideMenuLayerName);
		else
			gameObject.layer = LayerMask.NameToLayer(Globals.ShowMenuLayerName);
	}

	void OnDisable () {
		gameObject.layer = LayerMask.NameToLayer(Globals.ShowMenuLayerName);
	}

	public void Activate () {
		gameObject.SetActive(true);
		enabled = true;
	}

	public void Deactivate () {
		gameObject.SetActive(false);
	}
}
