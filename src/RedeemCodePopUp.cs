/*
 * Runs a popup where the player types a redeem code and can also claim gems for a Facebook like or
 * a Twitter follow. OKButtonDelegate normalizes the code, rejects empty input and codes already
 * recorded in CustomPlayerPref, checks connectivity, and then starts the CheckCodeValidity
 * coroutine. That coroutine downloads the code list on first use and caches it in redeemcodePairs,
 * matches the typed code, and grants gems or a robot depending on the reward text. Codes that
 * produce a result are recorded under Key_UsedRedeemCode so the same device rejects them later.
 * The social buttons open a page, add the reward amount and set a flag that ShowScreen reads to
 * keep the button hidden.
 */
using UnityEngine;
using System;
public class RedeemCodePopUp : PopupBase, IMenuScreen
{
    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_okButton;
    //reward
    private UIButton m_fbLikeButton;
    private UIButton m_twitterFollowButton;

    //reward amounts
    private SpriteText m_fbLikeGemsReward;
    private SpriteText m_twitterFollowGemsReward;

    //code value
    private UITextField m_enteredRedeemCode;
    private string m_lastEnteredRedeemCode;
    /// <summary>
    /// The full key is this prefix plus the lowercased, trimmed code, for example
    /// "UsedRedeemCode_summer50". Its presence is what blocks a second redemption before any
    /// network request is made.
    /// </summary>
    private const string Key_UsedRedeemCode = "UsedRedeemCode_";

    private string m_redeemCodeURL = "https://cdn.example/redeemcode/redeemcode.txt";

