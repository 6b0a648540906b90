/*
 * Stores a callback, opens itself through the menu controller and runs that callback once when it
 * is hidden. The trans and continue buttons both hide it.
 */
using System;
using UnityEngine;

/// <summary>
/// Shown on the map after a league boss is beaten: ActivateChampionShipFeedback opens it, and the
/// callback runs once it is dismissed.
/// </summary>
public class ChampionshipFeedback : PopupBase, IMenuScreen
{
    private UIButton m_trans;
    private UIButton m_continueButton;
    private Action m_callback;

    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    public override void GetAllHandler()
    {
        base.GetAllHandler();

        m_trans = transform.Find("feedback/bg/trans").GetComponent<UIButton>();
        m_continueButton = transform.Find("feedback/continue_button").GetComponent<UIButton>();

        m_trans.SetValueChangedDelegate(ContinueButtonDelegate);
        m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
    }

    public void ActivateChampionShipFeedback(Action callback)
    {
        // The callback is kept until the popup is hidden; calling this again before then replaces
        // the earlier callback.
        m_callback = callback;
        MenuControllerObject.ShowPopupScreen("LeagueChampionShipFeedback");
    }

    public override bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);

        // The callback is read and cleared before it runs, so a second HideScreen runs nothing
        // more. A callback that opens the popup again with a new callback keeps that new one.
        Action callback = m_callback;
        m_callback = null;
        if (callback != null)
        {
            callback();
        }
        return true;
    }

    private void ContinueButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.HidePopupScreen();
    }
}
