/*
 * The sliding door between the menu and the fights. CloseTheDoor and OpenTheDoor start the slide
 * and return how long it takes, so the caller can wait for it; the door comes back open when the
 * menu returns from a fight. Instance is the door of the scene, or null when the scene has none.
 */
using UnityEngine;

public class DoorSlider : MonoBehaviour
{
	private static DoorSlider m_instance;

	public float slideDuration = 1f;
	public Vector3 openPosition;
	public Vector3 closedPosition;

	// 0 is open, 1 is closed.
	private float m_closed;
	private float m_target;

	public static DoorSlider Instance
	{
		get { return m_instance; }
	}

	void Awake()
	{
		m_instance = this;
	}

	void Update()
	{
		m_closed = Mathf.MoveTowards(m_closed, m_target, Time.deltaTime / slideDuration);
		transform.localPosition = Vector3.Lerp(openPosition, closedPosition, m_closed);
	}

	public float CloseTheDoor()
	{
		m_target = 1f;
		return slideDuration;
	}

	public float OpenTheDoor()
	{
		m_closed = 1f;
		m_target = 0f;
		return slideDuration;
	}
}