    /// <summary>
    /// Maps code to reward text, filled once from the download. Keys are trimmed when stored and
    /// compared in lowercase at lookup.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> redeemcodePairs = new System.Collections.Generic.Dictionary<string, string>();
    
    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public void GetAllHandler()
    {
        base.GetAllHandler();
        m_fbLikeGemsReward = transform.Find ("redeemcode/share/facebook_like_btn/gems_reward").GetComponent<SpriteText> ();
        m_twitterFollowGemsReward = transform.Find ("redeemcode/share/tweet_follow_button/gems_reward").GetComponent<SpriteText> ();
        m_enteredRedeemCode = transform.Find ("redeemcode/code/enter_code_area").GetComponent<UITextField> ();
        m_trans = transform.Find("redeemcode/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("redeemcode/bg/close_button").GetComponent<UIButton>();
        m_okButton = transform.Find("redeemcode/code/redeem_btn").GetComponent<UIButton>();
        m_fbLikeButton = transform.Find("redeemcode/share/facebook_like_btn").GetComponent<UIButton>();
        m_twitterFollowButton = transform.Find("redeemcode/share/tweet_follow_button").GetComponent<UIButton>();

        // Tapping the backdrop and tapping the close button both go through CloseButtonDelegate.
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_okButton.SetValueChangedDelegate(OKButtonDelegate);
        m_fbLikeButton.SetValueChangedDelegate(FacebookLikeDelegate);
        m_twitterFollowButton.SetValueChangedDelegate(TwitterFollowDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen (immidiate);
        m_enteredRedeemCode.Text = string.Empty;
        // The reward amount is prefixed to the localized format string; the share buttons are
        // hidden when FreeGemsManager already has the matching flag set.
        m_fbLikeGemsReward.Text = string.Format(GetTextById("free_gems_reward"), "‰ " + FreeGemsManager.Instance.GetRewardAmount (eShareRewardType.FB_LIKE));
        m_twitterFollowGemsReward.Text = string.Format(GetTextById("free_gems_reward"), "‰ " + FreeGemsManager.Instance.GetRewardAmount (eShareRewardType.TWITTER_FOLLOW));
        if (FreeGemsManager.Instance.PlayerLikeOnFacebook)
            m_fbLikeButton.gameObject.SetActive (false);
        if (FreeGemsManager.Instance.PlayerFollowOnTwitter)
            m_twitterFollowButton.gameObject.SetActive (false);
    }

    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen (immidiate);
        // Deactivates the whole popup object after the base hide runs.
        gameObject.SetActive (false);
        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

    public string BackScreenName()
    {
        base.BackScreenName();
        return string.Empty;
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.HideMiniPopupScreen ();
        // A sound is played only when the UI sound dictionary has entries; the same check comes
        // before every clip in this class.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    private void OKButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // The code is normalized before both checks and before the saved key is built, so " ABC12
        // " and "abc12" count as the same code.
        string redeemcode = m_enteredRedeemCode.Text.ToLower().Trim ();
        if (string.IsNullOrEmpty (redeemcode)) {
            RedeemCodeErrorMessage ();
            return;
        }
        if (CustomPlayerPref.HasKey (Key_UsedRedeemCode + redeemcode)) {
            RedeemCodeErrorMessage ();
            return;
        }

        // Only carrier data or a local network counts as online. Any other reachability value
        // shows the no-internet popup and clears the field without a request.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
            // A wait popup with no button text is shown first; the result popups from the
            // coroutine come after it.
            GenericPopup.ShowPopup(string.Empty, GetTextById("please_wait_msg"), string.Empty, string.Empty, GenericPopup.PopupType.None, (status) => {
                return;
            });
            // The coroutine is started by its method name as a string, so renaming
            // CheckCodeValidity requires changing this string as well.
            StartCoroutine ("CheckCodeValidity");
        } else {

            GenericPopup.ShowPopup(GetTextById ("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) => {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
                return;
            });
            m_enteredRedeemCode.Text = string.Empty;
        }
    }

    System.Collections.IEnumerator CheckCodeValidity()
    {
        // The list is downloaded only while the cache is empty. After a failed download, or one
        // that yielded no usable lines, the next tap downloads again.
        if (redeemcodePairs.Count <= 0)
        {
            WWW www = new WWW(m_redeemCodeURL);
            yield return www;
            if (www.error == null)
            {
                // Each non-empty line is split on '~'. Lines with fewer than two fields are
                // skipped, and Trim also removes a trailing '\r', so "SUMMER50~50\r" is stored as
                // "SUMMER50" mapped to "50". Dictionary.Add throws on a key that is already
                // present.
                string[] dataLines = www.text.Split(new char[] { '\n' });
                foreach (string datapair in dataLines)
                {
                    if (string.IsNullOrEmpty(datapair)) continue;
                    string[] dataPairs = datapair.Split(new char[] { '~' });
                    if (dataPairs.Length > 1)
                    {
                        redeemcodePairs.Add(dataPairs[0].Trim(), dataPairs[1].Trim());
                    }
                }
            }
            else
            {
                // On a download error the raw error text is shown, the field is cleared, and the
                // coroutine ends before any matching.
                GenericPopup.ShowPopup(GetTextById ("error_heading"), www.error, string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) => {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    return;
                });
                m_enteredRedeemCode.Text = string.Empty;
                www.Dispose();
                yield break;
            }
            www.Dispose();
        }

        // Stays true unless a key matches, so an empty cache or an unknown code both end in the
        // invalid-code message.
        bool codeInvalid = true;

        if (redeemcodePairs.Count > 0)
        {
            // The code is read again from the field and normalized the same way as in
            // OKButtonDelegate.
            string enteredRedeemCode = m_enteredRedeemCode.Text.ToLower().Trim();
            foreach (var rpairs in redeemcodePairs)
            {
                // Linear scan over all pairs with case-insensitive keys; the loop stops at the
                // first match.
                if(rpairs.Key.ToLower() == enteredRedeemCode)
                {
                    codeInvalid = false;

                    //post the total tries value
                    CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("redeem_code_analysis_v2", "total_tries", "code_success_total", 1);
                    // The reward text decides the branch. A whole number such as "50" grants that
                    // many gems; otherwise it is treated as a robot id, checked first against
                    // owned robots and then against the robot list.
                    string reward = rpairs.Value.ToLower();
                    int res;
                    if (Int32.TryParse(reward, out res))
                    {
                        UserData.Instance.BalanceCurrency.AddGems(res);
                        MenuControllerObject.UserDataScreenObject.UpdateScreen();
                        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("redeem_code_analysis_v2", "gems_redeemed", "gems", res);

                        GenericPopup.ShowPopup(GetTextById("congratulation_heading"), string.Format(GetTextById("reward_won_gems_msg"), res), string.Empty, "OK", GenericPopup.PopupType.Confirm, (status) => {
                            if (UISFXHelper.uiSfxDict.Count > 0)
                            {
                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                            }
                            return;
                        });
                        // Recording the code here and in the two robot branches means only codes
                        // that produce one of these results are blocked later.
                        CustomPlayerPref.SetInt(Key_UsedRedeemCode + enteredRedeemCode, 1);
                        m_enteredRedeemCode.Text = string.Empty;
                    }
                    else if (UserData.Instance.OwnedRobots.Contains(reward))
                    {
                        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("redeem_code_analysis_v2", "robots_already_owned", reward, 0);

                        GenericPopup.ShowPopup(GetTextById("sorry_heading"), string.Format( GetTextById("robot_already_bought_msg"), GetTextById("robot_name_" + reward)), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) => {
                            if (UISFXHelper.uiSfxDict.Count > 0)
                            {
                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                            }
                            return;
                        });

                        // A robot the player already owns still consumes the code after the sorry
                        // message.
                        CustomPlayerPref.SetInt(Key_UsedRedeemCode + enteredRedeemCode, 1);
                        m_enteredRedeemCode.Text = string.Empty;
                    }
                    else if (RobotDataReader.Instance.IsRobotInList(reward))
                    {
                        UserData.Instance.OwnRobotInRealMoney(reward, false);
                        MenuControllerObject.UserDataScreenObject.UpdateScreen();

                        //robot level
                        string robotName = reward;
                        // The XP call uses the part before the first underscore, so "titan_gold"
                        // adds XP for "titan"; a name without an underscore is used unchanged.
                        if (robotName.Contains("_"))
                        {
                            robotName = robotName.Substring(0, robotName.IndexOf('_'));
                        }
                        //isleveledup
                        if (XPManager.Instance.AddCurrentXP(robotName, true))
                        {
                            MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
                        }
                        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("redeem_code_analysis_v2", "robots_redeemed", reward, 0);

                        GenericPopup.ShowPopup(GetTextById("congratulation_heading"), string.Format( GetTextById("reward_won_robot_msg"), GetTextById("robot_name_" + reward)), string.Empty, "OK", GenericPopup.PopupType.Confirm, (status) => {
                            if (UISFXHelper.uiSfxDict.Count > 0)
                            {
                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                            }
                            return;
                        });
                        CustomPlayerPref.SetInt(Key_UsedRedeemCode + enteredRedeemCode, 1);
                        m_enteredRedeemCode.Text = string.Empty;
                    }
                    else
                    {
                        // A matched code whose reward is neither a number nor a known robot shows
                        // the invalid message and is not recorded, so it can be entered again.
                        RedeemCodeErrorMessage();
                        m_enteredRedeemCode.Text = string.Empty;
                    }
                    // The cloud save runs for every matched code, including the
                    // unrecognized-reward branch, before the loop exits.
                    FileSystem.Instance.ManualSaveToCloud();
                    break;
                }
            }
        }

