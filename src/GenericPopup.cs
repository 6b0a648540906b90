/*
 * Runs a single modal popup through static state: Awake on the scene instance caches the child
 * buttons and labels into static fields, wires their delegates and hides the popup, after which
 * any code can call ShowPopup or HidePopup without a reference. ShowPopup stores the type and
 * callback, fills the texts and turns on the buttons for that type. A button press hides the popup
 * first and then passes the callback "yes", "no" or an empty string. ShowPopup does nothing until
 * Awake has run.
 */
using UnityEngine;
using System;

public class GenericPopup : MenuBaseScreen
{
	/// <summary>
	/// The type picks which buttons appear and how closing behaves. Confirm and Ok share the
	/// confirm button and differ only in whether closing through the background or the close button
	/// reports to the callback. None turns on no buttons itself.
	/// </summary>
	public enum PopupType
	{
		None,
		Confirm,
		Buy,
		YesNo,
		Ok
	}

	/// <summary>
	/// Background button, wired to the same handler as the close button, so tapping it closes the
	/// popup the same way.
	/// </summary>
	private static UIButton m_trans;
	private static UIButton m_closeButton;
	private static SpriteText m_title;
	private static SpriteText m_msg1;
	private static SpriteText m_msg2;
	private static SpriteText m_confirmText;
	private static SpriteText m_gemsText;
	private static UIButton m_confirmButton;
	private static UIButton m_buyButton;
	private static UIButton m_yesButton;
	private static UIButton m_noButton;
	/// <summary>
	/// The type and callback of the popup now shown are replaced by each ShowPopup, so a popup
	/// opened before the previous one closes takes over its callback.
	/// </summary>
	private static PopupType m_popupType;
	private static Action<string> m_callback;
	public static GameObject m_gameObject;
	/// <summary>
	/// Local position of the first child as laid out in the scene. ShowPopup starts from it on
	/// every call, so the None offset does not pile up.
	/// </summary>
	private static Vector3 m_childDefaultPos;
	private static GameObject m_arrowObject;
	private static bool m_isAnyPopupVisible;

