/*
 * Shows the outcome of a league fight, credits its gold and gem rewards, and sends the player back
 * to the map. ShowScreen resets the reward state and works out the rewards from the selected
 * node's map data through ShowFightInfo. It then loads both robot models into the 3D preview,
 * advances progression, and starts a coroutine that reveals crosses, stars and rewards step by
 * step, crediting currency as it goes. The coroutine's pauses come from the shared m_waitTime,
 * which any touch drops to zero so the remaining pauses collapse. The continue and retry handlers
 * then hand control to the map screen, daily bonus popups and NPC dialogue chains, while the share
 * and video buttons grant extra rewards on their own.
 */
using UnityEngine;
using System;
using System.Collections;
using GameAnalyticsSDK;

/// <summary>
/// Main screen for displaying result of fight and reward
/// </summary>
public class LeagueFightResultScreen : MenuBaseScreen, IMenuScreen {
	// Particle system gameobjects
	ParticleSystem coinSplashVFX;
	ParticleSystem gemSplashVFX;
	
	// Star animations
	GameObject stars;
	Animation star1;
	Animation star2;
	Animation star3;
	
	GameObject rewardPanel;
	GameObject socialPanel;
	
	UIButton m_continueButton;
	UIButton m_retryButton;
	UIButton m_continue2Button;
	UIButton m_facebookButton;
	UIButton m_twitterButton;
	/// <summary>
	/// Original tints captured in GetAllHandler, so ShowScreen can undo the faded, disabled look
	/// that a completed share gives these buttons.
	/// </summary>
	Color m_facebookButtonColor;
	Color m_twitterButtonColor;
	UIButton m_everyplay_share_button;
	SpriteText m_shareRewardText;
	
	private RobotDataFightResult m_playerData;
	private RobotDataFightResult m_opponentData;

	GameObject m_playerCross;	
	GameObject m_opponentCross;
	
	GameObject m_victoryImage;
	GameObject m_defeatImage;
	
	/// <summary>
	/// Set to false in ShowScreen and to true only at the very end of ShowWinItems or
	/// ShowLooseItems, after the result buttons appear.
	/// </summary>
	bool m_bIsTransitionComplete = false;

	/// <summary>
	/// Gold to credit for this result, chosen in SetLeagueFightResult from the node's win, replay
	/// or lose reward; it stays 0 for a result that is neither a win nor a loss.
	/// </summary>
	int m_iFightWinGoldReward = 0;
	/// <summary>
	/// Gems for a first three-star clear, set by GetFullStarReward; 0 when the node already paid
	/// them or fewer than three stars were earned.
	/// </summary>
	int m_iFightWinGemsReward = 0;
	
	/// <summary>
	/// Counting label for the gold reward; ShowScreen sets its current number to 0, and the
	/// coroutines raise the target to animate the count.
	/// </summary>
	NumberCounting m_fightWinGoldReward;
	NumberCounting m_starReward;

	GameObject m_continueButtonArrow;
	GameObject m_retryButtonArrow;

	/// <summary>
	/// Exposes the shared delay. A value of 0 makes every later step of the reveal coroutines wait
	/// zero seconds, because they only overwrite it while it is nonzero.
	/// </summary>
	public float WaitTime {
		get {
			return m_waitTime;
		}
		set {
			m_waitTime = value;
		}
	}

	GameplayData gamePlayData;
	private bool m_bIsThisRepeatFight = false;	//this variable is used to check if click node for fight second time or not

	int m_rateUsPopUpRate = 5;

	GameObject m_earnGem;
	UIButton m_watchVideoBtn;
	private eVideoAdType m_rewardedVideoAdType;
	private bool m_isWatchVideoClicked = false;

	/// <summary>
	/// Current delay for the next reveal step. Update zeroes it on any touch, and nothing in this
	/// class sets it back above zero except the WaitTime setter, so a skip stays in force for later
	/// showings.
	/// </summary>
	private float m_waitTime = 1f;

	Transform m_robotParent,m_oppRobotParent;
	Transform m_myRobotCamera, m_opponentRobotCamera;

	/// <summary>
	/// Gold paid per rewarded share, computed by SetShareFightAmount each time the screen is shown.
	/// </summary>
	int m_shareReward = 0;

	/// <summary>
	/// Layout position of the social panel, taken before ShowScreen ever moves it, so it can be put
	/// back when a rewarded video is offered.
	/// </summary>
	Vector3 m_socialPanelPosition;

	/// <summary>
	/// Things to do while awake
	/// </summary>
	protected override void Awake () {
		base.Awake();
		// All child lookups run once here, before Start, so later methods assume every path found
		// its target.
		GetAllHandler();
	}
	
	/// <summary>
	/// Things to do while starting
	/// </summary>
	protected override void Start () {
		base.Start();
		// Only SaveGameData uses this component, so the cheat-mode save needs Start to have run
		// first.
		gamePlayData = this.transform.GetComponent<GameplayData> ();
	}
	
	/// <summary>
	/// Update is called once per frame 
	/// </summary>
	protected override void Update () {
		base.Update ();
		// Any touch skips ahead: the reveal coroutines see a zero delay and stop restoring their
		// usual pauses.
		if (Input.touchCount > 0) {
			m_waitTime = 0.0f;
		}
	}
	
