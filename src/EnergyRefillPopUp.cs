/*
 * Lets the player refill the selected robot's energy by spending gems, by a free first refill that
 * works as a tutorial, by a rewarded ad, or by a social share that may earn a single unit. Awake
 * stores the singleton and binds every control. ShowScreen sets up tutorial mode when needed and
 * links the popup to the robot's energy system. Each refill path refills energy, redraws the meter
 * and sets a flag. HideScreen then reads those flags to top up whichever fight info popup is open,
 * and clears them for the next opening.
 */
using UnityEngine;
using System;

public class EnergyRefillPopUp : PopupBase, IMenuScreen {

	/// <summary>
	/// Set in Awake. The static GrantBatteryEnergy reaches this popup's private meter and flags
	/// through it, so it works only after this object has woken.
	/// </summary>
	public static EnergyRefillPopUp Instance;
	
	UIButton m_trans;
	UIButton m_closeButton;
	UIButton m_gemsButton;
	UIButton m_watchVideoButton;
	UIButton m_fbInviteButton;
	UIButton m_tweetButton;
	
	SpriteText m_gemsAmount;
	SpriteText m_energyRefillTimeLeft;
	
	EnergyMeter m_energyMeter;
	EnergySystem m_energySystem;
	
	GameObject m_gemsSpendArrow;
	
	/// <summary>
	/// Set by any path that adds energy, whether a full refill or a single unit. HideScreen reads
	/// it and calls GiveFullEnergyToPlayer on the open fight popup, then resets it.
	/// </summary>
	bool m_bIsEnergyBought;
	/// <summary>
	/// Set only by UpdateRobotEnergy, which runs through UpdateScreen. It makes HideScreen call
	/// GiveEnergyToPlayer instead of the full variant.
	/// </summary>
	bool m_bIsEnergyUpdated;
	/// <summary>
	/// Loaded from the "GemsGivenToPlayer" preference as 0 or 1. While false, the next gems tap is
	/// the free tutorial refill.
	/// </summary>
	bool m_bIsEnergyTutorialFinished;
	
	/// <summary>
	/// Gem price of a full refill, fixed at 5 in GetAllHandler and shown on the gems button label.
	/// </summary>
	int m_iGemsAmount;
	
	//------------------------------------------------------------------------------------
	protected override void Awake() {
		base.Awake();
		Instance = this;
		GetAllHandler();
	}
	
	// Use this for initialization
	protected override  void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		
		// Energy and its countdown belong to the selected robot, so nothing is drawn until one
		// exists.
		if (UserData.Instance.SelectedRobot == null) {
			return;
		}
		
