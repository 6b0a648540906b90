using UnityEngine;

public class HelpBubble : TorriMexBehaviour
{
	/// <summary>
	/// Set by Awake and shared by every static method, so ShowBubble, ShowBubbleFTUE and HideBubble
	/// throw if called before an instance has run Awake; a later instance's Awake overwrites them.
	/// </summary>
	private static UIButton m_transButton;
	private static InfoBubble m_popup;

	protected override void Awake()
	{
		base.Awake();
		m_popup = GetComponentInChildren<InfoBubble>();
		// If "Generic/trans" is missing, Find returns null and GetComponent throws.
		m_transButton = base.transform.Find("Generic/trans").GetComponent<UIButton>();
	}

	protected override void Start()
	{
		base.Start();
		// Tapping the button hides the popup through HideDelegate.
		m_transButton.SetValueChangedDelegate(HideDelegate);
	}

	protected override void Update()
	{
		base.Update();
	}

	private void HideDelegate(IUIObject obj)
	{
		m_popup.HideInfoBubble();
	}

	public static void ShowBubble(Vector3 position, InfoBubble.eBubbleAlignement align, string heading, string msg, float min_width = 4f)
	{
		// Any open bubble is hidden before the new one is shown.
		HideBubble();
		m_popup.ShowInfoBubble(position, align, heading, msg, min_width, InfoBubble.eCallOfAction.None);
	}

	public static void ShowBubbleFTUE(Vector3 position, InfoBubble.eBubbleAlignement align, string heading, string msg, float min_width = 4f)
	{
		HideBubble();
		m_popup.ShowInfoBubble(position, align, heading, msg, min_width, InfoBubble.eCallOfAction.None);
		BoxCollider boxCollider;
		if (m_transButton.GetComponent<Collider>() == null)
		{
			boxCollider = m_transButton.gameObject.AddComponent<BoxCollider>();
		}
		else
		{
			boxCollider = (BoxCollider)m_transButton.GetComponent<Collider>();
		}
		// A zero-size collider gives the button nothing to hit, so taps no longer reach
		// HideDelegate.
		boxCollider.size = Vector3.zero;
		Transform transform = m_popup.transform.Find("trans_1");
		if (transform != null)
		{
			// Throws if "trans_1" exists but has no Collider.
			transform.GetComponent<Collider>().enabled = false;
		}
	}

	public static void HideBubble()
	{
		m_popup.HideInfoBubble();
	}
}