	/// <summary>
	/// To get all reference of the class which are needed
	/// </summary>
	public void GetAllHandler () {
		rewardPanel = transform.Find ("fightresult/panel_2").gameObject;
		socialPanel = transform.Find ("fightresult/panel_3/social").gameObject;
		// Captured now, before ShowScreen can move the panel to the origin.
		m_socialPanelPosition = socialPanel.transform.localPosition;
		m_victoryImage = transform.Find ("fightresult/panel_1/victory_image").gameObject;
		m_defeatImage = transform.Find ("fightresult/panel_1/defeat_image").gameObject;
		
		m_continueButton = transform.Find ("fightresult/continue_button").GetComponent <UIButton> ();
		m_continue2Button = transform.Find ("fightresult/lose/continue_button").GetComponent <UIButton> ();
		m_retryButton = transform.Find ("fightresult/lose/retry_button").GetComponent <UIButton> ();
		m_facebookButton = transform.Find ("fightresult/panel_3/social/facebook_button").GetComponent<UIButton>();
		m_twitterButton = transform.Find ("fightresult/panel_3/social/twitter_button").GetComponent<UIButton>();
		m_everyplay_share_button = transform.Find ("fightresult/panel_3/social/everyplay_share_button").GetComponent<UIButton>();
		m_shareRewardText = transform.Find ("fightresult/panel_3/social/share_amount_text").GetComponent<SpriteText>();

		// Each card's transform is handed to RobotDataFightResult, which later receives the robot
		// names in SetPlayerAndOpponentImage.
		Transform playerDetails = transform.Find ("fightresult/panel_1/player_card");
		m_playerData = new RobotDataFightResult(playerDetails);

		Transform opponentDetails = transform.Find ("fightresult/panel_1/opponent_card");
		m_opponentData = new RobotDataFightResult(opponentDetails);

		m_playerCross = transform.Find ("fightresult/panel_1/player_card/cross").gameObject;
		m_opponentCross = transform.Find ("fightresult/panel_1/opponent_card/cross").gameObject;

		m_fightWinGoldReward = transform.Find ("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting> ();
		m_fightWinGoldReward.Prefix = Globals.GOLD_PREFIX;
		coinSplashVFX = transform.Find ("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem> ();
		gemSplashVFX = transform.Find ("fightresult/panel_2/3star_reward/reward_gems/GemCollectionVFX").GetComponent<ParticleSystem> ();
		
		m_starReward = transform.Find ("fightresult/panel_2/3star_reward/reward_gems").GetComponent<NumberCounting> ();
		m_starReward.Prefix = Globals.GEM_PREFIX;

		m_continueButtonArrow = transform.Find ("fightresult/arrow/continue").gameObject;
		m_retryButtonArrow = transform.Find ("fightresult/arrow/retry").gameObject;

		m_watchVideoBtn = transform.Find ("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
		m_earnGem = transform.Find ("fightresult/panel_3/earn_gem").gameObject;

		stars = transform.Find ("fightresult/panel_1/stars").gameObject;
		star1 = transform.Find ("fightresult/panel_1/stars/star1").GetComponent<Animation> ();
		star2 = transform.Find ("fightresult/panel_1/stars/star2").GetComponent<Animation> ();
		star3 = transform.Find ("fightresult/panel_1/stars/star3").GetComponent<Animation> ();

		// These are found by global name, so the 3D preview rig must already exist in the scene
		// when this screen wakes.
		Transform robotInfoTran 	= GameObject.Find ("3DRobotInfo").transform;
		m_robotParent 				= robotInfoTran.Find("robot").transform;
		m_oppRobotParent 			= robotInfoTran.Find("opponent_robot").transform;

		Transform camTran 			= GameObject.Find ("3DRobotCam").transform;
		m_myRobotCamera 			= camTran.Find ("MyRobotCamera").transform;
		m_opponentRobotCamera 		= camTran.Find ("OpponentCamera").transform;

		// Both continue buttons share one handler; the second belongs to the loss layout.
		m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
		m_continue2Button.SetValueChangedDelegate(ContinueButtonDelegate);
		m_retryButton.SetValueChangedDelegate(RetryButtonDelegate);
		m_facebookButton.SetValueChangedDelegate(FacebookButtonDelegate);
		m_twitterButton.SetValueChangedDelegate(TwitterButtonDelegate);
		// Colors are read before any share can fade them.
		m_facebookButtonColor = m_facebookButton.color;
		m_twitterButtonColor = m_twitterButton.color;
		// Both social buttons are shifted one unit right in world space, once per Awake.
		m_facebookButton.transform.position = new Vector3(m_facebookButton.transform.position.x + 1f, m_facebookButton.transform.position.y, m_facebookButton.transform.position.z);
		m_twitterButton.transform.position = new Vector3(m_twitterButton.transform.position.x + 1f, m_twitterButton.transform.position.y, m_twitterButton.transform.position.z);
		// The Everyplay share button is hidden here and gets no delegate in this method.
		m_everyplay_share_button.gameObject.SetActive (false);
		m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);
	}
	
	/// <summary>
	/// To show screen
	/// </summary>
	public void ShowScreen(bool immidiate = false) 
	{
		// In cheat mode a snapshot of the player's state is stored before anything on the screen
		// changes.
		if(Globals.CheatEnabled)
			SaveGameData ();

		gameObject.SetActive(true);
		m_continueButtonArrow.SetActive(false);
		m_retryButtonArrow.SetActive(false);
		//Keep track of fights in session
		if(FTUE.Instance.IsFTUEComplete) {
			Globals.FightCountInSession++;	
		}

		//Reset given gold earned from fight result
		m_iFightWinGoldReward = 0;
		// The reward must be zeroed before ShowFightInfo, since that step only assigns gold for a
		// win or a loss; the counter display also restarts from 0.
		m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;	
		
		//Reset given gem earned from fight result
		m_iFightWinGemsReward = 0;
		// Same for gems: GetFullStarReward only runs on a win.
		m_starReward.CurrentNumber = m_iFightWinGemsReward;

		m_bIsTransitionComplete = false;
		// Re-enables and re-tints the social buttons that a share during an earlier showing greyed
		// out.
		m_facebookButton.controlIsEnabled = true;
		m_facebookButton.SetColor(m_facebookButtonColor);
		m_twitterButton.controlIsEnabled = true;
		m_twitterButton.SetColor(m_twitterButtonColor);
		
		// ShowFightInfo starts the reveal coroutine, which runs until its first wait and then
		// yields, so the calls below finish before any reward is credited. It also reads the
		// node's stored star count before IncrementPlayerProgression saves the new one, which is
		// how a first clear is told apart from a replay.
		ShowFightInfo ();

		// Both loaders replace whatever model is already parented in the preview rig.
		LoadMyRobot();
		LoadOpponentRobot();
		// On a win at the frontier node this advances CurrentProgressionLevel, so the analytics
		// events the coroutine posts later use the advanced value.
		IncrementPlayerProgression ();
		MenuControllerObject.MapScreenObject.CheckRestrictionNode();

		// Must run after the result is known; it only acts on a win during the tutorial.
		CallFTUE ();

		m_isWatchVideoClicked = false;
		// Without a rewarded video the earn-gem block is hidden and the social panel moves to the
		// origin to take its place. With one, the panel returns to its saved spot and the reward
		// label is cleared until UpdateAfterWatchVideo fills it.
		if (!CustomHeyzap.RewardedVideoAdAvailable ()) {
			m_earnGem.SetActive (false);
			socialPanel.transform.localPosition = Vector3.zero;
		} else {
			m_earnGem.SetActive (true);
			socialPanel.transform.localPosition = m_socialPanelPosition;
			m_watchVideoBtn.gameObject.SetActive (true);
			m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Empty ;
		}    
	}
	
    /// <summary>
    /// Coin particles start a second after the gold count begins, or at once if the player has
    /// touched to skip.
    /// </summary>
    IEnumerator ShowCoinSplashVFX()
    {
        // The check keeps a touch skip in force; only a nonzero delay is reset to this step's own
        // length.
        if (m_waitTime != 0)
        {
            m_waitTime = 1.0f;
        }
        yield return new WaitForSeconds(m_waitTime);
        coinSplashVFX.Play();
    }

	/// <summary>
	/// Builds a snapshot of level, currency, robot stats, buffs and support cards for GameplayData;
	/// buffs are joined as health / light / heavy.
	/// </summary>
	private void SaveGameData () {
		string cardString = "None.";
		string buffString = BuffManager.Instance.NumberHealthBuff.ToString () + " / " + BuffManager.Instance.NumberLightAttackBuff.ToString () + " / " + BuffManager.Instance.NumberHeavyAttackBuff.ToString ();
		for (int i = 0; i < SupportCardManager.Instance.OwnedCards.Count; i++) {
			cardString = cardString + SupportCardManager.Instance.OwnedCards[i] + " / ";
		}
		// Drops the last character. With cards A and B the string "None.A / B / " becomes "None.A
		// / B /"; with no cards, "None." becomes "None".
		cardString = cardString.Remove (cardString.Length - 1);
		SaveDataFormat fight_result_data = new SaveDataFormat (	XPManager.Instance.CurrentLevel,
		                                                  		PlayerCurrency.Instance.Gold, 
		                                                       	PlayerCurrency.Instance.Gems,
		                                                       	PlayerProgression.Instance.CurrentProgressionLevel,
		                                                       	UserData.Instance.SelectedRobotName,
		                                                       	UserData.Instance.SelectedRobot.Stats.Health.CurrentValue,
		                                                       	UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue,
		                                                       	UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue,
		                                                        buffString,
		                                                      	"League Fight",
		                                                       	PlayerProgression.Instance.SelectedProgressionLevel,
		                                                      	Globals.FightResult.ToString (), Globals.WinStarCount,
		                                                        cardString);
		gamePlayData.SaveData (fight_result_data);
	}

	/// <summary>
	/// Advances the tutorial only after a win: each scripted fight stage moves to the stage that
	/// follows it and is saved. Losses or any other stage leave the tutorial unchanged.
	/// </summary>
	private void CallFTUE () {
		if (!FTUE.Instance.IsFTUEComplete && Globals.FightResult == eFightResult.WIN) {
			switch (FTUE.Instance.CurrentStageFTUE) {
				case eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE:
					FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND;
					FTUE.Instance.SaveCurrentFTUEStage ();
					break;
				case eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE:
					FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.UPGRADE_LA_STAGE;
					FTUE.Instance.SaveCurrentFTUEStage ();
					break;
				case eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE:
					FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRO_BOSS_BONUS;
					FTUE.Instance.SaveCurrentFTUEStage ();
					break;
				case eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE:
					FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE;
					FTUE.Instance.SaveCurrentFTUEStage ();
					break;
				case eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE:
					// The boss stage uses the overload that takes the next stage, instead of
					// setting CurrentStageFTUE first.
					FTUE.Instance.SaveCurrentFTUEStage (eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT);
					break;
				default:
					break;
			}
		}
	}
	
	/// <summary>
	/// Sets the interactivity of both social buttons; the Everyplay button ends up disabled and
	/// faded to 0.2 alpha whatever the argument.
	/// </summary>
	public void ButtonControl(bool enable) {
		m_facebookButton.controlIsEnabled = enable;
		m_twitterButton.controlIsEnabled = enable;
		m_everyplay_share_button.controlIsEnabled = enable;
		m_everyplay_share_button.controlIsEnabled = false;
		m_everyplay_share_button.SetColor(new Color(m_everyplay_share_button.color.r, m_everyplay_share_button.color.g, m_everyplay_share_button.color.b, 0.2f));
	}
	
	/// <summary>
	/// To hide screen
	/// </summary>
	public bool HideScreen(bool immidiate = false) {
		// Removes both preview models together with the screen.
		gameObject.SetActive(false);
		DeleteMyRobot();
		DeleteOpponentRobot();
		return true;
	}

	public void UpdateScreen () {
		// Only changes the UI if the watch-video button was pressed during this showing.
		UpdateAfterWatchVideo ();
	}
	
	/// <summary>
	/// Gets the name of the screen of which to go back when 'Back Button' is pressed.
	/// </summary>
	/// <returns>The screen name.</returns>
	public string BackScreenName () {
		return Globals.MENU_MAP_SCREEN;
	}
	
	/// <summary>
	/// To give result on fight
	/// </summary>
	private void ShowFightInfo () {
		// Rewards and images are set before the coroutine starts, because the coroutine reads
		// m_iFightWinGoldReward and m_iFightWinGemsReward.
		SetShareFightAmount ();
		SetPlayerAndOpponentImage ();
		SetLeagueFightResult ();

		// Crosses and all result buttons start hidden; the coroutine reveals the ones that match
		// the outcome.
		m_playerCross.SetActive (false);
		m_opponentCross.SetActive (false);

		m_continueButton.gameObject.SetActive (false);
		m_continue2Button.gameObject.SetActive (false);
		m_retryButton.gameObject.SetActive (false);

		// A result that is neither WIN nor LOOSE starts no coroutine, so no button appears on this
		// screen.
		if (Globals.FightResult == eFightResult.WIN) {
			StartCoroutine("ShowWinItems");
			// Node numbers are zero-padded to three digits, so node 7 posts as league_node_007.
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("fight_type_league_fight_v2", "league_node_" + PlayerProgression.Instance.SelectedProgressionLevel.ToString("000"), "win", 1);
		} else if (Globals.FightResult == eFightResult.LOOSE) {
			StartCoroutine("ShowLooseItems");
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("fight_type_league_fight_v2", "league_node_" + PlayerProgression.Instance.SelectedProgressionLevel.ToString("000"), "loss", -1);
		}
	}
	
	/// <summary>
	/// To display lose item
	/// </summary>
	private IEnumerator ShowLooseItems () {
		// Every pause follows the same rule: it is reset to its own length only while the delay is
		// nonzero, so one touch zeroes every later pause.
		if (m_waitTime != 0)
		{
			m_waitTime = 1.5f;
		}
		// Stars are never shown on a loss.
		stars.SetActive (false);
		yield return new WaitForSeconds(m_waitTime);
		if (UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_POSTGAME_RED_X"], Globals.SFXVol);
		}
		m_playerCross.SetActive (true);
		
		if (m_waitTime != 0)
		{
			m_waitTime = 1.0f;
		}
		yield return new WaitForSeconds(m_waitTime);

		// A loss pays gold only when the node defines a nonzero lose reward.
		if (m_iFightWinGoldReward > 0) {
			if (m_waitTime != 0)
			{
				m_waitTime = 0.5f;
			}
			yield return new WaitForSeconds(m_waitTime);

			// Show normal gold reward
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			// Gold is credited as the count starts, before the research bonus is worked out.
			UserData.Instance.BalanceCurrency.AddGold (m_iFightWinGoldReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "league_fight_reward",m_iFightWinGoldReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "league_fight_reward",m_iFightWinGoldReward);
			//Send event of gold credit earned
			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "League Fight Reward");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			if (m_waitTime != 0)
			{
				m_waitTime = 1f;
			}
			yield return new WaitForSeconds(m_waitTime);
						
			// Calculate and show gold research bonus
			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
			// The counter snaps to the full amount first. The bonus is the base reward times the
			// combined coin bonus of the support cards, floored: 1500 gold with a factor of 0.1
			// gives 150.
			int bonusReward = Mathf.FloorToInt (m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus (string.Empty, eCardCategory.COINS));
			UserData.Instance.BalanceCurrency.AddGold (bonusReward);
			// A custom "#" format prints nothing for zero, so a zero bonus uses " +0" to still
			// show a number; 150 prints as " +150" and 1500 as " +1,500".
			if (bonusReward == 0)
				m_fightWinGoldReward.gameObject.GetComponent<SpriteText>().Text = Globals.GOLD_PREFIX + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
			else
				m_fightWinGoldReward.gameObject.GetComponent<SpriteText>().Text = Globals.GOLD_PREFIX + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
		}

		// During the tutorial an arrow points at retry.
		if (!FTUE.Instance.IsFTUEComplete) {
			m_retryButtonArrow.SetActive (true);
		}
		// Progress is pushed to cloud storage only after every credit in this sequence has been
		// made.
		FileSystem.Instance.ManualSaveToCloud ();

		m_continue2Button.gameObject.SetActive (true);
		m_retryButton.gameObject.SetActive (true);

		m_bIsTransitionComplete = true;

		// Shown last, once the buttons are live.
		CustomTapjoy.Instance.ShowStageFailed ();
	}

	/// <summary>
	/// To display reward
	/// </summary>
	private IEnumerator ShowWinItems () {
		// Same timing rules as ShowLooseItems; a touch shortens every step below.
		if (m_waitTime != 0)
		{
			m_waitTime = 1.5f;
		}
		yield return new WaitForSeconds(m_waitTime);
		//play sound
		if (UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_POSTGAME_RED_X"], Globals.SFXVol);
		}
		// The opponent gets the cross on a win, and the player gets it on a loss.
		m_opponentCross.SetActive (true);

		if (m_waitTime != 0)
		{
			m_waitTime = 1.0f;
		}
		yield return new WaitForSeconds(m_waitTime);
		
		int winStarCount = 1; //By winning 1 is awarded
		
		// One star animation plays per star earned, half a second apart. Counts above three keep
		// looping but match no case, so they only add pauses.
		for (int i = 0; i < Globals.WinStarCount; i++) {
			winStarCount++;
			switch (i) {
				case 0: 
					star1.Play();
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_1_STAR_FEEDBACK"], Globals.SFXVol);
					}
					break;
				case 1:
					star2.Play();
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_1_STAR_FEEDBACK"], Globals.SFXVol);
					}
					break;
				case 2: 
					star3.Play();
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_3_STAR_FEEDBACK"], Globals.SFXVol);
					}
					break;
			}
			if (m_waitTime != 0)
			{
				m_waitTime = 0.5f;
			}
			yield return new WaitForSeconds(m_waitTime);
		}	

		// Zero gold, for example a node with no reward set, skips both the count and the research
		// bonus.
		if (m_iFightWinGoldReward > 0) {
			//make a pause
			if (m_waitTime != 0)
			{
				m_waitTime = 0.5f;
			}
			yield return new WaitForSeconds(m_waitTime);
			
			// Show normal gold reward
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			// Runs in parallel, so the coin burst lands about a second after the count starts.
			StartCoroutine("ShowCoinSplashVFX");
			UserData.Instance.BalanceCurrency.AddGold (m_iFightWinGoldReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "league_fight_reward",m_iFightWinGoldReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "league_fight_reward",m_iFightWinGoldReward);
			//Send event of gold credit earned
			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "League Fight Reward");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			if (m_waitTime != 0)
			{
				m_waitTime = 1f;
			}
			yield return new WaitForSeconds(m_waitTime);
			
			// Calculate and show gold research bonus
			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
			int bonusReward = Mathf.FloorToInt (m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus (string.Empty, eCardCategory.COINS));
			UserData.Instance.BalanceCurrency.AddGold (bonusReward);
			if (bonusReward == 0)
				m_fightWinGoldReward.gameObject.GetComponent<SpriteText>().Text = Globals.GOLD_PREFIX + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
			else
				m_fightWinGoldReward.gameObject.GetComponent<SpriteText>().Text = Globals.GOLD_PREFIX + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
		}

		// This pause runs even when no gold was shown.
		if (m_waitTime != 0)
		{
			m_waitTime = 1f;
		}
		yield return new WaitForSeconds(m_waitTime);
		
		// Gems appear only for a first three-star clear. SaveStarReward then records the node's
		// star reward in PlayerProgression, the same source GetFullStarReward reads.
		if (m_iFightWinGemsReward > 0) {
			m_starReward.TargetNumber = m_iFightWinGemsReward;
			// Show 3 star reward
			//play sound
			gemSplashVFX.Play();
			if (UISFXHelper.uiSfxDict.Count > 0) {
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_GEMS_COLLECT"], Globals.SFXVol);
			}			
			UserData.Instance.BalanceCurrency.AddGems (m_iFightWinGemsReward);
			PlayerProgression.Instance.SaveStarReward (PlayerProgression.Instance.SelectedProgressionLevel);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "league_fight_reward",m_iFightWinGemsReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", "league_fight_reward",m_iFightWinGemsReward);
			//Send event of gem credit earned
			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", m_iFightWinGemsReward, "GEMS", "league_fight_reward");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();

			if (m_waitTime != 0)
			{
				m_waitTime = 1f;
			}
			yield return new WaitForSeconds(m_waitTime);
		}

		// Tutorial players get an arrow on continue.
		if (!FTUE.Instance.IsFTUEComplete) {
			m_continueButtonArrow.SetActive (true);
		}
		FileSystem.Instance.ManualSaveToCloud ();

		// Only the win layout's continue button is shown; retry stays hidden after a win.
		m_continueButton.gameObject.SetActive (true);

		m_bIsTransitionComplete = true;
	}

	/// <summary>
	/// Scales the base share reward by progression tier: CurrentProgressionLevel / 15 + 1, clamped
	/// to 1..4. Level 0 gives x1, level 20 gives x2, level 50 gives x4, and level 100 would give 7
	/// but is clamped to 4.
	/// </summary>
	private void SetShareFightAmount () {
		m_shareReward = FreeGemsManager.Instance.GetRewardAmount (eShareRewardType.LEAGUE_FIGHT_RESULT_SHARE);
		m_shareReward = m_shareReward * Mathf.Clamp (PlayerProgression.Instance.CurrentProgressionLevel / 15 + 1, 1, 4);
		// The localized template receives the gold-prefixed amount as its first argument.
		m_shareRewardText.Text = string.Format(GetTextById("share_amount_text"), Globals.GOLD_PREFIX + m_shareReward);
	}

	/// <summary>
	/// To show fighter or opponent based on fight
	/// </summary>
	private void SetPlayerAndOpponentImage () {
		m_playerData.SetPlayerImage (UserData.Instance.SelectedRobotName);
		// Only the first robot of the opponent squad is shown.
		m_opponentData.SetPlayerImage (Globals.OpponentSquad[0].Name);
	}

	/// <summary>
	/// To set win/lose result
	/// </summary> 
	private void SetLeagueFightResult () {
		// Indexed by the selected node, which can be below the current frontier when replaying.
		int fightWinReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightWinReward;
		switch (Globals.FightResult) {
			// A loss hides the social panel and moves the earn-gem block to the origin in its
			// place.
			case eFightResult.LOOSE:
				if (UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol);
				}
				m_victoryImage.SetActive (false);
				m_defeatImage.SetActive (true);
				m_defeatImage.GetComponent<Animation>().Play();

				m_iFightWinGoldReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].LoseReward;
				
				socialPanel.SetActive (false);
				m_earnGem.transform.localPosition = Vector3.zero;
				break;
			case eFightResult.WIN:
				if (UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol);
				}
				m_victoryImage.SetActive (true);
				m_defeatImage.SetActive (false);
				m_victoryImage.GetComponent<Animation>().Play();
				socialPanel.SetActive (true);

				//Checking first time or not if clicked for getting reward
				if(PlayerProgression.Instance.GetStarCount (PlayerProgression.Instance.SelectedProgressionLevel) != 0) {
					// Stars already stored for this node mean a replay, which pays ReplayReward
					// and sets m_bIsThisRepeatFight for NPCNotifaction; zero stored stars means a
					// first win, which pays FightWinReward.
					m_iFightWinGoldReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].ReplayReward;
					m_bIsThisRepeatFight = true;
				}
				else {
					m_bIsThisRepeatFight = false;
					m_iFightWinGoldReward = fightWinReward;
				}
				
				//Checking gem reward given on not 
				GetFullStarReward ();
				break;
		}
	}

	/// <summary>
	/// To Get the first time fight winning full star gem reward
	/// </summary>
	private void GetFullStarReward () {
		// Values other than NO and YES leave the gem reward at the 0 set by ShowScreen.
		eGotFullStarReward finalValue = PlayerProgression.Instance.GetStarReward(PlayerProgression.Instance.SelectedProgressionLevel);
		switch (finalValue) { 
			case eGotFullStarReward.NO:
				//Checking for getting full stars or not
				if (Globals.WinStarCount >= 3) {
					// Three or more stars in this fight earn the node's FullStarReward; it is
					// credited later in ShowWinItems.
					m_iFightWinGemsReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FullStarReward;
				}
				else
					m_iFightWinGemsReward = 0;
				break;
			case eGotFullStarReward.YES:
				m_iFightWinGemsReward = 0;
				break;
		}
	}
	
	/// <summary>
	/// To Increment player progression level after wining fight
	/// </summary>
	private void IncrementPlayerProgression () {
		// Only a win changes progression. num_stars is read before any save, so it holds the best
		// earlier result for the node.
		if (Globals.FightResult == eFightResult.WIN) { 
			int num_stars = PlayerProgression.Instance.GetStarCount (PlayerProgression.Instance.SelectedProgressionLevel);
			// At the frontier node this posts the star result, the next node as the highest
			// unlocked one, and the days since first launch. A replay posts only when it beats the
			// stored stars.
			if (PlayerProgression.Instance.SelectedProgressionLevel == PlayerProgression.Instance.CurrentProgressionLevel) {
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("league_node_info_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), Globals.WinStarCount + "_star",0);
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("league_node_info_v2", "highest_unlocked_node", "league_node_" + (PlayerProgression.Instance.CurrentProgressionLevel+1).ToString("000"),0);
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("progression_time_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "days_" + Globals.DaysSinceFirstLaunch.ToString("000"),0);
			}
			else if (Globals.WinStarCount > num_stars) {
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("league_node_info_v2", "league_node_" + PlayerProgression.Instance.SelectedProgressionLevel.ToString("000"), Globals.WinStarCount + "_star",0);
			}
				
			// Stars are saved only when this fight beats the stored count: with 2 stored, winning
			// 3 saves 3, while winning 1 keeps 2.
			if (Globals.WinStarCount > num_stars) {
				PlayerProgression.Instance.SaveStarCount(Globals.WinStarCount);
				MenuControllerObject.MapScreenObject.SetStarOnPlayedNode();
			}

			if (PlayerProgression.Instance.SelectedProgressionLevel == PlayerProgression.Instance.CurrentProgressionLevel) {
				// The frontier stops at the last index, MapDataList.Count - 1, so winning the
				// final node does not advance past the list.
				if (PlayerProgression.Instance.CurrentProgressionLevel < MapScreenManager.Instance.MapDataList.Count - 1) {
					PlayerProgression.Instance.CurrentProgressionLevel++;
					AchievementManager.Instance.ReachFightOnMap ++;
					if (FacebookScript.Instance.IsSessionValid ()) {
						FacebookScript.Instance.PostScore();
					}
				}
				// ActivateTillNextBoss runs for ROUND fights at the frontier, even on the final
				// node.
				if(Globals.FightType == eFightType.ROUND)
					MenuControllerObject.MapScreenObject.ActivateTillNextBoss();
			}

			AchievementManager.Instance.WinFightCount ++;
			SalaryPayoutSystem.Instance.IsGenerationRateMissionComplete ();
		}
	}

	/// <summary>
	/// Interstitials are considered only outside ROUND fights, after the tutorial, with
	/// non-incentive ads on, and when no rewarded video was started from this screen. The fight
	/// counter rises in that case even if no ad is ready.
	/// </summary>
	private void ContinueButtonDelegate (IUIObject obj) {
		if (Globals.FightType != eFightType.ROUND && FTUE.Instance.IsFTUEComplete && !Globals.IsNonIncentiveAdsDisabled && !m_isWatchVideoClicked) {
			Globals.CurrentFightCount ++;	// increase counter
			
			// display interstitial ad
			if (CustomHeyzap.InterstitialAdAvailable ()) {
				CustomHeyzap.ShowInterstitialAd ();
			}
		}
		
		if(UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
		}
		// The map is shown first, so the popups and NPC dialogue below appear over it.
		MenuControllerObject.ShowMenuScreen(Globals.MENU_MAP_SCREEN);

		// Every path ends in exactly one call to NPCNotifaction.
		if (Globals.FightResult == eFightResult.WIN) {	// Collect Daily Bonus after winning a league fight
			// -1 means no daily fight bonus is due. Otherwise the entry's gems are credited at
			// once, before the popup, and NPCNotifaction waits until the popup is closed.
			int dailyBonusIndex = DailyRewardManager.Instance.GetDailyFightWinBonus ();
			if (dailyBonusIndex != -1) {
				int gems = DailyRewardManager.Instance.DailyBonusList [dailyBonusIndex].BonusGems;
				UserData.Instance.BalanceCurrency.AddGems (gems);
				GenericPopup.ShowPopup (GetTextById ("daily_activity_title"), string.Format (GetTextById ("daily_activity_msg"), DailyRewardManager.Instance.DailyBonusList [dailyBonusIndex].Fights), Globals.GEM_PREFIX + DailyRewardManager.Instance.DailyBonusList [dailyBonusIndex].BonusGems, GetTextById ("collect_text"), GenericPopup.PopupType.Ok, delegate(string status2) {
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
					}
					NPCNotifaction ();
					MenuControllerObject.UserDataScreenObject.UpdateScreen ();
				});
			} else {
				NPCNotifaction ();
			}
		} else {
			NPCNotifaction ();
		}
	}

	/// <summary>
	/// Public entry that behaves like a tap on the win continue button.
	/// </summary>
	public void ContinueButton () {
		ContinueButtonDelegate (m_continueButton);
	}

	/// <summary>
	/// Winning on the final node index changes the final node. Otherwise the player marker moves,
	/// and when it finishes the screen shows either the rate-us prompt (ROUND fight, level above 7,
	/// not yet rated) or the upgrade, research or buy suggestion.
	/// </summary>
	private void MoveToNextNodeOnMap () {
		if (PlayerProgression.Instance.SelectedProgressionLevel == MapScreenManager.Instance.MapDataList.Count - 1) {
			MenuControllerObject.MapScreenObject.ChangeFinalNode ();
		} else {
			MenuControllerObject.MapScreenObject.ChangePlayerNodeState (delegate (bool status) {
				if (Globals.FightType == eFightType.ROUND && PlayerProgression.Instance.CurrentProgressionLevel > 7 && !FreeGemsManager.Instance.PlayerRateUsTheGame) {
					MenuControllerObject.ShowRateUs();
				} else {
					MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
				}
			});
		}
	}

	/// <summary>
	/// Picks the post-fight dialogue and, through its callbacks, the boss bonus and the map move.
	/// First wins show the boss taunt and bonus, repeat wins show a suggestion, and losses show a
	/// hint only when a counter runs out.
	/// </summary>
	private void NPCNotifaction () {
		// Resets the non-league fight win count on every league result.
		Globals.NonLeagueFightWinCount = 0;

		// Display cutscene
		string text_id = string.Empty;
		// Enum.Parse throws if the opponent's faction string matches no eFactionType name.
		eFactionType factionType = (eFactionType) System.Enum.Parse (typeof(eFactionType), Globals.OpponentSquad[0].Faction);
		if (Globals.FightResult == eFightResult.WIN) {
			// On a first win the taunt is shown first when the node has one, and the boss bonus is
			// paid inside its callback; without a taunt the bonus is offered directly. Every
			// branch ends in MoveToNextNodeOnMap.
			if (!m_bIsThisRepeatFight) {
				text_id = MapScreenManager.Instance.MapDataList [PlayerProgression.Instance.SelectedProgressionLevel].OpponentTauntId;
				string bossName = MapScreenManager.Instance.MapDataList [PlayerProgression.Instance.SelectedProgressionLevel].BossName;
				if (text_id != string.Empty) {
					NPCManager.ShowNPCSupportCharacter (GetTextById ("npc_" + bossName + "_name"),
					                                    GetTextById (text_id),
					                                    bossName,
					                                    delegate() {
						// CanGiveBonusRewardToPlayer is cleared right after the bonus dialogue is
						// requested, so the bonus is paid only once.
						if (MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer) {
							int bonusGoldReward = MapScreenManager.Instance.BossBonusDataList [MenuControllerObject.MapScreenObject.BossBonusID].GoldReward;
							UserData.Instance.BalanceCurrency.AddGold (bonusGoldReward);
							BonusRewardManager.Instance.SaveBonusReward (MenuControllerObject.MapScreenObject.BossBonusID);
							NPCManager.ShowNPCSupportCharacter (GetTextById ("npc_" + bossName + "_name"),
							                                    string.Format (GetTextById ("boss_win_bonus"), Globals.GOLD_PREFIX + bonusGoldReward),
							                                    bossName,
							                                    InfoBubble.eCallOfAction.Reward,
							                                    delegate() {
								MenuControllerObject.UserDataScreenObject.UpdateScreen ();
								CustomAnalytics.GET_BOSS_BONUS = "get_boss_bonus_YES";
								MoveToNextNodeOnMap ();
							});
							MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer = false;
						} else {
							CustomAnalytics.GET_BOSS_BONUS = "get_boss_bonus_NO";
							MoveToNextNodeOnMap ();
						}
					});
				} else if (MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer) {
					int bonusGoldReward = MapScreenManager.Instance.BossBonusDataList [MenuControllerObject.MapScreenObject.BossBonusID].GoldReward;
					UserData.Instance.BalanceCurrency.AddGold (bonusGoldReward);
					BonusRewardManager.Instance.SaveBonusReward (MenuControllerObject.MapScreenObject.BossBonusID);
					NPCManager.ShowNPCSupportCharacter (GetTextById ("npc_" + bossName + "_name"),
					                                    string.Format (GetTextById ("boss_win_bonus"), Globals.GOLD_PREFIX + bonusGoldReward),
					                                    bossName,
					                                    InfoBubble.eCallOfAction.Reward,
					                                    delegate() {
						MenuControllerObject.UserDataScreenObject.UpdateScreen ();
						CustomAnalytics.GET_BOSS_BONUS = "get_boss_bonus_YES";
						MoveToNextNodeOnMap ();
					});
					MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer = false;
				} else {
					CustomAnalytics.GET_BOSS_BONUS = "get_boss_bonus_NO";
					MoveToNextNodeOnMap ();
				}
				// Generations map to tiers for the progression event; G_I or any unlisted
				// generation stays TIER_I.
				eTierType curTier = eTierType.TIER_I;
				switch(PlayerGeneration.Instance.PlayerCurrentGen)
				{
				case eGenerationType.G_II:	curTier = eTierType.TIER_II; break;
				case eGenerationType.G_III:	curTier = eTierType.TIER_III; break;
				case eGenerationType.G_IV:	curTier = eTierType.TIER_IV; break;
				}
				// Reports the gold balance held at this point, together with the boss name and
				// current level.
				GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete,curTier.ToString(),bossName,PlayerProgression.Instance.CurrentProgressionLevel.ToString(),UserData.Instance.BalanceCurrency.Gold);
			} else {
				// A repeat win skips the dialogue and the map move and offers the suggestion
				// straight away.
				MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();

				if (!FTUE.Instance.IsFTUEComplete) {
					MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
				}
			}
		} else {
			// Loss hints are gated by a counter. At 0 or below the hint shows and the counter is
			// set to 3, and the decrement at the end makes it 2; later calls go 2 to 1 and 1 to 0
			// with no hint. Wins also run that decrement, so every call counts toward the gap.
			if (FTUE.Instance.IsFTUEComplete && Globals.OnLoseUpdradeBuyResearchAFterCount <= 0) {
				Globals.OnLoseUpdradeBuyResearchAFterCount = 3;
				// Random.Range with int arguments excludes the maximum, so this picks loss_taunt1
				// to loss_taunt17.
				text_id = "loss_taunt" + UnityEngine.Random.Range (1, 18).ToString ();
				string bossName = MapScreenManager.Instance.MapDataList [PlayerProgression.Instance.SelectedProgressionLevel].BossName;
				NPCManager.ShowNPCSupportCharacter (GetTextById ("npc_" + bossName + "_name"),
				                                    GetTextById (text_id),
				                                    bossName,
				                                    delegate() {
					// A fully upgraded robot gets a hint to buy the cheapest support card, if one
					// is found; otherwise the player is nudged to upgrade. Range(1, 3) picks hint
					// 1 or 2.
					if (UserData.Instance.SelectedRobot.IsFullyUpgraded) {
						SupportCardData lowPriceSupportCard = MenuControllerObject.CheckLowPriceSupportCard ();
						if (lowPriceSupportCard != null) {
							SupportCardsScreen.SelectedCardName = lowPriceSupportCard.CardName;
							text_id = "buy_support_card_hint" + UnityEngine.Random.Range (1, 3).ToString ();
							NPCManager.ShowPlayerSupportCharacter (GetTextById ("npc_support_name"), GetTextById (text_id), InfoBubble.eCallOfAction.Research, null);
						}
					} else {
						text_id = "upgrade_hint" + UnityEngine.Random.Range (1, 3).ToString ();
						NPCManager.ShowPlayerSupportCharacter (GetTextById ("npc_support_name"), GetTextById (text_id), InfoBubble.eCallOfAction.Upgrade, null);
					}
				});
			} else {
				// During the tutorial, or between hints, no dialogue is shown and the map is told
				// the player is coming from the garage.
				MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
			}
		}
		Globals.OnLoseUpdradeBuyResearchAFterCount--;
	}
	
	/// <summary>
	/// Posts the click, then shares only with a network connection and a valid session. Without a
	/// session it starts the login instead, and no share is made in this call.
	/// </summary>
	private void FacebookButtonDelegate (IUIObject obj) {
		if(UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
		}

		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_fb_share", "request_send", 0);

		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			if (FacebookScript.Instance.IsSessionValid ()) {
				ShareResultOnFacebook();
			} else {
				FacebookScript.Instance.FacebookLogin ();
			}
		} else {
			// Offline, a popup explains the problem and only plays a tap sound when it is closed.
			GenericPopup.ShowPopup (GetTextById ("no_internet_heading"), GetTextById ("no_internet_msg"), string.Empty, GetTextById ("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2) {
				//play on sound
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
				}
			});
		}
	}

	/// <summary>
	/// Same flow as FacebookButtonDelegate, for Twitter.
	/// </summary>
	private void TwitterButtonDelegate (IUIObject obj) {
		if(UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
		}

		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_twitter_tweet", "request_send", 0);

		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			if (TwitterScript.Instance.IsSessionValid ()) {
				TweetResultOnTwitter();
			} else {
				TwitterScript.Instance.TwitterLogin ();
			}
		} else {
			GenericPopup.ShowPopup (GetTextById ("no_internet_heading"), GetTextById ("no_internet_msg"), string.Empty, GetTextById ("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2) {
				//play on sound
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
				}
			});
		}
	}

	private void EveryplayShareVideoDelegate (IUIObject obj) {
	}

	/// <summary>
	/// The map is shown before the fight popup, so the popup opens on top of it.
	/// </summary>
	private void RetryButtonDelegate (IUIObject obj) {
		MenuControllerObject.ShowMenuScreen (Globals.MENU_MAP_SCREEN);
		MenuControllerObject.ShowPopupScreen ("LeagueFightPopupScreen");
	}

	/// 
	/// <summary>
	/// Watch video to get gems
	/// </summary>

	private void WatchVideoDelegate (IUIObject obj) {
		// Set before the ad check, so ContinueButtonDelegate skips the interstitial and
		// UpdateAfterWatchVideo changes the panel even when no ad was ready.
		m_isWatchVideoClicked = true;
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "result_screen", "gem_watch_video", 0);
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "shown", Utility.NetworkStatus, 0);

		if (Utility.NetworkAvailability) {
			if (CustomHeyzap.RewardedVideoAdAvailable ()) {
				CustomHeyzap.ShowRewardedAd (eAdRewardType.Gems);
			}
		} else {
			GenericPopup.ShowPopup (GetTextById ("no_internet_heading"), GetTextById ("no_internet_msg"), string.Empty, GetTextById ("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2) {
				//play on sound
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
				}
			});
		}
	}
	
	/// <summary>
	/// Hides the watch button and shows the gem amount followed by the gem prefix; a reward of 5
	/// reads "5 " plus the prefix.
	/// </summary>
	private void UpdateAfterWatchVideo () {
		if (m_isWatchVideoClicked) {
			m_watchVideoBtn.gameObject.SetActive (false);
			m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format ("{0} {1}", Globals.WatchVideoGemReward, Globals.GEM_PREFIX);
		}
	}
	
	/// <summary>
	/// Only the first child is removed, and Destroy takes effect at the end of the frame, so the
	/// old model still counts as a child until then.
	/// </summary>
	private void DeleteMyRobot(){
		if (m_robotParent.childCount > 0) {
			Destroy(m_robotParent.GetChild(0).gameObject);
		}
	}
	
	private void DeleteOpponentRobot(){
		if (m_oppRobotParent.childCount > 0) {
			Destroy(m_oppRobotParent.GetChild(0).gameObject);
		}
	}
	
	/// <summary>
	/// Loads the prefab from robots/Name/Name, with "_lo" appended on low-detail devices, from the
	/// main bundle.
	/// </summary>
	private void LoadMyRobot(){
		DeleteMyRobot();
		
		string mPath = "robots/"+Globals.PlayerSquad[0].Name+"/"+Globals.PlayerSquad[0].Name;
		
		if (Globals.IsLDDevice) {
			mPath += "_lo";
		}
		
		Transform go = (Transform)Instantiate(CustomResources.Load(mPath,typeof(Transform), TorriMexAB.mainBundle));
		// Every descendant gets the layer as well, so the whole model sits on MyRobotInfo.
		ChangeLayersRecursively(go,"MyRobotInfo");
		go.name = Globals.PlayerSquad[0].Name;
		
		go.parent =  m_robotParent;
		go.localPosition = Vector3.zero;
		// The player model faces 135 degrees and its camera sits 2.5 units back on z; the opponent
		// uses 40 degrees and +2.5 on z.
		go.localRotation = Quaternion.Euler(0,135,0);
		go.localScale = UserData.Instance.SelectedRobot.ScaleMultipler*Vector3.one;
		
		Transform cameraNode = Utility.FindTransform(go,"camera_node");
		// The camera is placed from the model's camera_node, then offset.
		m_myRobotCamera.position = cameraNode.position;
		m_myRobotCamera.position += new Vector3(0.1f,0f,-2.5f);
		
		string l_data = "stylepose";
		
		// An Animation component is added when missing, so the stylepose clip can be attached and
		// played.
		Animation mAnimation = go.GetComponent<Animation>();
		if(mAnimation == null) {
			go.gameObject.AddComponent<Animation>();
		}
		// The clip path uses StateManagerDataName rather than the model name, in the form
		// robots/S/animation/S@stylepose.
		string l_robotData = "robots/"+Globals.PlayerSquad[0].StateManagerDataName+"/animation/"+Globals.PlayerSquad[0].StateManagerDataName + "@" + l_data;
		go.GetComponent<Animation>().AddClip(CustomResources.Load(l_robotData,typeof(AnimationClip),TorriMexAB.mainBundle) as AnimationClip, l_data);
		
		go.GetComponent<Animation>().Play(l_data);
		
		// Turns on light probes for every mesh in the model.
		MeshRenderer[] meshArray = go.GetComponentsInChildren<MeshRenderer>();
		for (int i =0; i < meshArray.Length; i++)
		{
			meshArray[i].useLightProbes = true;
		}
		
		// A child named boss is disabled on the player's model only.
		Utility.DisableObjectWithName(go,"boss");
	}
	
	/// <summary>
	/// Same steps as LoadMyRobot for the first opponent, with its own layer, angle, scale and
	/// camera side, and no boss child disabled.
	/// </summary>
	private void LoadOpponentRobot(){
		DeleteOpponentRobot();
		
		string l_OppenentName = Globals.OpponentSquad[0].Name;
		string mPath = "robots/"+l_OppenentName+"/"+l_OppenentName;
		
		if (Globals.IsLDDevice) {
			mPath += "_lo";
		}
		Transform go = (Transform)Instantiate(CustomResources.Load(mPath,typeof(Transform), TorriMexAB.mainBundle));
		ChangeLayersRecursively(go,"OpponentInfo");
		go.name = l_OppenentName;

		go.parent =  m_oppRobotParent;
		go.localPosition = Vector3.zero;
		go.localRotation = Quaternion.Euler(0,40,0);
		go.localScale = Globals.OpponentSquad[0].ScaleMultipler*Vector3.one;
		
		Transform cameraNode = Utility.FindTransform(go,"camera_node");
		m_opponentRobotCamera.position = cameraNode.position;
		m_opponentRobotCamera.position += new Vector3(0.1f,0f,2.5f);
		
		string l_data = "stylepose";
		
		Animation mAnimation = go.GetComponent<Animation>();
		if(mAnimation == null) {
			go.gameObject.AddComponent<Animation>();
		}
		string l_robotData = "robots/"+Globals.OpponentSquad[0].StateManagerDataName+"/animation/"+Globals.OpponentSquad[0].StateManagerDataName + "@" + l_data;
		go.GetComponent<Animation>().AddClip(CustomResources.Load(l_robotData,typeof(AnimationClip),TorriMexAB.mainBundle) as AnimationClip, l_data);
		
		go.GetComponent<Animation>().Play(l_data);
		
		MeshRenderer[] meshArray = go.GetComponentsInChildren<MeshRenderer>();
		for (int i =0; i < meshArray.Length; i++)
		{
			meshArray[i].useLightProbes = true;
		}
	}
	
	/// <summary>
	/// Depth-first: sets the layer on this transform, then on each child and all of its
	/// descendants.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string layerName) {
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in trans) {
			ChangeLayersRecursively(child, layerName);
		}
	}
	
	///
	/// SHARING USING SOCIAL NETWORK
	///

	public void SharedVideoUsingEveryplay () {
		// Disables and fades the Everyplay button, counts the share and asks ShareManager whether
		// this count earns m_shareReward gold; otherwise a no-reward popup shows.
		m_everyplay_share_button.controlIsEnabled = false;
		m_everyplay_share_button.SetColor(new Color(m_everyplay_share_button.color.r, m_everyplay_share_button.color.g, m_everyplay_share_button.color.b, 0.2f));
		ShareManager.Instance.EveryplayResultShareCount ++;
		if (ShareManager.Instance.DoPlayerGetReward (ShareManager.Instance.EveryplayResultShareCount)) {
			ParticleSystem coinCollectionVFX = m_everyplay_share_button.transform.Find ("CoinCollectionVFX").GetComponent<ParticleSystem> ();
			coinCollectionVFX.Play ();
			UserData.Instance.BalanceCurrency.AddGold (m_shareReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "everyplay_share",m_shareReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share",m_shareReward);
			//Send event of gold credit earned
			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		} else {
			GenericPopup.ShowPopup (GetTextById ("no_reward_heading"), GetTextById ("no_reward_msg"), string.Empty, GetTextById ("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2) {
				//play on sound
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
				}
			});
		}
	}

	/// <summary>
	/// Called once a Twitter session exists: posts a random tweet naming both robots, greys out the
	/// button, then pays m_shareReward if ShareManager grants it for this share count.
	/// </summary>
	public void TweetResultOnTwitter () {
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_twitter_tweet", "request_succeed", 0);
		
		// Range(1, 5) picks template 1 to 4.
		string msg = string.Format(GetTextById("twitter_result_share_id_" + UnityEngine.Random.Range(1, 5)), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName), GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
		TwitterScript.Instance.TweetResult(msg);
		
		m_twitterButton.controlIsEnabled = false;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 0.2f));
		ShareManager.Instance.TwitterResultShareCount++;
		if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterResultShareCount)) {
			ParticleSystem coinCollectionVFX = m_twitterButton.transform.Find ("CoinCollectionVFX").GetComponent<ParticleSystem> ();
			coinCollectionVFX.Play ();
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "tweet_result",m_shareReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share",m_shareReward);
			//Send event of gold credit earned
			GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		} else {
			GenericPopup.ShowPopup (GetTextById ("no_reward_heading"), GetTextById ("no_reward_msg"), string.Empty, GetTextById ("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2) {
				//play on sound
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
				}
			});
		}
	}

	/// <summary>
	/// The Facebook counterpart: the heading and the message share one random index from 1 to 4 so
	/// that they match.
	/// </summary>
	public void ShareResultOnFacebook () {
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_fb_share", "request_succeed", 0);

		int randomSharingContent = UnityEngine.Random.Range (1, 5);
		string heading = GetTextById("fb_result_share_heading_id_" + randomSharingContent);
		string message = string.Format(GetTextById("fb_result_share_msg_id_" + randomSharingContent), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName), GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
		FacebookScript.Instance.PostResult (heading, message, UserData.Instance.SelectedRobotName, Globals.OpponentSquad[0].Name);
		
		// Stays disabled until ShowScreen restores it, which allows one share per showing.
		m_facebookButton.controlIsEnabled = false;
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 0.2f));
		ShareManager.Instance.FacebookResultShareCount++;
		if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookResultShareCount)) {
			ParticleSystem coinCollectionVFX = m_facebookButton.transform.Find ("CoinCollectionVFX").GetComponent<ParticleSystem> ();
			coinCollectionVFX.Play ();
			UserData.Instance.BalanceCurrency.AddGold (m_shareReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "fb_result_share",m_shareReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_result_share",m_shareReward);
			//Send event of gold credit earned
			GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Result Share");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		} else {
			GenericPopup.ShowPopup (GetTextById ("no_reward_heading"), GetTextById ("no_reward_msg"), string.Empty, GetTextById ("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2) {
				//play on sound
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
				}
			});
		}
	}
}