		// UpdateEnergyBar yields the time left until the next refill. Its seconds are truncated to
		// an int before formatting, so 125.7 s becomes 125.
		TimeSpan t = UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar();
		m_energyRefillTimeLeft.Text = string.Format(GetTextById("enegy_refill_time"), Utility.FormatTime((int)t.TotalSeconds));
	}
	
	/// <summary>
	/// Finds each child by a fixed path. If a child is renamed, Find returns null and the
	/// GetComponent call throws.
	/// </summary>
	public void GetAllHandler() {
		base.GetAllHandler();
		m_bIsEnergyBought = false;
		m_bIsEnergyUpdated = false;
		
		m_trans = transform.Find("energy/bg/trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("energy/bg/close_button").GetComponent<UIButton>();
		m_gemsButton = transform.Find("energy/gems_btn").GetComponent<UIButton>();
		m_fbInviteButton = transform.Find("energy/facebook_invite_btn").GetComponent<UIButton>();
		m_tweetButton = transform.Find("energy/tweet_button").GetComponent<UIButton>();
		m_watchVideoButton = transform.Find("energy/watch_video_btn").GetComponent<UIButton>();
		
		m_gemsAmount = transform.Find("energy/gems_btn/gems_text").GetComponent<SpriteText>();
		m_energyRefillTimeLeft = transform.Find("energy/enegy_refill_time").GetComponent<SpriteText>();
		
		m_energyMeter = transform.Find("energy/energy_bg").GetComponent<EnergyMeter>();
		m_gemsSpendArrow = transform.Find("energy/arrow").gameObject;
		
		// Event handlers.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_gemsButton.SetValueChangedDelegate(GemsButtonDelegate);
		m_fbInviteButton.SetValueChangedDelegate(FacebookInviteDelegate);
		m_tweetButton.SetValueChangedDelegate(TweetButtonDelegate);
		m_watchVideoButton.SetValueChangedDelegate(WatchVideoButtonDelegate);

		// The default is the field's value at this point, which is false during Awake. So a
		// missing preference key means the tutorial has not been done.
		int iEnergyTutorial = CustomPlayerPref.GetInt("GemsGivenToPlayer", Convert.ToInt32(m_bIsEnergyTutorialFinished));
		m_bIsEnergyTutorialFinished = Convert.ToBoolean(iEnergyTutorial);
		m_iGemsAmount = 5;
		m_gemsAmount.Text = "‰ " + m_iGemsAmount;
		
	}

	/// <summary>
	/// Leaves the gems button out on purpose, so during the tutorial it is the only control the
	/// player can press.
	/// </summary>
	private void EnableButton(bool enable) {
		m_trans.controlIsEnabled = enable;
		m_closeButton.controlIsEnabled = enable;
		m_fbInviteButton.controlIsEnabled = enable;
		m_tweetButton.controlIsEnabled = enable;
		m_watchVideoButton.controlIsEnabled = enable;
	}
	
	public void ShowScreen(bool immidiate = false) {
		base.ShowScreen(immidiate);
		
		// The arrow and price label are reset on every show, so tutorial visuals do not carry
		// over. They come back below only while the tutorial is pending.
		m_gemsSpendArrow.SetActive(false);
		m_gemsAmount.Text = "‰ " + m_iGemsAmount;

		// Tutorial mode locks this popup's other buttons and the user data screen's buttons. Only
		// GemsButtonDelegate unlocks them again.
		if (!m_bIsEnergyTutorialFinished) {
			EnableButton(false);
			
			MenuControllerObject.UserDataScreenObject.ButtonsControl(false);
			m_gemsSpendArrow.SetActive(true);
			
			m_gemsAmount.Text = GetTextById("free_text");
			
			NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_no_energy_taunt"), GetTextById("npc_buy_energy_taunt"), InfoBubble.eCallOfAction.None, delegate { return; });
		}
		
		// When no robot is selected, nothing is linked and m_energySystem keeps whatever it held
		// from an earlier show.
		if (UserData.Instance.SelectedRobot == null) {
			return;
		}
		m_energySystem = UserData.Instance.SelectedRobot.RobotEnergy;
		
		// Links this popup to the robot's energy system. UpdateScreen is the method here that
		// redraws the meter and sets m_bIsEnergyUpdated.
		m_energySystem.UpdateScreen = this;
		
		m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
		m_energyMeter.UpdateRobotEnergy();
	}

	public bool IsEnergySystemTutorialFinished {
		
		get {
			return m_bIsEnergyTutorialFinished;
		}
	}
	
	public bool HideScreen(bool immidiate = false) {
		base.HideScreen(immidiate);
		
		MenuControllerObject.GarageScreenObject.SetEnergyUpdateScreen();
		
		// Only the four fight info popups are checked. Any other current popup gets no energy from
		// this. Both flag blocks can run on the same close, so one popup may receive both the full
		// and the regular call.
		if (m_bIsEnergyBought) {
			if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.LeagueFightInfoPopUp) {
				MenuControllerObject.LeagueFightInfoPopUp.GiveFullEnergyToPlayer();
				
			} else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.EventFightInfoPopUp) {
				MenuControllerObject.EventFightInfoPopUp.GiveFullEnergyToPlayer();
				
			} else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.SpecialEventPopUp) {
				MenuControllerObject.SpecialEventPopUp.GiveFullEnergyToPlayer();
				
			} else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.RestrictionFightInfoPopUp) {
				MenuControllerObject.RestrictionFightInfoPopUp.GiveFullEnergyToPlayer();
				
			}
		}
		
		if (m_bIsEnergyUpdated) {
			if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.LeagueFightInfoPopUp) {
				MenuControllerObject.LeagueFightInfoPopUp.GiveEnergyToPlayer();
				
			} else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.EventFightInfoPopUp) {
			
				MenuControllerObject.EventFightInfoPopUp.GiveEnergyToPlayer();
			}
			else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.SpecialEventPopUp) {
				MenuControllerObject.SpecialEventPopUp.GiveEnergyToPlayer();
			}
			else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.RestrictionFightInfoPopUp) {
				MenuControllerObject.RestrictionFightInfoPopUp.GiveEnergyToPlayer();
			}

		}
		
		// Both flags are cleared so the next opening reports only its own refills. The method
		// always returns true.
		m_bIsEnergyBought = false;
		m_bIsEnergyUpdated = false;
		return true;
	}
	
	public void UpdateScreen() {
		base.UpdateScreen();
		UpdateRobotEnergy();
	}
	
	/// <summary>
	/// Copies the robot's current energy into the meter before redrawing it. The flag set here
	/// later leads HideScreen to call GiveEnergyToPlayer.
	/// </summary>
	private void UpdateRobotEnergy() {
		m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
		m_energyMeter.UpdateRobotEnergy();
		
		m_bIsEnergyUpdated = true;
	}
	
	public string BackScreenName() {
		base.BackScreenName();
		// The popup names no back screen, so this is always empty.
		return string.Empty;
	}
	
	// Event Delegate.
	private void CloseButtonDelegate(IUIObject obj) {
		MenuControllerObject.HideMiniPopupScreen();
		if (UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
	}
	
	private void FacebookInviteDelegate(IUIObject obj) {
		// "request_send" is logged on every tap before connectivity is checked. "request_succeed"
		// is logged only in InviteFriendOnFacebook.
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_fb_invite", "request_send", 0);
		
		// Only LAN/Wi-Fi or carrier data counts as online. Without a valid session, this tap only
		// starts the login and sends no invite.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			if (FacebookScript.Instance.IsSessionValid()) {
				InviteFriendOnFacebook();
				
			} else {
				FacebookScript.Instance.FacebookLogin();
			}
		} else {
			if (UISFXHelper.uiSfxDict.Count > 0) {
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
			}
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2) {
				if (UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}					
	}
	
	public void InviteFriendOnFacebook() {
		if (UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_fb_invite", "request_succeed", 0);
		
		string strMessage = GetTextById("facebook_invite_battery_msg");
		FacebookScript.Instance.InviteFriends(strMessage);
	}
	
	/// <summary>
	/// Does nothing when energy is already full. Otherwise the share count is incremented before
	/// DoPlayerGetReward checks it. For example, a count of 2 becomes 3, and 3 decides the reward.
	/// </summary>
	public void GivePlayerEnergy() {
		if (!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull) {
			
			ShareManager.Instance.FacebookEnergyRefillCount++;
			
			if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookEnergyRefillCount)) {
				m_bIsEnergyBought = true;
	
				// The reward is one unit through FillEnergyBar(1), not a full refill.
				// m_bIsEnergyBought is still set, so HideScreen gives the fight popup full energy.
				UserData.Instance.SelectedRobot.RobotEnergy.FillEnergyBar(1);
				
				m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
				m_energyMeter.UpdateRobotEnergy();
				
				StartCoroutine(m_energyMeter.PlaySingleEnergyVFX());
			} else {
				if (UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
				}
				GenericPopup.ShowPopup(GetTextById("no_energy_heading"), GetTextById("no_energy_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2){
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
					}
				}, false);
			}
		}
	}
	
	private void TweetButtonDelegate(IUIObject obj) {
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_twitter_tweet", "request_send", 0);
		// Same connectivity rule as the Facebook invite. Without a session this only starts the
		// Twitter login.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			if (UISFXHelper.uiSfxDict.Count > 0) {
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
			}
			if (TwitterScript.Instance.IsSessionValid()) {
				TweetResultOnTwitter();
			} else {
				TwitterScript.Instance.TwitterLogin();
			}
		} else {
			if (UISFXHelper.uiSfxDict.Count > 0) {
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
			}
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2) {
				if (UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}
	
	public void TweetResultOnTwitter() {
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_twitter_tweet", "request_succeed", 0);
		
		// Random.Range with int bounds excludes the upper one, so the key is one of
		// tweet_battery_1 to tweet_battery_5.
		int iMessageNumber = UnityEngine.Random.Range(1, 6);
		string strMessage = GetTextById("tweet_battery_" + iMessageNumber); 
		
		// The tweet is posted even when energy is full. The reward check below runs only when
		// energy is not full, and a full bar just closes the popup.
		TwitterScript.Instance.TweetForBattery(strMessage);
		
		if (!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull) {
			
			ShareManager.Instance.TwitterEnergyRefillCount++;
			
			if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterEnergyRefillCount)) {
				m_bIsEnergyBought = true;
				
				UserData.Instance.SelectedRobot.RobotEnergy.FillEnergyBar(1);
				
				m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
				m_energyMeter.UpdateRobotEnergy();
			
				StartCoroutine(m_energyMeter.PlaySingleEnergyVFX());
			} else {
				GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2){
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
					}
				}, false);
			}
		} else {
			MenuControllerObject.HideMiniPopupScreen();
		}
	}
	
	private void GemsButtonDelegate(IUIObject obj) {
		// Copies the price so the gem check, the deduction and the analytics events all use the
		// same number.
		int iGems = m_iGemsAmount;
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_gem_button", "request_send", 0);
		
		// The tutorial refill is free. It checks neither the gem balance nor full energy, and
		// saving the flag below makes it happen once per saved preferences.
		if (!m_bIsEnergyTutorialFinished) {
			
			EnableButton(true);

			m_gemsSpendArrow.SetActive(false);
			
			MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
			
			// Swaps the label back from the "free" text to the price for later refills.
			m_gemsAmount.Text = "‰ " + m_iGemsAmount;
			m_bIsEnergyBought = true;
			
			UserData.Instance.SelectedRobot.RobotEnergy.FillFullEnergy();
			m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
			m_energyMeter.UpdateRobotEnergy();
			
			StartCoroutine(m_energyMeter.PlayFullEnergyVFX());
			
			m_bIsEnergyTutorialFinished = true;
			CustomPlayerPref.SetInt("GemsGivenToPlayer", Convert.ToInt32(m_bIsEnergyTutorialFinished));
			
		} else {
				
			// Checked before the balance, so a player with full energy is never charged.
			if (UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull) {
				if (UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
				}
				GenericPopup.ShowPopup(GetTextById("full_energy_heading"), GetTextById("full_energy_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2){
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
					}
				}, false);
				return;
			}
			
			// The check uses >=, so a balance of exactly 5 buys the refill and leaves 0. Energy is
			// filled before the gems are subtracted.
			if (UserData.Instance.BalanceCurrency.Gems >= iGems) {
					
				if (UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ENERGY_REFILL"], Globals.SFXVol, false, "amtag_SFX");
				}
				m_bIsEnergyBought = true;
				
				UserData.Instance.SelectedRobot.RobotEnergy.FillFullEnergy();
				
				UserData.Instance.BalanceCurrency.SubtractGems(iGems);
				
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_gem_button", "request_succeed", 0);
				// The progression level is padded to three digits, so level 7 logs as
				// "league_node_007".
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "buy", "energy", iGems);
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "energy", iGems);
				
				// Records the spend as a GameAnalytics sink, meaning gems leaving the player's
				// balance.
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", iGems, "GEMS", "energy");
				
				// Redraws the user data screen so the lower gem balance shows at once.
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
				m_energyMeter.UpdateRobotEnergy();
				
				StartCoroutine(m_energyMeter.PlayFullEnergyVFX());
				
			} else {
				if (UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
				}
				// Confirming sets the purchase reason fields before closing this popup and opening
				// the shop on its gems tab. The shop can then attribute the purchase to energy for
				// this robot.
				GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"), string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status2){
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
					}
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_ENERGY;
					CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.SelectedRobotName;
					MenuControllerObject.HideMiniPopupScreen();
					ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
				}, false);
			}
		}
	}

	private void WatchVideoButtonDelegate(IUIObject obj) {
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "enery_refill_screen", "energy_watch_video", "request_send", 0);

		// When no rewarded ad is ready, the tap only logs the click.
		if (CustomHeyzap.RewardedVideoAdAvailable()) {
			CustomHeyzap.ShowRewardedAd(eAdRewardType.Energy);
		}
	}
	
	/// <summary>
	/// Static, so it reads text through MenuBaseScreen.GetTextByTextID and reaches the popup
	/// through Instance. It fills energy completely but plays the single-unit effect. It also sets
	/// m_bIsEnergyBought, so closing the popup tops up the open fight popup.
	/// </summary>
	public static void GrantBatteryEnergy() {
		
		if (UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull) {
			if (UISFXHelper.uiSfxDict.Count > 0) {
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
			}
			GenericPopup.ShowPopup(
				MenuBaseScreen.GetTextByTextID("full_energy_heading"), 
				MenuBaseScreen.GetTextByTextID("full_energy_msg"), 
				string.Empty, 
				MenuBaseScreen.GetTextByTextID("ok_text"), 
				GenericPopup.PopupType.Confirm, 
				delegate(string status2){
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
					}
				},
				false);
		} else {
			EnergyRefillPopUp.Instance.m_bIsEnergyBought = true;
			
			UserData.Instance.SelectedRobot.RobotEnergy.FillFullEnergy();

			EnergyRefillPopUp.Instance.m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
			EnergyRefillPopUp.Instance.m_energyMeter.UpdateRobotEnergy();
			EnergyRefillPopUp.Instance.StartCoroutine(EnergyRefillPopUp.Instance.m_energyMeter.PlaySingleEnergyVFX());
		}
	}
}