	private void Awake ()
	{
		base.Awake ();
		m_gameObject = base.gameObject;
		// Captured before ShowPopup has had a chance to move the child.
		m_childDefaultPos = m_gameObject.transform.GetChild (0).localPosition;

		m_trans         = transform.Find ("bg/trans").GetComponent<UIButton> ();
		m_closeButton   = transform.Find ("bg/close_button").GetComponent<UIButton> ();

		m_confirmButton = transform.Find ("confirm_button").GetComponent<UIButton> ();
		m_buyButton     = transform.Find ("buy_button").GetComponent<UIButton> ();
		m_yesButton     = transform.Find ("yes_button").GetComponent<UIButton> ();
		m_noButton      = transform.Find ("no_button").GetComponent<UIButton> ();

		m_title         = transform.Find ("title").GetComponent<SpriteText> ();
		m_msg1          = transform.Find ("msg1").GetComponent<SpriteText> ();
		m_msg2          = transform.Find ("msg2").GetComponent<SpriteText> ();

		m_confirmText   = transform.Find ("confirm_button/confirm_text").GetComponent<SpriteText> ();
		m_gemsText      = transform.Find ("buy_button/gems_text").GetComponent<SpriteText> ();

		m_arrowObject   = transform.Find ("arrow").gameObject;

		m_confirmButton.SetValueChangedDelegate (ConfirmButtonDelegate);
		m_buyButton.SetValueChangedDelegate (BuyButtonDelegate);
		m_yesButton.SetValueChangedDelegate (YesButtonDelegate);
		m_noButton.SetValueChangedDelegate (NoButtonDelegate);
		m_trans.SetValueChangedDelegate (CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate (CloseButtonDelegate);

		// Starts hidden with its buttons off. Deactivating the GameObject does not stop the static
		// ShowPopup from turning it back on later.
		ClosePopop ();
	}

	private void Start ()
	{
		base.Start ();
	}

	private void Update ()
	{
		base.Update ();
	}

	/// <summary>
	/// Handles both the close button and the background. Ok and YesNo close and call back with an
	/// empty string, so a YesNo caller sees neither "yes" nor "no". Buy and Confirm close without
	/// calling back. None does nothing, so the background cannot dismiss it. The exit sound plays
	/// for Ok, Buy and Confirm, and only when the sound table has entries.
	/// </summary>
	void CloseButtonDelegate (IUIObject obj)
	{
		if (m_popupType == PopupType.Ok) {
						if (UISFXHelper.uiSfxDict.Count > 0) {
								AudioManager.PlayClip ((AudioClip)UISFXHelper.uiSfxDict ["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
						}
						ClosePopop ();
						if (m_callback != null) {
								m_callback (string.Empty);
						}
				} else if (m_popupType == PopupType.YesNo) {
						ClosePopop ();
						if (m_callback != null) {
								m_callback (string.Empty);
						}
				} else if (m_popupType != PopupType.None) {
						if (UISFXHelper.uiSfxDict.Count > 0) {
								AudioManager.PlayClip ((AudioClip)UISFXHelper.uiSfxDict ["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
						}
						ClosePopop ();
				}
	}

	/// <summary>
	/// Shared by every button handler and HidePopup. It clears the visible flag and turns the
	/// buttons off so the next ShowPopup starts from a known state. Handlers run it before the
	/// callback, so a callback can open a new popup without having it hidden again.
	/// </summary>
	private static void ClosePopop ()
	{
		m_isAnyPopupVisible = false;

		m_confirmButton.gameObject.SetActive (false);
		m_buyButton.gameObject.SetActive (false);
		m_yesButton.gameObject.SetActive (false);
		m_noButton.gameObject.SetActive (false);

		m_closeButton.gameObject.SetActive (false);

		m_gameObject.SetActive (false);
	}

	void ConfirmButtonDelegate (IUIObject obj)
	{
		ClosePopop ();
		if (m_callback != null) {
			m_callback (string.Empty);
		}
	}

	void BuyButtonDelegate (IUIObject obj)
	{
		ClosePopop ();

		if (m_callback != null) {
			m_callback (string.Empty);
		}
	}

	void YesButtonDelegate (IUIObject obj)
	{
		ClosePopop ();

		if (m_callback != null) {
			m_callback ("yes");
		}
	}

	void NoButtonDelegate (IUIObject obj)
	{
		ClosePopop ();

		if (m_callback != null) {
			m_callback ("no");
		}
	}

	/// <summary>
	/// True from ShowPopup until any close path runs ClosePopop.
	/// </summary>
	public static bool IsAnyPopupVisible {
		get {
			return m_isAnyPopupVisible;
		}
	}

	public static void ShowPopup (string title, string msg1, string msg2, string buttonCaption, PopupType type, Action<string> callback, bool showArrow = false)
	{
		// Returns without effect until Awake has stored the instance's GameObject.
		if (m_gameObject == null) {
						return;
		}

		m_isAnyPopupVisible = true;

		m_arrowObject.SetActive (false);

		// Example: a default z of 0 becomes -3 for None, and any other type puts the child back at
		// 0.
		Vector3 loCurPos = m_childDefaultPos;

		m_popupType = type;
		m_callback = callback;

		m_gameObject.SetActive (true);
		m_title.Text = title;
		m_msg1.Text = msg1;
		m_msg2.Text = msg2;

		// Clears action buttons left by a previous popup. The close button is only turned on here,
		// never off.
		m_confirmButton.gameObject.SetActive (false);
		m_buyButton.gameObject.SetActive (false);
		m_yesButton.gameObject.SetActive (false);
		m_noButton.gameObject.SetActive (false);
		switch (m_popupType) {
		case PopupType.None:
			loCurPos.z -= 3.0f;
			break;
		case PopupType.Buy:
			m_buyButton.gameObject.SetActive (true);
			m_closeButton.gameObject.SetActive (true);
			break;
		case PopupType.Confirm:
			m_confirmButton.gameObject.SetActive (true);
			m_closeButton.gameObject.SetActive (true);
			break;
		case PopupType.YesNo:
			m_yesButton.gameObject.SetActive (true);
			m_noButton.gameObject.SetActive (true);
			m_closeButton.gameObject.SetActive (true);
			break;
		case PopupType.Ok:
			m_confirmButton.gameObject.SetActive (true);
			m_closeButton.gameObject.SetActive (true);
			break;
		}

		
		// Both captions get the same text; only the active button shows it.
		m_confirmText.Text = buttonCaption;
		m_gemsText.Text = buttonCaption;

		m_gameObject.transform.GetChild (0).transform.localPosition = loCurPos;
	}

	public static void HidePopup ()
	{
		ClosePopop ();
	}
}
