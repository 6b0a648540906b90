/*
 * Credits popup. The trans and close buttons close it, and the back button shows the user-data bar
 * again and opens the settings popup.
 */
using UnityEngine;

/// <summary>
/// The credits, opened from the settings popup; the back button returns to the settings.
/// </summary>
public class CreditsPopUp : PopupBase, IMenuScreen
{
    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_backButton;

    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    public override void GetAllHandler()
    {
        base.GetAllHandler();

        m_trans = transform.Find("credits/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("credits/bg/close_button").GetComponent<UIButton>();
        m_backButton = transform.Find("credits/back_button").GetComponent<UIButton>();

        // The trans button and the close button share one handler that only closes the popup.
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_backButton.SetValueChangedDelegate(BackButtonDelegate);
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.HidePopupScreen();
    }

    private void BackButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Opening the credits hid the user-data bar; the settings popup is shown with it.
        MenuControllerObject.UserDataScreenObject.ShowScreen(false);
        // The settings popup is opened directly, with no HidePopupScreen call before it.
        MenuControllerObject.ShowPopupScreen("SettingsPopupScreen");
    }
}
