/*
 * Runs the level-up popup. ShowScreen reads the new level and pending gem reward from XPManager,
 * clears that pending reward, works out the share gold and fills in the unlock text. It then hides
 * six text lines and starts ShowItems, which credits the gems before its first wait and then
 * reveals the lines one by one. Each share button posts through its network script, pays the share
 * gold, and then dims and disables itself. HideScreen stops the reveal and restores both share
 * buttons. In early tutorial stages the buttons are locked on opening, and the close button comes
 * back only when the reveal ends.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;
using RenmeVia;

public class LevelUpPopup : PopupBase, IMenuScreen
{
	/// <summary>
	/// Gold paid for one share. ShowScreen sets it from the level-up share amount times the
	/// progression multiplier, and both share methods credit it.
	/// </summary>
	private int m_shareReward;
	
	/// <summary>
	/// Button on the popup's background. It closes the popup the same way as the close button, and
	/// ButtonControl locks it along with the others.
	/// </summary>
	private UIButton m_trans;
	
	private UIButton m_closeButton;
	private UIButton m_facebookButton;
	private UIButton m_twitterButton;

	/// <summary>
	/// The six lines are hidden in ShowScreen and switched on in this order by ShowItems. m_line5
	/// and m_line6 are the same objects whose SpriteText shows the reward and unlock text.
	/// </summary>
	private GameObject m_line1;
	private GameObject m_line2;
	private GameObject m_line3;
	private GameObject m_line4;
	private GameObject m_line5;
	private GameObject m_line6;

	private SpriteText m_new_LevelNumber;
	private UIScrollList m_levelNumbers;
	private SpriteText m_stLevelUpReward;
	private SpriteText m_stShareReward;
	private SpriteText m_stUnlockContent;
	private GameObject m_continueArrow;
	private ParticleSystem m_gemCollectionVFX;
	/// <summary>
	/// Gem reward captured in ShowScreen. It keeps its value after XPManager's pending reward is
	/// zeroed, and ShowItems credits this copy.
	/// </summary>
	private int m_reward;

	/// <summary>
	/// GetAllHandler must run here, before any ShowScreen, because every lookup and button delegate
	/// used later is set by it.
	/// </summary>
	void Awake()
	{
		base.Awake();
		GetAllHandler();
	}

	void Start()
	{
		base.Start();
	}

	void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Each Find path is relative to this popup's transform. A missing child makes the chained call
	/// throw here, so renaming a child in the hierarchy means changing its path too.
	/// </summary>
	public void GetAllHandler()
	{
		base.GetAllHandler();
		m_continueArrow = transform.Find("level_up/arrow").gameObject;

		m_trans = transform.Find("level_up/bg/trans").GetComponent<UIButton>();
		
		m_closeButton = transform.Find("level_up/bg/close_button").GetComponent<UIButton>();
		m_facebookButton = transform.Find("level_up/share/facebook_button").GetComponent<UIButton>();
		m_twitterButton = transform.Find("level_up/share/twitter_button").GetComponent<UIButton>();
		
		m_line1 = transform.Find("level_up/level_up_1_text").gameObject;
		m_line2 = transform.Find("level_up/level_up_2_text").gameObject;
		m_line3 = transform.Find("level_up/level_up_tag").gameObject;
		m_line4 = transform.Find("level_up/level_up_reward_text").gameObject;
		m_line5 = transform.Find("level_up/level_up_reward").gameObject;
		m_line6 = transform.Find("level_up/unlock_content").gameObject;

		m_new_LevelNumber = transform.Find("level_up/level_up_tag/level_numbers/level_number").GetComponent<SpriteText>();
		m_levelNumbers = transform.Find("level_up/level_up_tag/level_numbers").GetComponent<UIScrollList>();
		m_stLevelUpReward = transform.Find("level_up/level_up_reward").GetComponent<SpriteText>();
		m_stShareReward = transform.Find("level_up/share/level_up_share_reward").GetComponent<SpriteText>();
		m_stUnlockContent = transform.Find("level_up/unlock_content").GetComponent<SpriteText>();
		m_gemCollectionVFX = transform.Find("level_up/level_up_reward/GemCollectionVFX").GetComponent<ParticleSystem>();

		// The background button and the close button share one delegate, so tapping the background
		// also closes the popup.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_facebookButton.SetValueChangedDelegate(FacebookButtonDelegate);
		m_twitterButton.SetValueChangedDelegate(TwitterButtonDelegate);
	}

	public void ShowScreen(bool immidiate = false)
	{
		// This guard only skips the sound while the sound table is empty. Once the table is
		// filled, a missing key would still throw from the indexer.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		base.ShowScreen(immidiate);
		m_continueArrow.SetActive(false);
		
		// Up to tutorial stage 3, all four buttons are locked, so nothing can be tapped until
		// ShowItems unlocks the close button at its end.
		if(FTUE.Instance.IsFTUEComplete == false && (int)FTUE.Instance.CurrentStageFTUE <= 3)
		{
			ButtonControl(false);
		}
		
		m_new_LevelNumber.Text = XPManager.Instance.CurrentLevel.ToString();
		// The pending reward is copied and then zeroed. A second opening without a new level-up
		// therefore shows and grants 0 instead of paying the same gems again.
		m_reward = XPManager.Instance.CombineReward;
		
		XPManager.Instance.CombineReward = 0;
		
		m_stLevelUpReward.Text = string.Concat("‰", m_reward);
		
		m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.LEVEL_UP);
		// Integer division by 15, clamped to 1..4, gives the multiplier. Progression level 10
		// gives 0, raised to 1; level 40 gives 2; level 75 gives 5, capped at 4. A base of 50 at
		// level 40 pays 100 gold.
		m_shareReward = m_shareReward * Mathf.Clamp(PlayerProgression.Instance.CurrentProgressionLevel/15, 1, 4);
		
		m_stShareReward.Text = string.Format(GetTextById("level_up_share_reward"), "∞ ", m_shareReward);
		
		// Only the two known unlock keys set text. Any other non-empty value leaves the earlier
		// text in place but still refreshes the garage's new-content status.
		if(XPManager.Instance.UnlockContent == string.Empty)
		{
			m_stUnlockContent.Text = string.Empty;
		}
		else
		{
			if(XPManager.Instance.UnlockContent == "supportcard")
			{
				m_stUnlockContent.Text = GetTextById("unlock_content_support_cards");
				// Support cards also get their new status marked for the current level before the
				// garage refreshes its markers.
				SupportCardManager.Instance.MakeNewStatusOnUnlock(XPManager.Instance.CurrentLevel);
			}
			
			if(XPManager.Instance.UnlockContent == "robots")
			{
				m_stUnlockContent.Text = GetTextById("unlock_content_robots");
			}
			
			MenuControllerObject.GarageScreenObject.UpdateNewContentStatus();
		}
		
		// All lines start hidden so ShowItems can reveal them. Without this, a reopened popup
		// would show them at once.
		m_line1.SetActive(false);
		m_line2.SetActive(false);
		m_line3.SetActive(false);
		m_line4.SetActive(false);
		m_line5.SetActive(false);
		m_line6.SetActive(false);
		
		// The coroutine is started by name so that HideScreen can stop it with StopCoroutine and
		// the same string.
		StartCoroutine("ShowItems");
	}
	
	/// <summary>
	/// Sets the enabled state of all four buttons together.
	/// </summary>
	public void ButtonControl(bool enable)
	{
		m_closeButton.controlIsEnabled = enable;
		m_facebookButton.controlIsEnabled = enable;
		m_twitterButton.controlIsEnabled = enable;
		m_trans.controlIsEnabled = enable;
	}
	
	/// <summary>
	/// Stopping ShowItems halts the reveal midway, but the gems were already credited before its
	/// first wait, so hiding early never withholds them. The share buttons are re-enabled and
	/// returned to full alpha so the next opening can pay for a share again.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		StopCoroutine("ShowItems");
		
		m_facebookButton.controlIsEnabled = true;
		m_twitterButton.controlIsEnabled = true;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 1.0f));
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 1.0f));

		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen();
	}

	public string BackScreenName()
	{
		return string.Empty;
	}

	/// <summary>
	/// Everything before the first yield runs inside the StartCoroutine call in ShowScreen. The
	/// gems, both custom events, the GameAnalytics source event and the currency bar refresh
	/// therefore all happen as the popup opens. The waits then space things out: 0.3, 0.3, 0.1,
	/// 1.0, 0.3 and 0.3 seconds between lines, then the gem effect and a final 0.3 seconds, about
	/// 2.9 seconds in total.
	/// </summary>
	IEnumerator ShowItems()
	{
		UserData.Instance.BalanceCurrency.AddGems(m_reward);
		// The league node is the progression level padded to three digits, so level 7 gives
		// league_node_007.
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "level_up", m_reward);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", "level_up", m_reward);
		
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", m_reward, "GEMS", "Level Up");

		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		
		yield return new WaitForSeconds(0.3f);
		
		m_line1.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		m_line2.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		m_line3.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		m_line4.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		m_line5.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		m_line6.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		m_gemCollectionVFX.Play();
		yield return new WaitForSeconds(0.3f);
		
		// This uses a wider bound than the lock in ShowScreen, so at stage 4 the arrow also
		// appears even though the buttons were never locked.
		if(FTUE.Instance.IsFTUEComplete == false && (int)FTUE.Instance.CurrentStageFTUE <= 4)
		{
			m_continueArrow.SetActive(true);
			// Only the close button is unlocked here. The share buttons and the background button
			// stay in whatever state ShowScreen left them.
			m_closeButton.controlIsEnabled = true;
		}
	}
	
	/// <summary>
	/// During the tutorial, unlocks every button before hiding the popup, then plays the tap sound.
	/// </summary>
	private void ContinueButtonDelegate(IUIObject obj)
	{
		if(FTUE.Instance.IsFTUEComplete == false)
		{
			ButtonControl(true);
		}
		
		MenuControllerObject.HideMiniPopupScreen();
		
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
	}
	
	/// <summary>
	/// Both the close button and the background button route here.
	/// </summary>
	private void CloseButtonDelegate(IUIObject obj)
	{
		MenuControllerObject.HideMiniPopupScreen();
		
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
	}
	
	/// <summary>
	/// The click is logged as request_send before any check, so taps are counted even when offline
	/// or not logged in.
	/// </summary>
	private void FacebookButtonDelegate(IUIObject obj)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "level_up_screen", "levelup_fb_share", "request_send", 0);
		
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			// Without a valid session, this tap only starts a login. No share happens and no gold
			// is paid on it.
			if(FacebookScript.Instance.IsSessionValid() == true)
			{
				ShareLevelUpOnFacebook();
			}
			else
			{
				FacebookScript.Instance.FacebookLogin();
			}
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
			}
			
			// The popup has only an OK button, and its callback just plays the tap sound.
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"),
				string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
				(string status) => 
				{
					if(UISFXHelper.uiSfxDict.Count > 0)
					{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
					}
				}, false);
		}
	}
	
	/// <summary>
	/// Same flow as the Facebook handler, except that the tap sound plays before the session check
	/// when online.
	/// </summary>
	private void TwitterButtonDelegate(IUIObject obj)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "level_up_screen", "levelup_twitter_tweet", "request_send", 0);
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
			}
			
			if(TwitterScript.Instance.IsSessionValid() == true)
			{
				TweetLevelUpOnTwitter();
			}
			else
			{
				TwitterScript.Instance.TwitterLogin();
			}
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
			}
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"),
				string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
				(string status) => 
				{
					if(UISFXHelper.uiSfxDict.Count > 0)
					{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
					}
				}, false);
		}
	}
	
	/// <summary>
	/// Gold is credited in this same call, right after handing the text to TwitterScript, not from
	/// a result callback. Disabling the button and dropping its alpha to 0.2 stop a second tweet
	/// from paying again until HideScreen restores the button.
	/// </summary>
	public void TweetLevelUpOnTwitter()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "level_up_screen", "levelup_twitter_tweet", "request_succeed", 0);
		
		// Random.Range with ints excludes the upper bound, so the message key ends in 1 or 2. The
		// level fills its placeholder.
		string twittPost1 = string.Format(GetTextById("twitter_levelup_msg_" + Random.Range(1, 3)), XPManager.Instance.CurrentLevel);
		
		TwitterScript.Instance.TweetForLevelUp(twittPost1);
		
		m_twitterButton.controlIsEnabled = false;
		
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 0.2f));
		
		// The coin effect is a child of the button itself, looked up on each share.
		ParticleSystem twitterCoinCollectionVFX = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
		twitterCoinCollectionVFX.Play();
		
		UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "tweet_level_up", m_shareReward);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "tweet_level_up", m_shareReward);
		
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "Tweet Level Up");
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
	}
	
	/// <summary>
	/// Mirrors TweetLevelUpOnTwitter, using a Facebook title and message and its own analytics
	/// labels. The gold is likewise credited in the same call as the post request.
	/// </summary>
	public void ShareLevelUpOnFacebook()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "level_up_screen", "levelup_fb_share", "request_succeed", 0);

		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}

		string title = string.Format(GetTextById("fb_levelup_heading"), XPManager.Instance.CurrentLevel);
		// The key suffix is 1 or 2, for the same reason as in the tweet text.
		string msg = string.Format(GetTextById("fb_levelup_msg_" + Random.Range(1, 3)), XPManager.Instance.CurrentLevel);
		
		FacebookScript.Instance.PostLevelUp(title, msg);
		
		m_facebookButton.controlIsEnabled = false;
		
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 0.2f));
		
		ParticleSystem facebookCoinCollectionVFX = m_facebookButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
		facebookCoinCollectionVFX.Play();
		
		UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "fb_level_up_share", m_shareReward);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_level_up_share", m_shareReward);
		
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Level Up Share");
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
	}
}
