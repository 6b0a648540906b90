/*
 * Runs the photo share popup, which lets the player post a screenshot to Facebook or Twitter for
 * gold. GetAllHandler wires four buttons and computes the reward once, and ShowScreen shows that
 * reward. Each share path checks connectivity, then either starts a login or publishes the image.
 * Publishing dims the used button, bumps a per-network count in ShareManager and asks ShareManager
 * whether that count earns the reward. Facebook shares can also finish later through
 * GiveFacebookShareReward, gated by IsComingFromPhotoShareScreen, and HideScreen re-enables both
 * share buttons.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class PhotoSharePopUp : MenuBaseScreen, IMenuScreen
{
    #region Member Variables

    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_fbButton;
    private UIButton m_twitterButton;

    private int m_shareReward;
    private SpriteText m_shareText;

    /// <summary>
    /// Set by FacebookShareDelegate before any connectivity or session check;
    /// GiveFacebookShareReward publishes only while it is true and clears it afterwards.
    /// </summary>
    public bool IsComingFromPhotoShareScreen = false;

    #endregion // Member Variables

    #region Unity Methods

    private void Awake()
    {
        // Runs the base screen setup before this screen looks up its own children.
        base.Awake();

        // Handlers and the reward amount are resolved here, so m_shareReward reflects the
        // progression level at Awake unless GetAllHandler is called again.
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

    public void GetAllHandler()
    {
        // Paths are relative to this object; if a child is missing, Find returns null and the
        // chained GetComponent call throws, so the hierarchy must match these names.
        m_trans = transform.Find("photoshare/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("photoshare/bg/close_button").GetComponent<UIButton>();
        m_fbButton = transform.Find("photoshare/facebook_button").GetComponent<UIButton>();
        m_twitterButton = transform.Find("photoshare/twitter_button").GetComponent<UIButton>();

        m_shareText = transform.Find("photoshare/share_amount_text").GetComponent<SpriteText>();

        // Base reward for a photo share, scaled by progression on the next line.
        m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.PHOTO_SHARE);

        // Integer division gives the multiplier: level 10 gives 0, clamped to 1; level 40 gives 2;
        // level 90 gives 6, clamped to 4. So a base of 50 becomes 50, 100 or 200.
        m_shareReward *= Mathf.Clamp(PlayerProgression.Instance.CurrentProgressionLevel / 15, 1, 4);

        // The trans element and the close button both route to HomeButtonDelegate, so either one
        // closes the popup.
        m_trans.SetValueChangedDelegate( HomeButtonDelegate );
        m_closeButton.SetValueChangedDelegate( HomeButtonDelegate );
        m_fbButton.SetValueChangedDelegate( FacebookShareDelegate );
        m_twitterButton.SetValueChangedDelegate( TwitterShareDelegate );
    }

    public void ShowScreen( bool immidiate = false )
    {
        gameObject.SetActive( true );

        // The localized string is a format whose {0} gets a symbol prefix plus the scaled reward;
        // it is rebuilt each time the popup opens.
        m_shareText.Text = string.Format(GetTextById("share_amount_text"), "∞ " + m_shareReward);
    }

    public bool HideScreen( bool immidiate = false )
    {
        gameObject.SetActive(false); 

        // Restores input and full alpha on both share buttons, undoing the disabled state and 0.2
        // alpha set after a share, so each network can be used once per showing.
        m_fbButton.controlIsEnabled = true;
        m_fbButton.SetColor(new Color(m_fbButton.color.r, m_fbButton.color.g, m_fbButton.color.b, 1.0f));

        m_twitterButton.controlIsEnabled = true;
        m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 1.0f));       
        
        return true;
    }

    public void UpdateScreen()
    {
    }

    public string BackScreenName()
    {
        // Name reported as the screen behind this popup.
        return "PhotoMode";
    }

    #endregion //IMenuScreen

    #region Button Delegates

    void HomeButtonDelegate( IUIObject obj )
    {
        // The clip plays only when the effect table is non-empty; the same guard precedes every
        // clip in this class.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol,  false, "amtag_SFX" );
        }
    
        MenuControllerObject.HidePopupScreen();
    }

    void FacebookShareDelegate( IUIObject obj )
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,  false, "amtag_SFX" );
        }
        // Logged on every tap, before connectivity is known; the matching succeed event is logged
        // only once a valid session is found.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "fb_photo_share", "request_send");

        IsComingFromPhotoShareScreen = true;

        // Only LAN or carrier data count as online; NotReachable falls to the no-internet popup.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
                                        // With a valid session, the share and reward run at once.
                                        // Otherwise this method only starts a login and does not
                                        // share; GiveFacebookShareReward can complete the share
                                        // later while the flag is still set.
                                        if (FacebookScript.Instance.IsSessionValid())
                                        {
                                            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "fb_photo_share", "request_succeed");

                                            string msg = GetTextById("fb_photoshare_" + UserData.Instance.SelectedRobotName);

                                            FacebookScript.Instance.PublishImage("Screenshot.png", msg);  //image and message to share on facebook

                                            // Disables and dims the button so it cannot be tapped
                                            // again until HideScreen restores it.
                                            m_fbButton.controlIsEnabled = false;
                                            m_fbButton.SetColor(new Color(m_fbButton.color.r, m_fbButton.color.g, m_fbButton.color.b, 0.2f));

                                            // The count is incremented before the check, so
                                            // DoPlayerGetReward sees the new total, e.g. 1 on the
                                            // first share.
                                            ShareManager.Instance.FacebookPhotoShareCount++;

                                            if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookPhotoShareCount))
                                            {
                                                // Requires a CoinCollectionVFX child under the
                                                // button.
                                                ParticleSystem particle = m_fbButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();  //coin reward effect;

                                                particle.Play();

                                                // Grants the scaled amount from GetAllHandler.
                                                // ToString("000") pads the level, e.g. 7 becomes
                                                // league_node_007.
                                                UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
                                                CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "fb_photo_share", m_shareReward);
                                                CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_photo_share", m_shareReward);

                                                // Refreshes the user data screen so the new balance
                                                // shows.
                                                MenuControllerObject.UserDataScreenObject.UpdateScreen();
                                            }
                                            else
                                            {
                                                // No reward this time: the share has already been
                                                // published, and the popup's confirm callback only
                                                // plays a tap sound.
                                                GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"),
                                                                                    string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (string status2) =>
                                                                                    {
                                                                                        if (UISFXHelper.uiSfxDict.Count > 0)
                                                                                        {
                                                                                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                                                                        }
                                                                                    });
                                            }
                                        }
                                        else
                                        {
                                            FacebookScript.Instance.FacebookLogin();
                                        }
        }
        else
        {
            // Nothing is shared or counted here, but the flag set above stays true.
            GenericPopup.ShowPopup( GetTextById("no_internet_heading"), GetTextById("no_internet_msg"),
                                        string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (string status) =>
                                        {
                                            if (UISFXHelper.uiSfxDict.Count > 0)
                                            {
                                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                            }
                                        });
        }
    }

    void TwitterShareDelegate( IUIObject obj )
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,  false, "amtag_SFX" );
        }

        // Unlike Facebook, the Twitter path keeps no pending flag; after a login, posting happens
        // only through PostImageOnTwitter.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "twitter_photo_share", "request_send");

        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            if (TwitterScript.Instance.IsSessionValid())
            {
                PostImageOnTwitter();
            }
            else
            {
                TwitterScript.Instance.TwitterLogin();
            }
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"),
                                        string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (string status) =>
                                        {
                                            if (UISFXHelper.uiSfxDict.Count > 0)
                                            {
                                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                            }
                                        });
        }       
    }

    /// <summary>
    /// Completes a Facebook share started on this popup, using the same publish, dim, count and
    /// reward steps as the click path. It also records a GameAnalytics source event, and unlike the
    /// click path it shows no popup when no reward is due.
    /// </summary>
    public void GiveFacebookShareReward()
    {
        if (IsComingFromPhotoShareScreen == true)
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "fb_photo_share", "request_succeed");

            string msg = GetTextById("fb_photoshare_" + UserData.Instance.SelectedRobotName);

            FacebookScript.Instance.PublishImage("Screenshot.png", msg);  //image and message to share on facebook

            m_fbButton.controlIsEnabled = false;
            m_fbButton.SetColor(new Color(m_fbButton.color.r, m_fbButton.color.g, m_fbButton.color.b, 0.2f));

            ShareManager.Instance.FacebookPhotoShareCount++;

            if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookPhotoShareCount))
            {
                ParticleSystem particle = m_fbButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();  //coin reward effect;

                particle.Play();

                UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
                CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "fb_photo_share", m_shareReward);
                CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_photo_share", m_shareReward);

                // Records the gold as a resource source in GameAnalytics, with both currency and
                // item type GOLD.
                GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Photo Share");

                MenuControllerObject.UserDataScreenObject.UpdateScreen();
            }

            // Cleared whether or not a reward was given, so a repeat call does nothing until the
            // next Facebook click.
            IsComingFromPhotoShareScreen = false;
        }
    }

    /// <summary>
    /// Posts the screenshot to Twitter; TwitterShareDelegate calls it directly when the session is
    /// valid. It mirrors the Facebook reward flow using TwitterPhotoShareCount and its own
    /// analytics labels, and shows the no-reward popup when the count earns nothing.
    /// </summary>
    public void PostImageOnTwitter()
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "photo_share_popup", "twitter_photo_share", "request_succeed");

        string msg = GetTextById("twitter_photoshare_" + UserData.Instance.SelectedRobotName);

        TwitterScript.Instance.TweetWithImage("Screenshot.png", msg);
            
        m_twitterButton.controlIsEnabled = false;
        m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 0.2f));

        // Incremented before the reward check, as on the Facebook path.
        ShareManager.Instance.TwitterPhotoShareCount++;

        if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterPhotoShareCount))
        {
            ParticleSystem particle = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();  //coin reward effect;

            particle.Play();

            UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "tweet_photo", m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "tweet_photo", m_shareReward);

            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "Tweet Photo");

            MenuControllerObject.UserDataScreenObject.UpdateScreen();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), 
                                                string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (string status2) =>
                                                {
                                                    if (UISFXHelper.uiSfxDict.Count > 0)
                                                    {
                                                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                                    }
                                                });
        }   
    }

    #endregion //Button Delegates
}
