/*
 * Makes its object blink while active by switching the object's layer between HideGUI and GUI.
 * Activate shows the object and starts the blinking, Deactivate hides the object; when the
 * component is switched off, the object is left shown.
 */
using UnityEngine;

public class Blink : MonoBehaviour {

	private GameObject m_gameObject;
	private float m_fElapsedTime;

	void Awake()
	{
		m_gameObject = gameObject;
		m_fElapsedTime = 0f;
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (m_gameObject.activeSelf) {
			m_fElapsedTime += Time.deltaTime;
			// Each one-second cycle is HideGUI for 0.5 s, then GUI for 0.5 s. At 1.0 s the timer
			// resets and the layer is left unchanged for that frame.
			if( m_fElapsedTime < 0.5f )
				gameObject.layer = LayerMask.NameToLayer("HideGUI");
			else if(m_fElapsedTime < 1.0f )
				gameObject.layer = LayerMask.NameToLayer("GUI");
			else
				m_fElapsedTime = 0f;
		}
	}

	void OnDisable () {
		gameObject.layer = LayerMask.NameToLayer("GUI");
	}

	public void Activate () {
		gameObject.SetActive(true);
		enabled = true;
	}

	public void Deactivate () {
		gameObject.SetActive(false);
	}
}
