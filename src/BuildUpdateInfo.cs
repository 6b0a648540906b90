/*
 * Shows the build-update popup. Awake finds and wires its three buttons once, and ShowScreen
 * writes the current build number on every opening. Any of the three buttons closes the popup
 * through the menu controller, with an exit sound.
 */
using UnityEngine;

/// <summary>
/// "What's new" popup shown once after an update (GarageScreen, pref "TierUpdate"); it names the
/// build version.
/// </summary>
public class BuildUpdateInfo : PopupBase, IMenuScreen
{
    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_okButton;
    private SpriteText m_versionText;

    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    public override void GetAllHandler()
    {
        base.GetAllHandler();

        m_trans = transform.Find("buildinfo/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("buildinfo/bg/close_button").GetComponent<UIButton>();
        m_okButton = transform.Find("buildinfo/ok_button").GetComponent<UIButton>();
        m_versionText = transform.Find("buildinfo/version").GetComponent<SpriteText>();

        // The trans, close and OK buttons share one handler, so each of them only closes the
        // popup.
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_okButton.SetValueChangedDelegate(CloseButtonDelegate);
    }

    public override void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
        m_versionText.Text = Globals.CurrentBuildVersionNumber;
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        // The sound plays only when the UI clip table has entries; with an empty table the popup
        // still closes, without sound.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.HidePopupScreen();
    }
}