        if(codeInvalid)
        {
            RedeemCodeErrorMessage();
            m_enteredRedeemCode.Text = string.Empty;
        }
    }

    void RedeemCodeErrorMessage()
    {
        GenericPopup.ShowPopup(GetTextById ("error_heading"), GetTextById("invalid_code_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) => {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
            }
            return;
        });
        // Callers that clear the field again after this call only repeat this step.
        m_enteredRedeemCode.Text = string.Empty;
    }

    private void FacebookLikeDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // The same connectivity rule as redeeming: the reward path runs only on carrier data or a
        // local network.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            LikeOnFacebook();
        }

        else
        {
            GenericPopup.ShowPopup(GetTextById ("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) => {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
                return;
            });
        }
    }

    public void LikeOnFacebook()
    {
        Application.OpenURL("https://www.facebook.com/examplegamepage");
        // The gem amount is added as soon as the page is opened. The flag and the hidden button
        // keep the reward from being offered again when ShowScreen runs.
        int rewardAmount = FreeGemsManager.Instance.GetRewardAmount (eShareRewardType.FB_LIKE);
        UserData.Instance.BalanceCurrency.AddGems (rewardAmount);
        MenuControllerObject.UserDataScreenObject.UpdateScreen ();
        FreeGemsManager.Instance.PlayerLikeOnFacebook = true;
        m_fbLikeButton.gameObject.SetActive (false);
    }

    private void TwitterFollowDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            FollowOnTwitter();
        }

        else
        {
            GenericPopup.ShowPopup(GetTextById ("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) => {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
                return;
            });
        }
    }

    public void FollowOnTwitter()
    {
        Application.OpenURL("https://twitter.com/ExampleGamePage");
        // Twitter counterpart of LikeOnFacebook, with its own reward type and flag.
        int rewardAmount = FreeGemsManager.Instance.GetRewardAmount (eShareRewardType.TWITTER_FOLLOW);
        UserData.Instance.BalanceCurrency.AddGems (rewardAmount);
        MenuControllerObject.UserDataScreenObject.UpdateScreen ();
        FreeGemsManager.Instance.PlayerFollowOnTwitter = true;
        m_twitterFollowButton.gameObject.SetActive (false);
    }
}
