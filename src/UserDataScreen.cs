/*
 * Drives the menu's top bar: level, XP bars, gem and gold counters, player name, payout and
 * achievement badges, and side banners for offers and packs. Awake resolves every child widget by
 * hierarchy path and wires the button delegates, and every other method depends on that having
 * run. ShowScreen refreshes badges, name and banners and picks which buttons show for the current
 * menu screen. UpdateScreen pushes XP and currency values into the widgets. Update checks once per
 * second for finished robot upgrades and every frame for expiring pack and offer timers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserDataScreen : MenuBaseScreen, IMenuScreen
{
	private SpriteText m_stLevelNumber = null;
	private SpriteText m_playerName = null;
	private NumberCounting m_ncGems;
	private NumberCounting m_ncGold;
	private ProgressBarFill m_xpbar;
	private UIButton m_gemsBarButton = null;
	private UIButton m_goldBarButton = null;
	private UIButton m_playerPayoutButton = null;
	private UIButton m_playerLevelButton = null;
	private UIButton m_achievementButton = null;
	private UIButton m_achievementBadge = null;
	private SpriteText m_achievementCount = null;
	private GameObject m_salaryPayoutBadge = null;
	private SpriteText m_pendingSalaryPayoutCount = null;
	/// <summary>
	/// Time.time at which the next once-per-refreshTime check in Update is due; starting at 0 makes
	/// the first check run on the first frame.
	/// </summary>
	private float tempTime = 0f;
	private GameObject m_collectSalaryArrow = null;
	private UIProgressBar m_projectedXPBar;
	private SpriteText m_stLevelUp = null;
	private GameNotificationEffect m_notification = null;
	private SpriteText m_playerPayoutCountDown = null;
	private SpriteText m_playerPayoutFullTime = null;
	private SpriteText m_dynamicRobotPakcTimeText = null;
	private GameObject m_banners = null;
	private UIButton m_starterpackButton = null;
	private UIButton m_christmasPackButton = null;
	private UIButton m_offerDealButton = null;
	private UIButton m_freeGemsButton = null;
	private UIButton m_dynamicRobotButton = null;
	private UIButton m_dynamicDealRobotOne = null;
	private UIButton m_dynamicDealRobotTwo = null;
	private SpriteText m_starterpackOfferText = null;
	private SpriteText m_christmaspackOfferText = null;
	private SpriteText m_offerdealOfferText = null;

	/// <summary>
	/// Period in seconds between upgrade and support-card checks in Update.
	/// </summary>
	private float refreshTime = 1f;

	void Awake()
	{
		// GetAllHandler must run here, before Start, so that Start and UpdateScreen find the
		// widget fields already assigned.
		base.Awake();
		GetAllHandler();
	}

	// Use this for initialization
	void Start()
	{
		base.Start();

		if ( m_xpbar != null )
		{
			// Converts XP to a 0..1 fill fraction: CurrentXP 250 with TargetXP 1000 gives 0.001 ×
			// 250 = 0.25. Setting CurrentValue here, rather than TargetValue as UpdateScreen does,
			// places the bar at its value on the first frame.
			float val = 1f / XPManager.Instance.TargetXP;
			m_xpbar.CurrentValue = val * XPManager.Instance.CurrentXP;
		}

		UpdateScreen();

		tempTime = tempTime;
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();

		// tempTime grows by exactly refreshTime each time this fires, not from Time.time. After a
		// long frame gap it fires on consecutive frames until it catches up. For example, with
		// Time.time at 3.5 and tempTime at 0, it fires on the next four frames.
		if ( Time.time > tempTime )
		{
			tempTime = tempTime + refreshTime;

			string notiStr = string.Empty;

			if ( UserData.Instance.SelectedRobot != null )
			{
				// A robot's pending upgrades are delivered only when it is the selected one. A
				// result other than None produces the "upgrade completed" notification for that
				// robot's localized name.
				if ( UserData.Instance.SelectedRobot.DeliverPendingUpgrades() != eUpgradeType.None )
				{
					if ( notiStr != string.Empty )
					{
						notiStr += "\n";
					}

					notiStr += string.Format( GetTextById( "upgrade_completed_noti_text" ), GetTextById( "robot_name_" + UserData.Instance.SelectedRobotName ) );
				}

				SupportCardManager.Instance.CompleteInProgressSupportCards();
			}

			// The notification is shown only when some message was built, so ticks with nothing
			// finished stay silent.
			if ( notiStr != string.Empty )
			{
				m_notification.STText.Text = notiStr;
				if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_DIALOG_APPEAR" ], Globals.SFXVol, false, "amtag_SFX" );
				m_notification.Activate( null );
			}
		}

		// This runs every frame, not on the one-second tick, so the countdown label updates
		// smoothly.
		if ( DynamicRobotPackManager.Instance.IsPackAvailable )
		{
			// value is in seconds
			int leftTime = ( int )DynamicRobotPackManager.Instance.UpdateTime().TotalSeconds;

			// When the remaining time goes negative, the pack is flagged unavailable here, but the
			// banner button stays until UpdateBanner runs again and destroys it.
			if ( leftTime < 0 ) DynamicRobotPackManager.Instance.IsPackAvailable = false;
			else
			{
				m_dynamicRobotPakcTimeText.Text = Utility.FormatTime( leftTime );
			}
		}

		if ( StarterPackManager.Instance.IsOfferGoingOn )
		{
			TimeSpan ts = new TimeSpan();
			// Elapsed time since the offer started. Once it reaches MaxOfferTime, the offer is
			// ended and its banner button is removed.
			ts = DateTime.Now - StarterPackManager.Instance.StarterPackOfferTiming;
			if ( ts >= StarterPackManager.Instance.MaxOfferTime )
			{
				StarterPackManager.Instance.IsOfferGoingOn = false;
				if ( m_starterpackButton != null ) GameObject.DestroyObject( m_starterpackButton.gameObject );
			}
		}
	}

	public void GetAllHandler()
	{
		// Each path must exist under this transform. Transform.Find returns null for a missing
		// child, so the following GetComponent call would throw.
		m_stLevelNumber = ( SpriteText )transform.Find( "TL/player_stats/player_level/level_number" ).GetComponent( typeof( SpriteText ) );
		m_playerName = ( SpriteText )transform.Find( "TL/player_stats/player_name/name" ).GetComponent( typeof( SpriteText ) );
		m_xpbar = ( ProgressBarFill )transform.Find( "TL/player_stats/player_level/xpbar" ).GetComponent( typeof( ProgressBarFill ) );
		m_projectedXPBar = ( UIProgressBar )transform.Find( "TL/player_stats/player_level/xpbar_projected" ).GetComponent( typeof( UIProgressBar ) );
		m_stLevelUp = ( SpriteText )transform.Find( "TL/player_stats/player_level/level_up_text" ).GetComponent( typeof( SpriteText ) );
		m_gemsBarButton = ( UIButton )transform.Find( "TR/gems" ).GetComponent( typeof( UIButton ) );
		m_goldBarButton = ( UIButton )transform.Find( "TR/gold" ).GetComponent( typeof( UIButton ) );
		m_playerLevelButton = ( UIButton )transform.Find( "TL/player_stats/player_level" ).GetComponent( typeof( UIButton ) );
		m_playerPayoutButton = ( UIButton )transform.Find( "TL/player_stats/player_payout" ).GetComponent( typeof( UIButton ) );
		m_salaryPayoutBadge = transform.Find( "TL/player_stats/player_payout/payout_badge" ).gameObject;
		m_pendingSalaryPayoutCount = ( SpriteText )transform.Find( "TL/player_stats/player_payout/payout_badge/payout_count" ).GetComponent( typeof( SpriteText ) );
		m_playerPayoutFullTime = ( SpriteText )transform.Find( "TL/player_stats/player_payout/payout_time_text" ).GetComponent( typeof( SpriteText ) );
		m_playerPayoutCountDown = ( SpriteText )transform.Find( "TL/player_stats/player_payout/count_down_time" ).GetComponent( typeof( SpriteText ) );
		m_ncGems = ( NumberCounting )transform.Find( "TR/gems/value" ).GetComponent( typeof( NumberCounting ) );
		m_ncGold = ( NumberCounting )transform.Find( "TR/gold/value" ).GetComponent( typeof( NumberCounting ) );
		m_achievementButton = ( UIButton )transform.Find( "TL/player_stats/achievement_button" ).GetComponent( typeof( UIButton ) );
		m_achievementBadge = ( UIButton )transform.Find( "TL/player_stats/achievement_button/achievement_badge" ).GetComponent( typeof( UIButton ) );
		m_achievementCount = ( SpriteText )transform.Find( "TL/player_stats/achievement_button/achievement_badge/achievement_count" ).GetComponent( typeof( SpriteText ) );
		m_collectSalaryArrow = transform.Find( "TL/player_stats/arrow" ).gameObject;
		m_notification = ( GameNotificationEffect )transform.Find( "TC/notification" ).GetComponent( typeof( GameNotificationEffect ) );
		m_banners = transform.Find( "TR/banners" ).gameObject;
		m_starterpackButton = ( UIButton )transform.Find( "TR/banners/starterpack_button" ).GetComponent( typeof( UIButton ) );
		m_christmasPackButton = ( UIButton )transform.Find( "TR/banners/christmaspack_button" ).GetComponent( typeof( UIButton ) );
		m_offerDealButton = ( UIButton )transform.Find( "TR/banners/offer_deal_button" ).GetComponent( typeof( UIButton ) );
		m_dynamicRobotButton = ( UIButton )transform.Find( "TR/banners/dynamic_robot_button" ).GetComponent( typeof( UIButton ) );
		// The robot card and timer children are looked up under the dynamic robot button, so that
		// button must be found before them.
		m_dynamicDealRobotOne = ( UIButton )m_dynamicRobotButton.transform.Find( "robot_one" ).GetComponent( typeof( UIButton ) );
		m_dynamicDealRobotTwo = ( UIButton )m_dynamicRobotButton.transform.Find( "robot_two" ).GetComponent( typeof( UIButton ) );
		m_starterpackOfferText = ( SpriteText )transform.Find( "TR/banners/starterpack_button/offer_text" ).GetComponent( typeof( SpriteText ) );
		m_christmaspackOfferText = ( SpriteText )transform.Find( "TR/banners/christmaspack_button/offer_text" ).GetComponent( typeof( SpriteText ) );
		m_offerdealOfferText = ( SpriteText )transform.Find( "TR/banners/offer_deal_button/offer_text" ).GetComponent( typeof( SpriteText ) );
		m_freeGemsButton = ( UIButton )transform.Find( "TL/free_gems_button" ).GetComponent( typeof( UIButton ) );
		m_dynamicRobotPakcTimeText = ( SpriteText )m_dynamicRobotButton.transform.Find( "time_text" ).GetComponent( typeof( SpriteText ) );

		// The counters start at the current balance through CurrentNumber, while UpdateScreen
		// later writes TargetNumber.
		m_ncGems.CurrentNumber = UserData.Instance.BalanceCurrency.Gems;
		m_ncGold.CurrentNumber = UserData.Instance.BalanceCurrency.Gold;

		// Each button forwards its value-changed event to one of the delegate methods at the end
		// of this class.
		m_gemsBarButton.SetValueChangedDelegate( GemsBarButtonDelegate );
		m_goldBarButton.SetValueChangedDelegate( GoldBarButtonDelegate );
		m_playerLevelButton.SetValueChangedDelegate( PlayerLevelButtonDelegate );
		m_playerPayoutButton.SetValueChangedDelegate( PlayerPayoutButtonDelegate );
		m_achievementButton.SetValueChangedDelegate( AchievementButtonDelegate );
		m_starterpackButton.SetValueChangedDelegate( StarterPackDelegate );
		m_dynamicRobotButton.SetValueChangedDelegate( DynamicRobotButtonDelegate );
		m_christmasPackButton.SetValueChangedDelegate( ChristmasPackDelegate );
		m_offerDealButton.SetValueChangedDelegate( OfferDealDelegate );
		m_freeGemsButton.SetValueChangedDelegate( FreeGemsDelegate );
	}

	public void ShowScreen( bool immidiate = false )
	{
		gameObject.SetActive( true );
		SetPlayerName();
		ShowPayoutBadge();
		ShowAchievementBadge();
		UpdateBanner();

		// The salary arrow is hidden on every show. Only IntroduceChamptionShipFund turns it back
		// on.
		m_collectSalaryArrow.SetActive( false );

		List<string> robotNames = UserData.Instance.OwnRobot();

		// Each non-empty owned robot name writes the same notification label and reactivates it.
		// With several names, the label is left holding the last robot's text.
		for ( int i = 0; i < robotNames.Count; i++ )
		{
			if ( !string.IsNullOrEmpty( robotNames[i] ) )
			{
				string notiStr = string.Format( GetTextById( "robotbuild_completed_noti_text" ), GetTextById( "robot_name_" + robotNames[i] ) );

				if ( notiStr != string.Empty )
				{
					m_notification.STText.Text = notiStr;
					if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_DIALOG_APPEAR" ], Globals.SFXVol, false, "amtag_SFX" );
					m_notification.Activate( null );
				}
			}
		}

		// The banners, achievement, payout and free-gems buttons appear only while the garage or
		// map screen is current. Otherwise they are deactivated.
		if ( MenuControllerObject.CurrentScreen == MenuControllerObject.GarageScreenObject || MenuControllerObject.CurrentScreen == MenuControllerObject.MapScreenObject )
		{
			EnableScreenButtons( true );
		}
		else
		{
			EnableScreenButtons( false );
		}
		
		// This runs after EnableScreenButtons, so it overrides that choice and keeps the banners
		// hidden until FTUE is complete.
		if ( !FTUE.Instance.IsFTUEComplete )
		{
			m_banners.SetActive(false);
		}
	}

	/// <summary>
	/// Fills or removes each side banner from its manager's state. A button is destroyed whenever
	/// its pack or offer no longer applies, and it is never re-created here. The null checks rely
	/// on Unity treating a destroyed object as equal to null, so repeated calls do no harm.
	/// </summary>
	void UpdateBanner()
	{
		// side buttons
		if ( StarterPackManager.Instance.IsStarterPackBought == false )
		{
			if ( StarterPackManager.Instance.IsOfferGoingOn )
			{
				m_starterpackOfferText.Text = string.Format( GetTextById( "offer_text" ), StarterPackManager.Instance.STARTERPACK.OfferPercentage );
			}
			else
			{
				if ( m_starterpackButton != null ) GameObject.DestroyObject( m_starterpackButton.gameObject );
			}
		}
		else
		{
			if ( m_starterpackButton != null ) GameObject.DestroyObject( m_starterpackButton.gameObject );
		}

		// The deal banner is removed only when neither the gem nor the gold offer is valid today.
		// Otherwise its label is formatted with the fixed value "50".
		if ( IAPOfferManager.Instance.IsGemOfferValidToday == false && IAPOfferManager.Instance.IsGoldOfferValidToday == false )
		{
			if ( m_offerDealButton != null ) GameObject.DestroyObject( m_offerDealButton.gameObject );
		}
		else
		{
			m_offerdealOfferText.Text = string.Format( GetTextById( "offer_text" ), "50" );
		}

		// The Christmas banner needs the pack to be available and not yet bought. Otherwise the
		// button is destroyed.
		if ( ChristmasPackManager.Instance.IsChristmasPackAvailable == false || ChristmasPackManager.Instance.IsChristmasPackBought )
		{
			if ( m_christmasPackButton != null ) GameObject.DestroyObject( m_christmasPackButton.gameObject );
		}
		else
		{
			m_christmaspackOfferText.Text = string.Format( GetTextById( "offer_text" ), ChristmasPackManager.Instance.OfferPercentage );
		}

		if ( DynamicRobotPackManager.Instance.IsPackAvailable )
		{
			if ( m_dynamicDealRobotOne != null )
			{
				// Card textures are loaded from Resources under menu_prefabs/robot_card/ by robot
				// name. The alpha texture uses the same name plus "_Alpha" and goes into the
				// material's "_AlphaTex" slot. A missing asset makes the cast yield null.
				m_dynamicDealRobotOne.GetComponent<Renderer>().material.mainTexture = Resources.Load( "menu_prefabs/robot_card/" + DynamicRobotPackManager.Instance.RobotOne ) as Texture;
				m_dynamicDealRobotOne.GetComponent<Renderer>().material.SetTexture( "_AlphaTex", Resources.Load( "menu_prefabs/robot_card/" + DynamicRobotPackManager.Instance.RobotOne + "_Alpha" ) as Texture );
			}
			if ( m_dynamicDealRobotTwo != null )
			{
				m_dynamicDealRobotTwo.GetComponent<Renderer>().material.mainTexture = Resources.Load( "menu_prefabs/robot_card/" + DynamicRobotPackManager.Instance.RobotTwo) as Texture;
				m_dynamicDealRobotTwo.GetComponent<Renderer>().material.SetTexture( "_AlphaTex", Resources.Load( "menu_prefabs/robot_card/" + DynamicRobotPackManager.Instance.RobotTwo + "_Alpha" ) as Texture );
			}
		}
		else
		{
			if ( m_dynamicRobotButton != null ) GameObject.DestroyObject( m_dynamicRobotButton.gameObject );
		}
	}

	public void DisableDynamicRobotPack()
	{
		// Re-running UpdateBanner is how the dynamic robot button is removed once the pack manager
		// reports it as unavailable.
		UpdateBanner();
	}

	public void EnablePlayerPayoutButton( bool enable )
	{
		m_playerPayoutButton.gameObject.SetActive( enable );
	}

	public void IntroduceChamptionShipFund()
	{
		// This makes the payout button visible and clickable and points the arrow at it, then
		// refreshes the values shown.
		m_playerPayoutButton.gameObject.SetActive( true );
		m_playerPayoutButton.controlIsEnabled = true;

		m_collectSalaryArrow.SetActive( true );

		UpdateScreen();
	}

	/// <summary>
	/// This toggles active state, so hidden buttons also stop receiving input. ButtonsControl
	/// instead leaves most of them visible and only switches their input.
	/// </summary>
	public void EnableScreenButtons( bool enable )
	{
		m_banners.SetActive( enable );
		m_achievementButton.gameObject.SetActive( enable );
		m_playerPayoutButton.gameObject.SetActive( enable );
		m_freeGemsButton.gameObject.SetActive( enable );
	}

	public void SetPlayerName()
	{
		// The name falls back from the Facebook name to the Google Play user name, then to the
		// localized guest text. Each step is taken only when the previous one is null or empty.
		// The result is shown in upper case.
		string playerName = FacebookScript.Instance.GetPlayerName();
		if ( string.IsNullOrEmpty( playerName ) )
		{
			playerName = Prime31.CustomGPManager.Instance.GetGPUserName();
			if ( string.IsNullOrEmpty( playerName ) )
			{
				playerName = GetTextById( "guest_name" );
			}
		}

		m_playerName.Text = playerName.ToUpper();
	}

	public bool HideScreen( bool immidiate = false )
	{
		// Hiding only deactivates the object and always reports success.
		gameObject.SetActive( false );

		return true;
	}

	public void UpdateScreen()
	{
		// UpdateScreen sets TargetValue and TargetNumber rather than the current values. Only the
		// projected bar and the labels take their new values directly.
		m_stLevelNumber.Text = XPManager.Instance.CurrentLevel.ToString();

		if ( m_xpbar != null )
		{
			float val = 1f / XPManager.Instance.TargetXP;
			m_xpbar.TargetValue = val * XPManager.Instance.CurrentXP;
		}

		if ( m_projectedXPBar != null )
		{
			float val = 1f / XPManager.Instance.TargetXP;
			m_projectedXPBar.Value = val * XPManager.Instance.CurrentXP;
		}

		m_ncGems.TargetNumber = UserData.Instance.BalanceCurrency.Gems;
		m_ncGold.TargetNumber = UserData.Instance.BalanceCurrency.Gold;

		// The label shows raw XP against the target, for example "250/1000".
		m_stLevelUp.Text = string.Format( "{0}/{1}", XPManager.Instance.CurrentXP, XPManager.Instance.TargetXP );

		// When payout is full, the countdown label is cleared and replaced by the "full" text.
		// When it is not full, ShowPayoutBadge handles the labels.
		if ( SalaryPayoutSystem.Instance.IsPayoutFull )
		{
			m_playerPayoutCountDown.Text = string.Empty;
			m_playerPayoutFullTime.Text = GetTextById( "payout_full_text" );
		}
	}

	public void EnableSalaryBar()
	{

	}

	/// <summary>
	/// val is an XP amount, not a fraction. With TargetXP 1000, a val of 600 puts the projected bar
	/// at 0.6.
	/// </summary>
	public void UpdateProjectedXPBar( int val )
	{
		if ( m_projectedXPBar != null )
		{
			float val1 = 1f / XPManager.Instance.TargetXP;
			m_projectedXPBar.Value = val1 * val;
		}

	}

	public string BackScreenName()
	{
		return string.Empty;
	}

	public void SetPlayerFBName()
	{
		string playerName = FacebookScript.Instance.GetPlayerName();
		m_playerName.Text = playerName.ToUpper();
	}

	public void SetPlayerOtherName()
	{
		string playerName = Prime31.CustomGPManager.Instance.GetGPUserName();
		if ( string.IsNullOrEmpty( playerName ) )
		{
			playerName = GetTextById( "guest_name" );
		}

		m_playerName.Text = playerName.ToUpper();
	}

	public void ShowPayoutBadge()
	{
		// The badge appears only for a positive number of pending payouts, and it shows that
		// count.
		if ( SalaryPayoutSystem.Instance.RemainingPayoutToCollect <= 0 )
		{
			m_salaryPayoutBadge.SetActive( false );
		}
		else
		{
			m_salaryPayoutBadge.SetActive( true );

			m_pendingSalaryPayoutCount.Text = SalaryPayoutSystem.Instance.RemainingPayoutToCollect.ToString();
		}

		// While payout is not full, the countdown gets the time at which the salary fills and this
		// screen as its UpdateScreen target.
		if ( SalaryPayoutSystem.Instance.IsPayoutFull == false )
		{
			m_playerPayoutFullTime.Text = GetTextById( "payout_time_text" );
			m_playerPayoutCountDown.GetComponent<TimeCountDown>().TargetTime = SalaryPayoutSystem.Instance.TimeToFullSalary;
			m_playerPayoutCountDown.GetComponent<TimeCountDown>().UpdateScreen = this;
		}
	}

	public void ShowAchievementBadge()
	{
		// The badge appears only when there are achievement rewards left to collect, and it shows
		// their count.
		if ( AchievementManager.Instance.RemainingAchievementRewardToCollect <= 0 )
		{
			m_achievementBadge.gameObject.SetActive( false );
		}
		else
		{
			m_achievementBadge.gameObject.SetActive( true );
			m_achievementCount.Text = AchievementManager.Instance.RemainingAchievementRewardToCollect.ToString();
		}
	}

	/// <summary>
	/// The banners are deactivated outright, while the other buttons stay visible with only their
	/// input switched.
	/// </summary>
	public void ButtonsControl( bool enable )
	{
		m_banners.SetActive( enable );
		m_achievementButton.controlIsEnabled = enable;
		m_playerPayoutButton.controlIsEnabled = enable;
		m_freeGemsButton.controlIsEnabled = enable;
		m_gemsBarButton.controlIsEnabled = enable;
		m_goldBarButton.controlIsEnabled = enable;
	}

	public void ButtonVisibility( bool isVisible )
	{
		// This hides the top-left background and the whole player stats panel, which also hides
		// the level and payout buttons inside it.
		transform.Find( "TL/top_bg" ).gameObject.SetActive( isVisible );
		transform.Find( "TL/player_stats" ).gameObject.SetActive( isVisible );
		m_achievementButton.gameObject.SetActive( isVisible );
		m_gemsBarButton.gameObject.SetActive( isVisible );
		m_goldBarButton.gameObject.SetActive( isVisible );
	}

	void AchievementButtonDelegate( IUIObject obj )
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "user_activity_clicks_v2", "menu_scene", "achievements_screen" );

		MenuControllerObject.ShowPopupScreen( "AchievementsPopupScreen" );

		// Sounds play only once the SFX dictionary has entries. This guard repeats in every
		// delegate.
		if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );
	}

	void PlayerLevelButtonDelegate( IUIObject obj )
	{
		if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false, "amtag_SFX" );

		// The help bubble is anchored at the tapped button's "bg" child and shows the current
		// level and the XP explanation for 4 seconds.
		Vector3 position = obj.transform.Find( "bg" ).position;
		HelpBubble.ShowBubble( position,
		InfoBubble.eBubbleAlignement.TopLeft,
		GetTextById( "Experience_level" ) + " " + XPManager.Instance.CurrentLevel.ToString(),
		GetTextById( "Player_level_xp_msg" ), 4.0f );
	}

	void PlayerPayoutButtonDelegate( IUIObject obj )
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "user_activity_clicks_v2", "menu_scene", "championship_funds_screen" );

		// During FTUE, tapping payout clears the guiding arrow shown by
		// IntroduceChamptionShipFund.
		if ( FTUE.Instance.IsFTUEComplete == false )
		{
			m_collectSalaryArrow.SetActive( false );
		}

		if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );
		MenuControllerObject.ShowPopupScreen( "PayoutPopupScreen" );

	}

	void GemsBarButtonDelegate( IUIObject obj )
	{
		// Taps are ignored while an interstitial ad is on screen, so the shop does not open
		// beneath it.
		if ( CustomHeyzap.isInterstitialVisible ) return;

		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "user_activity_clicks_v2", "menu_scene", "gems_store_screen" );

		// The default tab must be set before the shop popup is shown, so that it opens on gems.
		MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
		MenuControllerObject.ShowPopupScreen( "ShopPopupScreen" );

	}

	void GoldBarButtonDelegate( IUIObject obj )
	{
		if ( CustomHeyzap.isInterstitialVisible ) return;

		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "user_activity_clicks_v2", "menu_scene", "gold_store_screen" );

		MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
		MenuControllerObject.ShowPopupScreen( "ShopPopupScreen" );

	}

	void StarterPackDelegate( IUIObject Obj )
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "user_activity_clicks_v2", "menu_scene", "starter_pack_screen" );

		if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );

		// If the pack was already bought or given, a restore confirmation is shown and the banner
		// destroyed instead of opening the purchase popup.
		if ( StarterPackManager.Instance.IsStarterPackBought || StarterPackManager.Instance.IsStarterPackGiven )
		{
			GenericPopup.ShowPopup( GetTextById( "restore_successful" ), GetTextById( "restore_successful_msg" ), string.Empty, GetTextById( "ok_text" ), GenericPopup.PopupType.Confirm, delegate ( string status2 )
			{
				if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false, "amtag_SFX" );
			} );
			GameObject.DestroyObject( m_starterpackButton.gameObject );
		}
		else
		{
			MenuControllerObject.ShowPopupScreen( "StarterPackPopupScreen" );
		}
	}

	void DynamicRobotButtonDelegate( IUIObject obj )
	{
		if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false, "amtag_SFX" );
		MenuControllerObject.ShowPopupScreen( "DynamicRobotPopupScreen" );
	}

	void ChristmasPackDelegate( IUIObject Obj )
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "user_activity_clicks_v2", "menu_scene", "christmas_pack_screen" );

		if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );

		MenuControllerObject.ShowPopupScreen( "ChristmasPackPopupScreen" );
	}

	void OfferDealDelegate( IUIObject Obj )
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "user_activity_clicks_v2", "menu_scene", "offer_deal_gems" );

		if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );

		// When both offers are valid, the gold assignment runs last, so the shop opens on the gold
		// tab.
		if ( IAPOfferManager.Instance.IsGemOfferValidToday )
		{
			MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
		}

		if ( IAPOfferManager.Instance.IsGoldOfferValidToday )
		{
			MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
		}

		MenuControllerObject.ShowPopupScreen( "ShopPopupScreen" );
	}

	void FreeGemsDelegate( IUIObject Obj )
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "user_activity_clicks_v2", "menu_scene", "tapjoy_free_gems_offerwall" );

		if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );

		// A rewarded video for gems is preferred. Without one, an offline device gets the
		// no-internet popup and an online one gets the Tapjoy offerwall.
		if ( CustomHeyzap.RewardedVideoAdAvailable() )
		{
			CustomHeyzap.ShowRewardedAd( eAdRewardType.Gems );
		}
		else
		{
			if ( !Utility.NetworkAvailability ) GenericPopup.ShowPopup( GetTextById( "no_internet_heading" ), GetTextById( "no_internet_msg" ), string.Empty, GetTextById( "ok_text" ), GenericPopup.PopupType.Confirm, delegate ( string status2 )
			{
				if ( UISFXHelper.uiSfxDict.Count > 0 ) AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false, "amtag_SFX" );
			} );
			else CustomTapjoy.Instance.ShowOfferwall();
		}
	}	
}
