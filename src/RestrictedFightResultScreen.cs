/*
 * Runs the result screen shown after a restricted-mode fight. ShowScreen reads the played node and
 * fight from the restriction manager, then picks the win or loss reward and visuals. It also loads
 * 3D models of both lead robots under fixed parents, and on a win it advances the node's fight
 * progress. A coroutine reveals the result step by step, credits gold plus a card bonus, saves to
 * the cloud and only then shows the continue or retry buttons; a touch sets the shared wait to
 * zero so the remaining steps run without delay. Share buttons grant a progression-scaled gold
 * reward when the share manager allows it, and HideScreen deactivates the screen and destroys the
 * loaded robots.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;//for select
using GameAnalyticsSDK;

public class RestrictedFightResultScreen : MenuBaseScreen, IMenuScreen
{
	/// <summary>
	/// Shared delay for every step of the result coroutines. Update sets it to 0 on any touch, and
	/// each step only overwrites it while it is nonzero, so after one touch all remaining steps
	/// wait zero seconds. ShowScreen does not reset it; only the WaitTime setter gives it a nonzero
	/// value again.
	/// </summary>
	private float m_waitTime = 1.0f;
	
	/// <summary>
	/// Played by ShowCoinSplashVFX, which only the win coroutine starts.
	/// </summary>
	private ParticleSystem coinSplashVFX;
	private GameObject rewardPanel;
	/// <summary>
	/// On a loss socialPanel is hidden. When no rewarded video is available it is moved to the
	/// local origin, taking the place of the hidden earn-gem panel.
	/// </summary>
	private GameObject socialPanel;

	/// <summary>
	/// Caches every child reference and wires the button callbacks before any ShowScreen call can
	/// use them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
	}
	
	/// <summary>
	/// Start fills the restriction manager reference that GetNodeData,
	/// IncrementRestrictedFightProgression and ContinueButtonDelegate dereference, so ShowScreen
	/// needs it to have run.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		gamePlayData   = transform.GetComponent<GameplayData>();
		m_restrictionModeManager = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager;
	}
	
	protected override void Update()
	{
		base.Update();
		// Any touch skips the remaining reveal delays; see m_waitTime.
		if( Input.touchCount > 0 )
		{
			m_waitTime = 0f;
		}
	}
	
	///// Main Functions /////	
	private UIButton m_continueButton;
	private UIButton m_retryButton;	
	private UIButton m_continue2Button;
	private UIButton m_facebookButton;
	private UIButton m_twitterButton;
	private UIButton m_everyplay_share_button;
	private SpriteText m_shareRewardText ;
	/// <summary>
	/// Starting tints captured once in GetAllHandler, so ShowScreen can undo the 0.2 alpha dimming
	/// applied after a share.
	/// </summary>
	private Color m_facebookButtonColor;
	private Color m_twitterButtonColor;

	/// <summary>
	/// Wrappers built over the player and opponent cards; SetPlayerAndOpponentImage fills them by
	/// robot name.
	/// </summary>
	private RobotDataFightResult m_playerData;
	private RobotDataFightResult m_opponentData;  
	/// <summary>
	/// Crosses over the loser's card: the player's cross on a loss, the opponent's on a win, each
	/// shown after the first coroutine wait.
	/// </summary>
	private GameObject m_playerCross;
	private GameObject m_opponentCross;
	private GameObject m_victoryImage;
	private GameObject m_defeatImage;
	
	/// <summary>
	/// ShowScreen sets CurrentNumber to 0; the coroutines later set TargetNumber to the reward and,
	/// one wait afterwards, set CurrentNumber to the same value.
	/// </summary>
	private NumberCounting m_fightWinGoldReward;	
	/// <summary>
	/// Cleared in ShowScreen and set to true at the end of each result coroutine, after the buttons
	/// are shown.
	/// </summary>
	private bool m_bIsTransitionComplete;
	/// <summary>
	/// Base gold for this result. It stays 0 until SetRestrictionFightResult sets it from the
	/// fight's win or lose reward, and the coroutines skip the whole gold step when it is 0 or
	/// less.
	/// </summary>
	private int m_iFightWinGoldReward = 0;
	
	// screen specific
	private int m_iCurrentFightNumber;
	/// <summary>
	/// Node from Globals.SelectedRestrictionFight. m_iCurrentFightNumber is read before progress is
	/// saved, so both refer to the fight just played.
	/// </summary>
	private int m_iSelectedNode;
	private RestrictionModeManager m_restrictionModeManager;
	/// <summary>
	/// Row for the played fight; the source of FightWinReward and LoseReward.
	/// </summary>
	private MapData m_currentFightDetails;
	private  GameplayData gamePlayData = null;

	private GameObject m_earnGem;
	private UIButton m_watchVideoBtn;
	private eVideoAdType m_rewardedVideoAdType;
	/// <summary>
	/// Set by WatchVideoDelegate and cleared in ShowScreen. It suppresses the interstitial in
	/// ContinueButtonDelegate and makes UpdateAfterWatchVideo replace the button with the gem
	/// reward text.
	/// </summary>
	private bool m_isWatchVideoClicked = false;

	private Transform m_robotParent;		// parent transform to place loaded 3D prefab of robot
	private Transform m_oppRobotParent;
	/// <summary>
	/// Each camera is moved to its robot's camera_node plus a fixed offset whenever a robot is
	/// loaded.
	/// </summary>
	private Transform m_myRobotCamera;
	private Transform m_opponentRobotCamera;

	/// <summary>
	/// Gold granted per rewarded share. SetShareFightAmount recomputes it on every ShowScreen, and
	/// all three share paths read it.
	/// </summary>
	private int m_shareReward;
	
	/// <summary>
	/// Looks up children by fixed hierarchy paths. If a path is missing, Find returns null and the
	/// chained member access throws, so this method depends on the exact prefab layout and on the
	/// 3DRobotInfo and 3DRobotCam objects existing in the scene.
	/// </summary>
	public void GetAllHandler()
	{
		rewardPanel = transform.Find("fightresult/panel_2").gameObject;
		socialPanel = transform.Find("fightresult/panel_3/social").gameObject;
		m_victoryImage = transform.Find("fightresult/panel_1/victory_image").gameObject;
		m_defeatImage = transform.Find("fightresult/panel_1/defeat_image").gameObject;
		m_continueButton = transform.Find("fightresult/continue_button").GetComponent<UIButton>() ;
		m_continue2Button = transform.Find("fightresult/lose/continue_button").GetComponent<UIButton>() ;
		m_retryButton = transform.Find("fightresult/lose/retry_button").GetComponent<UIButton>() ;
		m_facebookButton = transform.Find("fightresult/panel_3/social/facebook_button").GetComponent<UIButton>() ;
		m_twitterButton = transform.Find("fightresult/panel_3/social/twitter_button").GetComponent<UIButton>() ;

		m_everyplay_share_button = transform.Find("fightresult/panel_3/social/everyplay_share_button").GetComponent<UIButton>() ;
		m_shareRewardText = transform.Find("fightresult/panel_3/social/share_amount_text").GetComponent<SpriteText>() ;

		// player robotdata
		Transform tempPlayer = transform.Find("fightresult/panel_1/player_card");	
		m_playerData = new RobotDataFightResult(tempPlayer);
		
		// opponent data
		Transform tempEnemy= transform.Find("fightresult/panel_1/opponent_card");	
		m_opponentData = new RobotDataFightResult(tempEnemy);

		m_playerCross = transform.Find("fightresult/panel_1/player_card/cross").gameObject;
		m_opponentCross = transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;
		
		m_fightWinGoldReward = transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>() ;
		m_fightWinGoldReward.Prefix = "∞ ";
		coinSplashVFX = transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();

		m_watchVideoBtn = transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
		m_earnGem = transform.Find("fightresult/panel_3/earn_gem").gameObject;

		// assigned 3D robot information
		Transform t = GameObject.Find("3DRobotInfo").transform;
		m_robotParent = t.Find("robot").transform;
		m_oppRobotParent = t.Find("opponent_robot").transform;

		// cameras
		Transform t_cam = GameObject.Find("3DRobotCam").transform;
		m_myRobotCamera = t_cam.Find("MyRobotCamera").transform;
		m_opponentRobotCamera = t_cam.Find("OpponentCamera").transform;

		// Both continue buttons share one handler. The first is shown on wins; the second is shown
		// beside retry on losses.
		m_continueButton.SetValueChangedDelegate(this.ContinueButtonDelegate);
		m_continue2Button.SetValueChangedDelegate(this.ContinueButtonDelegate);
		m_retryButton.SetValueChangedDelegate(this.RetryButtonDelegate);
		m_facebookButton.SetValueChangedDelegate(this.FacebookButtonDelegate);
		m_twitterButton.SetValueChangedDelegate(this.TwitterButtonDelegate);
		m_facebookButtonColor = m_facebookButton.color;
		m_twitterButtonColor = m_twitterButton.color;

		// Reposition the icons keeping in the mind the platform icons layout.
		m_facebookButton.transform.position = new Vector3(m_facebookButton.transform.position.x + 1,
						m_facebookButton.transform.position.y,
						m_facebookButton.transform.position.z);
		m_twitterButton.transform.position = new Vector3(m_twitterButton.transform.position.x + 1,
						m_twitterButton.transform.position.y,
						m_twitterButton.transform.position.z);
		// This share button stays hidden, and no delegate is wired to it here;
		// SharedVideoUsingEveryplay is public and is the path that grants its reward.
		m_everyplay_share_button.gameObject.SetActive(false);

		m_watchVideoBtn.SetValueChangedDelegate(this.WatchVideoDelegate);

	}
		
	/// <summary>
	/// Resets per-showing state, fills the result visuals, loads both robots, and then saves
	/// progression. The result coroutine started inside ShowFightInfo keeps running after this
	/// method returns.
	/// </summary>
	public void ShowScreen(bool immidiate = false)
	{
		// With cheats on, node data is read and analytics are saved before the progression
		// increment, so the saved fight number is still the played fight's.
		if(Globals.CheatEnabled)
		{
			GetNodeData();
			SaveGameData();
		}
		// Activated before ShowFightInfo because Unity cannot start a coroutine on an inactive
		// object.
		gameObject.SetActive(true);
		Globals.FightCountInSession++;
		// Reset before ShowFightInfo sets the new reward, so a result other than WIN or LOOSE
		// leaves 0 and the gold step is skipped.
		m_iFightWinGoldReward = 0;
		m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
		m_bIsTransitionComplete = false;
		// Clears the watch-video flag and undoes the share-button disabling left from the previous
		// showing.
		m_isWatchVideoClicked = false;
		m_watchVideoBtn.gameObject.SetActive(true);
		m_facebookButton.controlIsEnabled = true;
		m_facebookButton.SetColor(m_facebookButtonColor);
		m_twitterButton.controlIsEnabled = true;
		m_twitterButton.SetColor(m_twitterButtonColor);
		
		// Must run before IncrementRestrictedFightProgression. It reads the fight number and
		// reward row of the fight just played, and the increment then saves the next fight number.
		ShowFightInfo();
		LoadMyRobot();
		LoadOpponentRobot();

		IncrementRestrictedFightProgression();

		// Without a rewarded video the earn-gem panel is hidden and the social panel takes its
		// position; otherwise the reward label is cleared until UpdateAfterWatchVideo fills it.
		if (!CustomHeyzap.RewardedVideoAdAvailable())
		{
			m_earnGem.SetActive(false);
			socialPanel.transform.localPosition = Vector3.zero;
		} else
		{
			// Buy gems offer
			m_earnGem.SetActive(true);
			m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Empty;
		}

	}

	/// <summary>
	/// Always returns true. Destroying the robots here matters because LoadMyRobot and
	/// LoadOpponentRobot only remove the first child of each parent.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
	{
		gameObject.SetActive(false);
		DeleteMyRobot ();
		DeleteOpponentRobot ();
		return true;
	}
	
	/// <summary>
	/// Called from outside after an ad flow; it only refreshes the watch-video panel.
	/// </summary>
	public void UpdateScreen()
	{
		UpdateAfterWatchVideo();
	}
	
	public string BackScreenName()
	{
		return "MapScreen";
	}
	
	/// <summary>
	/// Hides both crosses and all buttons, then starts the matching coroutine. For any result other
	/// than WIN or LOOSE no coroutine starts, so the buttons stay hidden.
	/// </summary>
	private void ShowFightInfo()
	{
		GetNodeData();
		SetShareFightAmount();
		SetPlayerAndOpponentImage();
		SetRestrictionFightResult();
		
		m_playerCross.SetActive(false);
		m_opponentCross.SetActive(false);
		
		m_continueButton.gameObject.SetActive(false);
		m_continue2Button.gameObject.SetActive(false);
		m_retryButton.gameObject.SetActive(false);
		
		if( Globals.FightResult == eFightResult.WIN)
		{
			StartCoroutine("ShowWinItems");
		}
		else if( Globals.FightResult == eFightResult.LOOSE)
		{
			StartCoroutine("ShowLooseItems");
		}
	}

	/// <summary>
	/// With no touch, the default timeline is 1.5 s to the player cross and 1 s more. If there is
	/// lose gold, it then waits 0.5 s before the counter target and credit, and 1 s before the
	/// bonus text. After that it saves to the cloud and shows continue and retry.
	/// </summary>
	IEnumerator ShowLooseItems()
	{
		// cross and splash position
		if( m_waitTime != 0f )
		{
			m_waitTime = 1.5f;
		}
		yield return new WaitForSeconds(m_waitTime);
		m_playerCross.SetActive(true);
		
		// gold counter starts
		if( m_waitTime != 0f )
		{
			m_waitTime = 1f;
		}
		yield return new WaitForSeconds(m_waitTime);
		// A zero or negative lose reward skips crediting, analytics and the bonus, going straight
		// to the save and the buttons.
		if( m_iFightWinGoldReward > 0)
		{
			if( m_waitTime != 0f )
			{
				m_waitTime = 0.5f;
			}
			yield return new WaitForSeconds(m_waitTime);
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			
			// adding the gold in game but displaying the number with some delay
			UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString ("000"),
				                                            "restricted_fight_reward",
				                                            m_iFightWinGoldReward);

			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "gold",
				                                            "restricted_fight_reward",
				                                            m_iFightWinGoldReward);

			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "Restricted Fight Reward");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			if( m_waitTime != 0f )
			{
				m_waitTime = 1f;
			}
			yield return new WaitForSeconds(m_waitTime);

			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;   

			// add research bonus at the end for display
			int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus("", eCardCategory.COINS));
			UserData.Instance.BalanceCurrency.AddGold(bonusReward);
			// A custom format made only of # placeholders prints nothing for 0, so zero uses "
			// +0". For example, 1500 with bonus 30 shows "∞ 1,500", the bonus colour code, " +30"
			// and "~".
			if( bonusReward == 0)
			{
				m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
			}
			else
			{
				m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";              
			}
		}
		// The cloud save runs after all credits and before the buttons appear, so leaving the
		// screen cannot skip it.
		FileSystem.Instance.ManualSaveToCloud();
		

		// Enable all buttons
		m_continue2Button.gameObject.SetActive(true);
		m_retryButton.gameObject.SetActive(true);
		
		m_bIsTransitionComplete = true;

		CustomTapjoy.Instance.ShowStageFailed();
	}
	
	/// <summary>
	/// Mirrors ShowLooseItems with the opponent cross and the win reward. It also starts the coin
	/// splash at the counter step and shows only the first continue button.
	/// </summary>
	IEnumerator ShowWinItems()
	{
		// cross and splash position
		if( m_waitTime != 0f )
		{
			m_waitTime = 1.5f;
		}
		yield return new WaitForSeconds(m_waitTime);
		m_opponentCross.SetActive(true);
		
		// gold counter starts
		if( m_waitTime != 0f )
		{
			m_waitTime = 1f;
		}
		yield return new WaitForSeconds(m_waitTime);
		if( m_iFightWinGoldReward > 0)
		{
			if( m_waitTime != 0f )
			{
				m_waitTime = 0.5f;
			}
			yield return new WaitForSeconds(m_waitTime);
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			// Runs alongside this coroutine, so the splash plays 1 s after the counter starts, or
			// immediately once a touch has zeroed the wait.
			StartCoroutine("ShowCoinSplashVFX");
			
			// adding the gold in game but displaying the number with some delay
			UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);

			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString ("000"),
															"restricted_fight_reward",
				                                            m_iFightWinGoldReward);

			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "gold",
				                                            "restricted_fight_reward",
				                                            m_iFightWinGoldReward);

			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "Restricted Fight Reward");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			if( m_waitTime != 0f )
			{
				m_waitTime = 1f;
			}
			yield return new WaitForSeconds(m_waitTime);

			
			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward; 
			// add research bonus at the end for display
			int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus("", eCardCategory.COINS));
			UserData.Instance.BalanceCurrency.AddGold(bonusReward);
			if( bonusReward == 0)
			{
				m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
			}
			else
			{
				m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";              
			}
		}
		FileSystem.Instance.ManualSaveToCloud();
		
		// Enable all buttons
		m_continueButton.gameObject.SetActive(true);
		
		m_bIsTransitionComplete = true;
	}
	
	/// <summary>
	/// Waits its own step using the shared delay, then plays the splash once.
	/// </summary>
	IEnumerator ShowCoinSplashVFX()
	{
		if( m_waitTime != 0f )
		{
			m_waitTime = 1f;
		}
		yield return new WaitForSeconds(m_waitTime);
		coinSplashVFX.Play();
		
	}
	
	#region Analytics
	/// <summary>
	/// Builds a snapshot of player state for GameplayData, which only ShowScreen calls and only
	/// when cheats are on.
	/// </summary>
	private void SaveGameData()
	{
		string onwedCards = "None.";
		
		string buffs = BuffManager.Instance.NumberHealthBuff + " / " + BuffManager.Instance.NumberLightAttackBuff
			+ " / " + BuffManager.Instance.NumberHeavyAttackBuff;

		string fightInfo = "Restriction Fight - " + m_iSelectedNode;

		for(int i = 0; i < SupportCardManager.Instance.OwnedCards.Count; i++)
		{
			onwedCards = onwedCards + SupportCardManager.Instance.OwnedCards[i] + " / ";
		}

		// Remove last character -> " "
		onwedCards = onwedCards.Remove(onwedCards.Length - 1);		                               

		SaveDataFormat saveDataFormat = new SaveDataFormat(XPManager.Instance.CurrentLevel
			,PlayerCurrency.Instance.Gold
			,PlayerCurrency.Instance.Gems
			,PlayerProgression.Instance.CurrentProgressionLevel
			,UserData.Instance.SelectedRobotName
			,UserData.Instance.SelectedRobot.Stats.Health.CurrentValue
			,UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue
			,UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue
			,buffs
			,fightInfo
			,m_iCurrentFightNumber + 1
			,Globals.FightResult.ToString()
			,0 // There is no option of quiting in between the peformance fight
			,onwedCards);

		gamePlayData.SaveData(saveDataFormat);
	}
	#endregion Analytics



	/// <summary>
	/// Indexes the node's fight list with the current fight number; an out-of-range node or fight
	/// number throws from the list or array indexer.
	/// </summary>
	private void GetNodeData()
	{
		m_iSelectedNode = Globals.SelectedRestrictionFight;
		m_iCurrentFightNumber = m_restrictionModeManager.GetCurrentFightNumber (m_iSelectedNode);
		
		m_currentFightDetails = m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber];
	}

	private void SetShareFightAmount()
	{
		// Load it at the very start once.
		m_shareReward = FreeGemsManager.Instance.GetRewardAmount (eShareRewardType.RESTRICTED_FIGHT_RESULT_SHARE);

		// To increase the share reward according to the progression level.
		m_shareReward = m_shareReward * (Mathf.Clamp((PlayerProgression.Instance.CurrentProgressionLevel / 15) + 1,1,4));
		// The localized template receives the amount with the currency prefix as its single
		// argument.
		m_shareRewardText.Text = (string.Format(GetTextById("share_amount_text"),("∞ " + m_shareReward.ToString ())));
	}
	
	private void SetPlayerAndOpponentImage()
	{    
		m_playerData.SetPlayerImage(UserData.Instance.SelectedRobotName);       
		// Only the first opponent in the squad is shown; this, both robot loaders and the share
		// texts all use index 0.
		m_opponentData.SetPlayerImage (Globals.OpponentSquad[0].Name);       
	}
	
	/// <summary>
	/// Plays the feedback sound, switches the banner, and sets m_iFightWinGoldReward from the fight
	/// row. The default branch changes nothing, leaving the reward at the 0 set by ShowScreen.
	/// </summary>
	private void SetRestrictionFightResult()
	{
		int fightWinReward = m_currentFightDetails.FightWinReward ;
		switch (Globals.FightResult) 
		{
		case eFightResult.LOOSE:
			// The sound is played only when the SFX dictionary has been filled; the key itself is
			// still looked up directly.
			if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"],Globals.SFXVol,false,"amtag_SFX"); }

			m_victoryImage.SetActive(false);
			m_defeatImage.SetActive(true);
			m_defeatImage.GetComponent<Animation>().Play();
			socialPanel.SetActive(false);
			// With the social panel hidden on a loss, the earn-gem panel moves to its local origin
			// to fill the space.
			m_earnGem.transform.localPosition = Vector3.zero;
			m_iFightWinGoldReward = m_currentFightDetails.LoseReward;

			// Losing reward gold
			break;
		case eFightResult.WIN:
			if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"],Globals.SFXVol,false,"amtag_SFX"); }

			m_victoryImage.SetActive(true);
			m_defeatImage.SetActive(false);
			m_victoryImage.GetComponent<Animation>().Play();
			socialPanel.SetActive(true);
			m_iFightWinGoldReward = fightWinReward;
			break;
		default:
			
			break;
		}
	}
	
	/// <summary>
	/// Only a win saves progress and reactivates the map nodes. Every fifth fight number, including
	/// 0, stores an event reward chosen by number divided by 5; for example, fight number 10
	/// selects block 2. Those stored preference values are read elsewhere.
	/// </summary>
	private void IncrementRestrictedFightProgression()
	{
		if( Globals.FightResult == eFightResult.WIN)
		{
			// Normal progression mode
			m_restrictionModeManager.SaveCurrentFightNumber (m_iSelectedNode);
			MenuControllerObject.MapScreenObject.EventHandler.ActivateRestrictionNodes();
			
			// For Achievements
			AchievementManager.Instance.WinFightCount += 1;

			// To start the wheel progress set up
			int temp = m_restrictionModeManager.GetCurrentFightNumber(m_iSelectedNode);
			if((temp % 5) == 0)
			{
				int index = temp / 5;

				// Save Reward Data
				CustomPlayerPref.SetString("EventRewardType", EventRewardScreen.eventBlocksDict[index].s_rewardType);
				CustomPlayerPref.SetString("EventRewardValue", EventRewardScreen.eventBlocksDict[index].s_rewardValue);
			}
		}
		
	}
	
	private void ContinueButtonDelegate(IUIObject obj)
	{
		// An interstitial is counted and possibly shown only when the current fight number is not
		// a multiple of 5, non-incentive ads are enabled, and the player has not tapped watch
		// video on this showing.
		if((m_restrictionModeManager.GetCurrentFightNumber(m_iSelectedNode) % 5) != 0 && !Globals.IsNonIncentiveAdsDisabled && !m_isWatchVideoClicked)
		{
			Globals.CurrentFightCount += 1;
			
			if(CustomHeyzap.InterstitialAdAvailable())
			{
				CustomHeyzap.ShowInterstitialAd();
			}
		}
		
		if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }
		
		// The map is shown first, and the event reward popup is then opened over it.
		MenuControllerObject.ShowMenuScreen("MapScreen");
		
		if( Globals.FightResult == eFightResult.WIN)
		{
			int dailyBonusIndex = DailyRewardManager.Instance.GetDailyFightWinBonus() ;
			// A return of -1 means no daily win bonus applies. Otherwise the gems are credited
			// immediately, and the event reward popup opens only from the popup callback.
			if(dailyBonusIndex != -1 )
			{
				int tempDailyGemBonus = DailyRewardManager.Instance.DailyBonusList[dailyBonusIndex].BonusGems;
				UserData.Instance.BalanceCurrency.AddGems(tempDailyGemBonus);
				GenericPopup.ShowPopup(GetTextById("daily_activity_title"),string.Format(GetTextById("daily_activity_msg"),DailyRewardManager.Instance.DailyBonusList[dailyBonusIndex].Fights)
				                       ,"‰ " + DailyRewardManager.Instance.DailyBonusList[dailyBonusIndex].BonusGems, GetTextById("collect_text")
				                       ,GenericPopup.PopupType.Ok,((string status2) =>
				                                                   {
					if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }

					// The flag is set before the popup is shown so that EventRewardScreen can tell
					// it was opened from a result screen.
					EventRewardScreen.isComingFromResultScreen = true;
					MenuControllerObject.ShowPopupScreen("EventRewardScreen");
					MenuControllerObject.UserDataScreenObject.UpdateScreen();
				}));
				
			}
			else 
			{
				EventRewardScreen.isComingFromResultScreen = true;
				MenuControllerObject.ShowPopupScreen("EventRewardScreen");
			}
			
		}
		else 
		{
			EventRewardScreen.isComingFromResultScreen = true;
			MenuControllerObject.ShowPopupScreen("EventRewardScreen");
		}
	}
	
	/// <summary>
	/// Public entry that runs the same path as tapping the first continue button.
	/// </summary>
	public void ContinueButton()
	{
		ContinueButtonDelegate (m_continueButton);	
	}
	
	/// <summary>
	/// Logs the click, then shares if a session exists or starts a login otherwise. The login path
	/// does not share by itself here.
	/// </summary>
	private void FacebookButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }		
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("user_activity_clicks_v2",
			                                                "result_screen",
			                                                "result_fb_share",
			                                                "request_send",
			                                                0);
		
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(FacebookScript.Instance.IsSessionValid())
			{
				ShareResultOnFacebook();
			}
			else
			{
				FacebookScript.Instance.FacebookLogin();
			}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"),GetTextById("no_internet_msg"),string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm,((string status2) =>
			{
				if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }
			}));
		}
	}
	
	private void TwitterButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("user_activity_clicks_v2",
			                                                "result_screen",
			                                                "result_twitter_tweet",
			                                                "request_send",
			                                                0);
		
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(TwitterScript.Instance.IsSessionValid())
			{
				TweetResultOnTwitter();
			}
			else
			{
				TwitterScript.Instance.TwitterLogin();
			}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"),GetTextById("no_internet_msg"),string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm,((string status2) =>
			{
				if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }
			}));
		}
	}
	
	/// <summary>
	/// Public so it can be called once a session is valid. Each call disables and dims the button,
	/// counts the share, and grants m_shareReward only when ShareManager approves that count.
	/// </summary>
	public void ShareResultOnFacebook()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("user_activity_clicks_v2",
			                                                "result_screen",
			                                                "result_fb_share",
			                                                "request_succeed",
			                                                0);

		// The integer overload excludes the upper bound, so variants 1 to 4 are chosen.
		int rand = UnityEngine.Random.Range(1,5);
		string friendCaption = GetTextById("fb_result_share_heading_id_"+rand);
		string post = string.Format(GetTextById("fb_result_share_msg_id_"+rand),GetTextById("robot_name_" + UserData.Instance.SelectedRobotName),GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
		FacebookScript.Instance.PostResult (friendCaption , post , UserData.Instance.SelectedRobotName , (Globals.OpponentSquad[0].Name));

		// Disables the fb button
		m_facebookButton.controlIsEnabled = false;
		// Dimmed to 0.2 alpha and disabled; ShowScreen restores the stored colour and re-enables
		// it.
		m_facebookButton.SetColor (new Color (m_facebookButton.color.r , m_facebookButton.color.g , m_facebookButton.color.b , 0.2f));

		// Record That to the ShareManager Class
		ShareManager.Instance.FacebookResultShareCount += 1;

		// The count is incremented before the check, so DoPlayerGetReward sees this share
		// included.
		if (ShareManager.Instance.DoPlayerGetReward (ShareManager.Instance.FacebookResultShareCount)) 
		{
			ParticleSystem tempParSys = m_facebookButton.transform.Find ("CoinCollectionVFX").GetComponent<ParticleSystem> ();
			tempParSys.Play ();
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
			// Analytics
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString ("000"),
				                                            "fb_result_share",
				                                            m_shareReward);

			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "gold",
				                                            "fb_result_share",
				                                            m_shareReward);
			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Result Share");

			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		} 
		else 
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"),GetTextById("no_reward_msg"),string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm,((string status2) =>
			{
				if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }
			}));
		}
	}
	
	private void EveryplayShareVideoDelegate(IUIObject obj)
	{
	}
	
	/// <summary>
	/// Returns to the map and opens the restriction fight popup for another attempt.
	/// </summary>
	private void RetryButtonDelegate(IUIObject obj)
	{
		MenuControllerObject.ShowMenuScreen("MapScreen");
		MenuControllerObject.ShowPopupScreen("RestrictionFightPopUp");
	}
	
	private void WatchVideoDelegate(IUIObject obj)
	{
		// The flag is set before the network and availability checks, so it also takes effect when
		// no ad ends up showing.
		m_isWatchVideoClicked = true;
		
		// Analytics
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("user_activity_clicks_v2",
			                                                "result_screen",
			                                                "gem_watch_video",
			                                                0);

		// Track the incentive ad shown
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V  ("incentive_ad_v2",
			                                                  "global",
			                                                  "shown",
			                                                  Utility.NetworkStatus,
			                                                  0);
		
		if (Utility.NetworkAvailability)
		{
			if(CustomHeyzap.RewardedVideoAdAvailable())
			{
				CustomHeyzap.ShowRewardedAd (eAdRewardType.Gems);
			}
		}
		else 
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"),GetTextById("no_internet_msg"),string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm,((string status2) =>
			{
				if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }
			}));
		}
	}
	
	/// <summary>
	/// Runs on UpdateScreen; once watch video was tapped, it hides the button and shows the gem
	/// reward as the amount followed by the gem symbol.
	/// </summary>
	private void UpdateAfterWatchVideo()
	{
		if (m_isWatchVideoClicked)
		{
			m_watchVideoBtn.gameObject.SetActive (false);
			m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format("{0} {1}", Globals.WatchVideoGemReward,"‰ ");
		}
	}


	#region 3DRobot Handle Function

	/// <summary>
	/// Only the first child is destroyed. Unity destroys it at the end of the frame, so childCount
	/// still includes it until then.
	/// </summary>
	private void DeleteMyRobot()
	{
		if(m_robotParent.childCount > 0)
		{
			GameObject.Destroy (m_robotParent.GetChild(0).gameObject);
		}
	}

	private void DeleteOpponentRobot()
	{
		if(m_oppRobotParent.childCount > 0)
		{
			GameObject.Destroy (m_oppRobotParent.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Builds the prefab path from the first player squad entry, for example
	/// "robots/&lt;name&gt;/&lt;name&gt;", with "_lo" added on low-detail devices. It then
	/// instantiates the prefab under m_robotParent, positions the player camera and plays the pose
	/// clip.
	/// </summary>
	private void LoadMyRobot()
	{
		DeleteMyRobot ();

		string robotName = "robots/" + Globals.PlayerSquad[0].Name + "/" + Globals.PlayerSquad[0].Name;
		
		if(Globals.IsLDDevice)
		{
			// use low complexity robot
			robotName += "_lo";
		}
		
		Transform temp_3d = (Transform)Instantiate(CustomResources.Load(robotName,typeof(Transform),TorriMexAB.mainBundle));
		// Moves the whole hierarchy onto the named layer, not just the root object.
		ChangeLayersRecursively (temp_3d, "MyRobotInfo");
		temp_3d.name = Globals.PlayerSquad[0].Name;
		temp_3d.parent = m_robotParent;
		temp_3d.localPosition = Vector3.zero ;
		// The player model faces 135° about Y and is scaled by the selected robot's multiplier;
		// the opponent uses 40° and its own squad multiplier.
		temp_3d.localRotation = Quaternion.Euler (0,135f,0);
		temp_3d.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;
		
		Transform temp_cameraNode = Utility.FindTransform(temp_3d,"camera_node");
		// The camera is placed at the model's camera_node and then offset by 0.1 in x and -2.5 in
		// z. The opponent camera uses +2.5 in z instead.
		m_myRobotCamera.position = temp_cameraNode.position ;
		m_myRobotCamera.position += new Vector3 (0.1f,0,-2.5f);
		
		// styleposing animation
		string str_style_pose = "stylepose";
		Animation temp_anim = temp_3d.GetComponent<Animation>();
		// An Animation component is added when the prefab has none, because AddClip and Play below
		// need one.
		if(temp_anim == null)
		{
			// Some robots misisng the animation component in the 3D prefab itself.
			temp_3d.gameObject.AddComponent<Animation>();
		}
		// Clips come from the state manager data name, not the robot name, for example
		// "robots/<data>/animation/<data>@stylepose". The clip is registered and played under the
		// name "stylepose".
		string style_pose_animation = "robots/" + Globals.PlayerSquad[0].StateManagerDataName + "/animation/" +  Globals.PlayerSquad[0].StateManagerDataName + "@" + str_style_pose;
		temp_3d.GetComponent<Animation>().AddClip(CustomResources.Load(style_pose_animation,typeof(AnimationClip),TorriMexAB.mainBundle) as AnimationClip,str_style_pose);
		temp_3d.GetComponent<Animation>().Play(str_style_pose);
		
		// for light probe issue
		MeshRenderer[] tempArr = temp_3d.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < tempArr.Length; i++) 
		{
			tempArr[i].useLightProbes = true;
		}

		Utility.DisableObjectWithName (temp_3d , "boss");
	}
	
	/// <summary>
	/// Same steps as LoadMyRobot for the first opponent, except that no object named boss is
	/// disabled.
	/// </summary>
	private void LoadOpponentRobot()
	{
		DeleteOpponentRobot();
		
		string opponentName = Globals.OpponentSquad[0].Name;

		string robotName = "robots/" + opponentName + "/" + opponentName;
		
		if(Globals.IsLDDevice)
		{
			// use low complexity robot
			robotName += "_lo";
		}
		
		Transform temp_3d = (Transform)Instantiate(CustomResources.Load(robotName,typeof(Transform),TorriMexAB.mainBundle));
		ChangeLayersRecursively (temp_3d, "OpponentInfo");
		temp_3d.name = opponentName;
		temp_3d.parent = m_oppRobotParent;
		temp_3d.localPosition = Vector3.zero ;
		temp_3d.localRotation = Quaternion.Euler (0,40f,0);
		temp_3d.localScale = Globals.OpponentSquad[0].ScaleMultipler * Vector3.one;
		Transform temp_cameraNode = Utility.FindTransform(temp_3d,"camera_node");
		m_opponentRobotCamera.position = temp_cameraNode.position ;
		m_opponentRobotCamera.position += new Vector3 (0.1f,0,2.5f);
		
		// styleposing animation
		string str_style_pose = "stylepose";
		Animation temp_anim = temp_3d.GetComponent<Animation>();
		if(temp_anim == null)
		{
			// Some robots misisng the animation component in the 3D prefab itself.
			temp_3d.gameObject.AddComponent<Animation>();
		}
		string style_pose_animation = "robots/" + Globals.OpponentSquad[0].StateManagerDataName + "/animation/" +  Globals.OpponentSquad[0].StateManagerDataName + "@" + str_style_pose;
		temp_3d.GetComponent<Animation>().AddClip(CustomResources.Load(style_pose_animation,typeof(AnimationClip),TorriMexAB.mainBundle) as AnimationClip,str_style_pose);
		temp_3d.GetComponent<Animation>().Play(str_style_pose);
		
		// for light probe issue
		MeshRenderer[] tempArr = temp_3d.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < tempArr.Length; i++) 
		{
			tempArr[i].useLightProbes = true;
		}
	}

	/// <summary>
	/// Depth-first walk that assigns the layer to the node and then to every descendant.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string layerName) 
	{
		trans.gameObject.layer = LayerMask.NameToLayer (layerName);
		foreach (Transform child in trans) 
		{
			ChangeLayersRecursively (child, layerName);
		}
	}

	#endregion
	#region Member Variables
	// Properties

	// Screen related Variables

	public float WaitTime
	{
		get {
			return m_waitTime;
		}
		// Setting a nonzero value here is the only way shown to restore the reveal delays after a
		// touch has set them to 0.
		set 
		{
			m_waitTime = value;
		}
	}

	#endregion
	/// <summary>
	/// Follows the same disable, count, check and reward steps as ShareResultOnFacebook, but uses
	/// its own share counter and the hidden share button.
	/// </summary>
	public void SharedVideoUsingEveryplay()
	{
		// Disables the everyplay button
		m_everyplay_share_button.controlIsEnabled = false;
		m_everyplay_share_button.SetColor (new Color (m_everyplay_share_button.color.r , m_everyplay_share_button.color.g , m_everyplay_share_button.color.b , 0.2f));
		
		// Record That to the ShareManager Class
		ShareManager.Instance.EveryplayResultShareCount += 1;
		
		if (ShareManager.Instance.DoPlayerGetReward (ShareManager.Instance.EveryplayResultShareCount)) 
		{
			ParticleSystem tempParSys = m_everyplay_share_button.transform.Find ("CoinCollectionVFX").GetComponent<ParticleSystem> ();
			tempParSys.Play ();
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
			// Analytics
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString ("000"),
				                                            "everyplay_share",
				                                            m_shareReward);

			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "gold",
				                                            "everyplay_share",
				                                            m_shareReward);
			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");
			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		} 
		else 
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"),GetTextById("no_reward_msg"),string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm,((string status2) =>
			{
				if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }
			}));
		}

	}
	
	/// <summary>
	/// Logs the succeeded tweet, posts one of four random texts, and then follows the same disable,
	/// count and reward steps as the Facebook share, using the Twitter counter.
	/// </summary>
	public void TweetResultOnTwitter()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("user_activity_clicks_v2",
			                                                "result_screen",
			                                                "result_twitter_tweet",
			                                                "request_succeed",
			                                                0);

		string post = string.Format(GetTextById("twitter_result_share_id_"+UnityEngine.Random.Range(1,5)),GetTextById("robot_name_" + UserData.Instance.SelectedRobotName),GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
		TwitterScript.Instance.TweetResult (post);

		// Disables the twitter button
		m_twitterButton.controlIsEnabled = false;
		m_twitterButton.SetColor (new Color (m_twitterButton.color.r , m_twitterButton.color.g , m_twitterButton.color.b , 0.2f));
		
		// Record That to the ShareManager Class
		ShareManager.Instance.TwitterResultShareCount += 1;
		
		if (ShareManager.Instance.DoPlayerGetReward (ShareManager.Instance.TwitterResultShareCount)) 
		{
			ParticleSystem tempParSys = m_twitterButton.transform.Find ("CoinCollectionVFX").GetComponent<ParticleSystem> ();
			tempParSys.Play ();
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
			// Analytics
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString ("000"),
				                                            "tweet_result",
				                                            m_shareReward);

			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gold_earned_v2",
				                                            "gold",
				                                            "everyplay_share",
				                                            m_shareReward);

			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		} 
		else 
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"),GetTextById("no_reward_msg"),string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm,((string status2) =>
			{
				if(UISFXHelper.uiSfxDict.Count>0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX"); }
			}));
		}
	}
}
