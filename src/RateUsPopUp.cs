/*
 * Runs a rate-us prompt on top of PopupBase: three buttons close it, and one opens the app's store
 * listing when the device is online. Both outcomes log an analytics event keyed to the previous
 * progression level. The rate path also sets FreeGemsManager.PlayerRateUsTheGame before hiding the
 * popup.
 */
using UnityEngine;

public class RateUsPopUp : PopupBase, IMenuScreen
{
    #region Member Variables

    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_laterButton;
    private UIButton m_rateUsButton;

    private SpriteText m_rateUsMsg;

    private bool showingRateUs = false;

    #endregion // Member Variables

    #region Unity Methods

    private void Awake()
    {
        base.Awake();

        // Wires the buttons once at Awake, after the base setup.
        GetAllHandler();
    }

    private void Start()
    {
        base.Start();
    }

    private void Update()
    {
        base.Update();
    }

    #endregion // Unity Methods

    #region IMenuScreen

    /// <summary>
    /// Hides PopupBase's members with new. Because the class lists IMenuScreen itself, interface
    /// calls reach these methods, while calls through a PopupBase reference reach the base ones.
    /// Base lookups run first, then this popup's children are wired.
    /// </summary>
    public new void GetAllHandler()
    {
        base.GetAllHandler();

        m_trans = transform.Find("rateus/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("rateus/bg/close_button").GetComponent<UIButton>();

        m_laterButton = transform.Find("rateus/later_button").GetComponent<UIButton>();
        m_rateUsButton = transform.Find("rateus/rateus_button").GetComponent<UIButton>();

        m_rateUsMsg = transform.Find("rateus/rate_us_msg_2").GetComponent<SpriteText>();

        m_trans.SetValueChangedDelegate( CloseButtonDelegate );
        m_closeButton.SetValueChangedDelegate( CloseButtonDelegate );

        // Later behaves exactly like close: it logs rate_us_later and hides the popup.
        m_laterButton.SetValueChangedDelegate( CloseButtonDelegate );
        m_rateUsButton.SetValueChangedDelegate( RateUsButtonDelegate );
    }

    public new void ShowScreen( bool immidiate = false )
    {
        base.ShowScreen(immidiate);
    }

    public new bool HideScreen( bool immidiate = false )
    {
        base.HideScreen(immidiate);

        return true;
    }

    public new void UpdateScreen()
    {
        base.UpdateScreen();
    }

    public new string BackScreenName()
    {
        // The base result is discarded; this popup reports an empty back screen name.
        base.BackScreenName();

        return "";
    }

    #endregion // IMenuScreen

    #region Button Delegates

    void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }

                                // Uses the level before the current one, e.g. level 12 logs
                                // league_node_011; level 0 would give -1, formatted as -001.
                                int level = PlayerProgression.Instance.CurrentProgressionLevel - 1;

                                // The trans, close and later buttons all log this same later
                                // event.
                                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("rate_us_v2", "league_node_" + level.ToString("000"),
                                    CustomAnalytics.GET_BOSS_BONUS, "rate_us_later");

                                MenuControllerObject.HidePopupScreen();
    }

    void RateUsButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Any reachability other than NotReachable counts as online.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Opens the app's store page through the market URI scheme. The flag below is set
            // right after, with no confirmation that a rating was left.
            Application.OpenURL("market://details?id=com.melbevia.ironkill");

            FreeGemsManager.Instance.PlayerRateUsTheGame = true;

            int level = PlayerProgression.Instance.CurrentProgressionLevel - 1;

            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("rate_us_v2", "league_node_" + level.ToString("000"),
                CustomAnalytics.GET_BOSS_BONUS, "call_rate_us");

            MenuControllerObject.HidePopupScreen();
        }
        else
        {
            // Offline, nothing is opened or recorded, and the popup stays up behind this notice.
            GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"),
                                            string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (string status) =>
                                            {
                                                if (UISFXHelper.uiSfxDict.Count > 0)
                                                {
                                                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                                }
                                            });
        }
    }

    #endregion // Button Delegates
}
