/*
 * Shows the outcome of an event fight: ShowScreen picks the victory or defeat layout, reads the
 * gold reward for the level just played, spawns both robot models under fixed scene parents, then
 * advances the event level on a win. A coroutine then crosses out the loser's card, counts up the
 * gold, credits it plus a research bonus, saves to the cloud and reveals the continue or retry
 * buttons. A touch zeroes the shared wait time, so each later wait ends at once. Share and
 * watch-video buttons grant extra rewards, and continue chains an optional interstitial, a
 * daily-bonus popup and the event reward popup.
 */
using UnityEngine;
using System.Collections;

public class EventFightResultScreen : MenuBaseScreen, IMenuScreen
{		
		/// <summary>
		/// Played with a delay after the win count-up starts; the loss path never plays it.
		/// </summary>
		private ParticleSystem coinSplashVFX;
	
		private GameObject rewardPanel;
		/// <summary>
		/// Shown only on a win; when no rewarded video is available it is moved to its parent's
		/// origin to take the earn-gem panel's place.
		/// </summary>
		private GameObject socialPanel;
		
		private UIButton m_continueButton;
		private UIButton m_retryButton;
		private UIButton m_continue2Button;
		private UIButton m_facebookButton;
		private UIButton m_twitterButton;
		/// <summary>
		/// Colours read once at setup so ShowScreen can undo the dimming to alpha 0.2 that a share
		/// applies.
		/// </summary>
		private Color m_facebookButtonColor;
		private Color m_twitterButtonColor;
		/// <summary>
		/// Deactivated during setup and given no click delegate here; SharedVideoUsingEveryplay is
		/// the code that acts on it.
		/// </summary>
		private UIButton m_everyplay_share_button;
		
		private SpriteText m_shareRewardText;	// holds the share reward amount
		
		/// <summary>
		/// Wrappers around the two cards under panel_1; each only gets its robot image set.
		/// </summary>
		private RobotDataFightResult m_playerData;
		private RobotDataFightResult m_opponentData;
	
		/// <summary>
		/// Cross overlays hidden at show time; the result coroutine turns on the loser's one after
		/// the first wait.
		/// </summary>
		private GameObject m_playerCross;
		private GameObject m_opponentCross;
	
		private GameObject m_victoryImage;
		private GameObject m_defeatImage;
	
		/// <summary>
		/// Set false on show and true when a result coroutine finishes and its buttons appear.
		/// </summary>
		private bool m_bIsTransitionComplete;
		
		/// <summary>
		/// Gold for this result, set from event data by SetEventFightResult; zero skips the
		/// count-up and gold grant in the coroutines.
		/// </summary>
		private int m_iFightWinGoldReward;
		/// <summary>
		/// Label whose CurrentNumber is reset to 0 on show and whose TargetNumber is set to the
		/// reward when the count-up step runs.
		/// </summary>
		private NumberCounting m_fightWinGoldReward;
		private GameplayData gamePlayData;
		
		/// <summary>
		/// Seconds for the next coroutine wait. Each wait step writes its own length here only
		/// while the value is nonzero, so once a touch sets it to 0 every remaining wait, in this
		/// showing and later ones, ends immediately until the WaitTime setter changes it.
		/// </summary>
		private float m_waitTime = 1f;
		
		/// <summary>
		/// Panel holding the watch-video button and its reward label; hidden when no rewarded video
		/// is available.
		/// </summary>
		private GameObject m_earnGem;
		private UIButton m_watchVideoBtn;
		private eVideoAdType m_rewardedVideoAdType;
		/// <summary>
		/// Set when the watch-video button is pressed, even if no ad then plays; it suppresses the
		/// interstitial on continue and lets UpdateScreen swap the button for the gem reward label.
		/// </summary>
		private bool m_isWatchVideoClicked;
		
		/// <summary>
		/// Scene parents the robot models are spawned under; each delete removes only their first
		/// child.
		/// </summary>
		private Transform m_robotParent;
        private Transform m_oppRobotParent;
        /// <summary>
        /// Cameras placed relative to each spawned robot's camera_node.
        /// </summary>
        private Transform m_myRobotCamera;
        private Transform m_opponentRobotCamera;
        
        /// <summary>
        /// Computed once per showing by SetShareFightAmount and credited by each rewarded share.
        /// </summary>
        private int m_shareReward;										// Holds the share reward, this is need to update the user balance

		protected override void Awake()
		{
				base.Awake ();
				
				// Lookups and delegate wiring happen once, here; GetAllHandler also shifts two
				// buttons, so running it again would shift them again.
				GetAllHandler();
		}

		protected override void Start ()
		{
				base.Start ();
				// SaveGameData writes through this component, which must sit on the same
				// GameObject as the screen.
				gamePlayData = transform.GetComponent<GameplayData>();
		}
		
		protected override void Update ()
		{
				base.Update ();
				
				// Any touch skips the remaining timed steps of the result reveal; see m_waitTime.
				if(Input.touchCount > 0)
				{
					m_waitTime = 0f;
				}
		}
		
		public void GetAllHandler ()
		{
				// Paths are relative to this screen and must match its hierarchy; a missing node
				// makes Find return null and the following .gameObject or GetComponent call
				// throws.
				rewardPanel = transform.Find("fightresult/panel_2").gameObject;
				socialPanel = transform.Find("fightresult/panel_3/social").gameObject;
				
				m_victoryImage = transform.Find("fightresult/panel_1/victory_image").gameObject;
				m_defeatImage = transform.Find("fightresult/panel_1/defeat_image").gameObject;
				
				m_continueButton = transform.Find("fightresult/continue_button").GetComponent<UIButton>();
				m_continue2Button = transform.Find("fightresult/lose/continue_button").GetComponent<UIButton>();
				m_retryButton = transform.Find("fightresult/lose/retry_button").GetComponent<UIButton>();
				m_facebookButton = transform.Find("fightresult/panel_3/social/facebook_button").GetComponent<UIButton>();
				m_twitterButton = transform.Find("fightresult/panel_3/social/twitter_button").GetComponent<UIButton>();
				m_everyplay_share_button = transform.Find("fightresult/panel_3/social/everyplay_share_button").GetComponent<UIButton>();
				
				m_shareRewardText = transform.Find("fightresult/panel_3/social/share_amount_text").GetComponent<SpriteText>(); // holds the text field of the share reward
				
				Transform playerCard = transform.Find("fightresult/panel_1/player_card");
				m_playerData = new RobotDataFightResult(playerCard);
				
				Transform opponentCard = transform.Find("fightresult/panel_1/opponent_card");
				m_opponentData = new RobotDataFightResult(opponentCard);
				
				m_playerCross = transform.Find("fightresult/panel_1/player_card/cross").gameObject;
				m_opponentCross = transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;
			
				m_fightWinGoldReward = transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
				// Prefix glyph for gold amounts on this screen; the coroutines write the same
				// glyph by hand when they replace the label text.
				m_fightWinGoldReward.Prefix = "∞ ";
				coinSplashVFX = transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();
				
				m_watchVideoBtn = transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
				m_earnGem = transform.Find("fightresult/panel_3/earn_gem").gameObject;
				
				// GameObject.Find searches the whole scene and only finds active objects, so the
				// 3D info and camera roots must be active when this runs.
				Transform modelInfo = GameObject.Find("3DRobotInfo").transform;
				m_robotParent = modelInfo.Find("robot").transform;	// the transform of My Robot Mesh to be child of
			    m_oppRobotParent = modelInfo.Find("opponent_robot").transform;	// the transform of Opponent Robot Mesh to be child of
            	
            	Transform modelViews = GameObject.Find("3DRobotCam").transform;
			    m_myRobotCamera = modelViews.Find("MyRobotCamera").transform;  // the transform of my robot camera
            	m_opponentRobotCamera = modelViews.Find("OpponentCamera").transform;   // the transform of opponent robot camera
            	
				// Both continue buttons share one handler; which of them is shown depends on win
				// or loss.
				m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
				m_continue2Button.SetValueChangedDelegate(ContinueButtonDelegate);
				m_retryButton.SetValueChangedDelegate(RetryButtonDelegate);
				m_facebookButton.SetValueChangedDelegate(FacebookButtonDelegate);
				m_twitterButton.SetValueChangedDelegate(TwitterButtonDelegate);
				m_facebookButtonColor = m_facebookButton.color;
				m_twitterButtonColor = m_twitterButton.color;
				
				// Adjust the side buttons by 1 unit to the right inorder to open space for Share Text beside them
				m_facebookButton.transform.position = new Vector3(m_facebookButton.transform.position.x + 1f, m_facebookButton.transform.position.y, m_facebookButton.transform.position.z);
				m_twitterButton.transform.position 	= new Vector3(m_twitterButton.transform.position.x  + 1f, m_twitterButton.transform.position.y,  m_twitterButton.transform.position.z);
				
				// Kept hidden; nothing in this file shows it again.
				m_everyplay_share_button.gameObject.SetActive(false);
				
				m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);
		}
		
		/// <summary>
		/// The immidiate flag is not read. Steps run in a fixed order: fields reset, result and
		/// reward set up, models spawned, then the event level advanced; calling
		/// IncrementEventProgression earlier would make SetEventFightResult and the analytics read
		/// the next fight's data.
		/// </summary>
		public void ShowScreen(bool immidiate = false)
		{
				// Debug snapshot only when cheats are on; it is taken before any progression
				// changes of this showing.
				if(Globals.CheatEnabled == true)
				{
					SaveGameData();
				}
			
				this.gameObject.SetActive(true);
				++Globals.FightCountInSession; // To check for the daily fight achievement 
				
				// Reset per showing so a previous result's reward, flags and dimmed share buttons
				// do not carry over; the new reward is set in ShowFightInfo.
				m_iFightWinGoldReward = 0;
				m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
				m_bIsTransitionComplete = false;
				m_isWatchVideoClicked = false;
				m_facebookButton.controlIsEnabled = true;
				m_facebookButton.SetColor(m_facebookButtonColor);
				m_twitterButton.controlIsEnabled = true;
				m_twitterButton.SetColor(m_twitterButtonColor);
				ShowFightInfo();
				
				LoadMyRobot();
				LoadOpponentRobot();
			
				IncrementEventProgression();
				
				// Without a rewarded video the earn-gem panel is hidden and the social panel moved
				// to its parent's origin; otherwise the button is restored and the reward label
				// cleared, since UpdateAfterWatchVideo hides the button and fills that label.
				if(!CustomHeyzap.RewardedVideoAdAvailable())
				{
					m_earnGem.SetActive(false);
					socialPanel.transform.localPosition = Vector3.zero;
				}
				else
				{
					m_earnGem.SetActive(true);
					m_watchVideoBtn.gameObject.SetActive(true);
					m_earnGem.transform.Find ("reward").GetComponent<SpriteText>().Text = string.Empty;
				}
		}
		
		/// <summary>
		/// Always returns true; removes both spawned models so the shared 3D parents are empty for
		/// the next showing.
		/// </summary>
		public bool HideScreen(bool immidiate = false)
		{
				this.gameObject.SetActive(false);
				DeleteMyRobot();
				DeleteOpponentRobot();
				return true;
		}
		
		/// <summary>
		/// Only effect is refreshing the watch-video panel after the video button was used.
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
		/// Share amount, images and result layout are set before the coroutine starts, because the
		/// coroutines read the m_iFightWinGoldReward that SetEventFightResult assigns.
		/// </summary>
		private void ShowFightInfo()
		{
				SetShareFightAmount();
			
				SetPlayerAndOpponentImage();
			
				SetEventFightResult();
				
				m_playerCross.SetActive(false);
				m_opponentCross.SetActive(false);
			
				// All result buttons start hidden; the coroutine re-enables the right ones at its
				// end, so the screen cannot be left mid-reveal.
				m_continueButton.gameObject.SetActive(false);
				m_continue2Button.gameObject.SetActive(false);
				m_retryButton.gameObject.SetActive(false);
				
				// StartCoroutine with a string looks the method up by name, so renaming
				// ShowWinItems or ShowLooseItems needs the string changed too. Any other result
				// value starts no coroutine and shows no buttons.
				if(Globals.FightResult == eFightResult.WIN)
				{
						StartCoroutine("ShowWinItems");
				}
				else if(Globals.FightResult == eFightResult.LOOSE)
				{
						StartCoroutine("ShowLooseItems");
				}
				
				string metric1 = "fight_type_event_fight_v2";
				string metric2 = PlayerGeneration.Instance.PlayerCurrentGen.ToString();
				// Event id plus level padded to three digits, e.g. level 7 gives "_007"; the level
				// is still the fight just played because progression advances after ShowFightInfo.
				string metric3 = EventManager.Instance.CurrentEventFight.ToString() + "_" + EventManager.Instance.CurrentEventFightLevel.ToString("000");

				if(Globals.FightResult == eFightResult.WIN)
				{
					CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(metric1, metric2, metric3, "win", 1);
				}
				else if(Globals.FightResult == eFightResult.LOOSE)
				{
					CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(metric1, metric2, metric3, "loss", -1);	
				}
		}
	
		/// <summary>
		/// Timed reveal for a loss: 1.5 s, player cross, 1 s, then with a lose reward 0.5 s, grant
		/// and count-up, 1 s, bonus text; about 4 s in all unless a touch zeroes the waits. It then
		/// saves, shows continue and retry, and requests the stage-failed placement.
		/// </summary>
		private IEnumerator ShowLooseItems()
		{
				if(m_waitTime != 0)
				{
					m_waitTime = 1.5f;
				}
			
				yield return new WaitForSeconds(m_waitTime);
			
				m_playerCross.SetActive(true);
				
				if(m_waitTime != 0)
				{
					m_waitTime = 1f;
				}	
			
				yield return new WaitForSeconds(m_waitTime);
			
				if(m_iFightWinGoldReward > 0)
				{
						if(m_waitTime != 0)
						{	
							m_waitTime = 0.5f;
						}

						yield return new WaitForSeconds(m_waitTime);
						
						// Starts the label's count towards the reward; the gold is credited right
						// after, not when the count ends.
						m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
						
						// Add gold to user
						UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);		// Add Gold to User after fight was lost
						CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "event_fight_reward", m_iFightWinGoldReward);	// custom metric here..
                        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "event_fight_reward", m_iFightWinGoldReward);
                        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "event_fight_reward");
                        // Refreshes the currency bar so the new balance shows at once.
                        MenuControllerObject.UserDataScreenObject.UpdateScreen();
                        if(m_waitTime != 0)
						{	
							m_waitTime = 1f;
						}
						
						yield return new WaitForSeconds(m_waitTime);
						
						// Sets CurrentNumber to the reward before the label text is replaced
						// below.
						m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
						
						// Add Research Bonus gold to user
						int bonusReward =  Mathf.FloorToInt((float)m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
						UserData.Instance.BalanceCurrency.AddGold(bonusReward);
						
						// A zero bonus takes its own format because "###,###,###" prints nothing
						// for 0, which would leave a bare " +"; the base reward is above 0 here,
						// so its format prints digits, e.g. 1234 as "1,234".
						if(bonusReward == 0)
						{
							m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
						}
						else
						{
							m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
						}
				}
				
				// Saves whether or not gold was granted, before the buttons appear.
				FileSystem.Instance.ManualSaveToCloud();
			
				m_continue2Button.gameObject.SetActive(true);
				m_retryButton.gameObject.SetActive(true);
				m_bIsTransitionComplete = true;
			
				// Requested only on the loss path, after the buttons are shown.
				CustomTapjoy.Instance.ShowStageFailed();
		}
	
		/// <summary>
		/// Same timing as the loss path, but crosses out the opponent card and starts the coin
		/// splash with the count-up; it ends with only the single continue button, as a win offers
		/// no retry.
		/// </summary>
		private IEnumerator ShowWinItems()
		{
				if(m_waitTime != 0)
				{
					m_waitTime = 1.5f;
				}
			
				yield return new WaitForSeconds(m_waitTime);	

				m_opponentCross.SetActive(true);
				
				if(m_waitTime != 0)
				{
					m_waitTime = 1f;
				}

				yield return new WaitForSeconds(m_waitTime);

				if(m_iFightWinGoldReward > 0)
				{
						if(m_waitTime != 0)
						{	
							m_waitTime = 0.5f;
						}

						yield return new WaitForSeconds(m_waitTime);
					
						m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
					
						// Runs alongside: the splash plays 0.5 s into the 1 s wait that follows.
						StartCoroutine("ShowCoinSplashVFX");
					
						// Add gold to user
						UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);		// Add Gold to User after fight was won
						CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "event_fight_reward", m_iFightWinGoldReward);	// custom metric here..
                        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "event_fight_reward", m_iFightWinGoldReward);
                        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "event_fight_reward");
                        MenuControllerObject.UserDataScreenObject.UpdateScreen();
                        if(m_waitTime != 0)
						{	
							m_waitTime = 1f;
						}
						
						yield return new WaitForSeconds(m_waitTime);
						
						m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
						
						// Add Research Bonus gold to user
						int bonusReward =  Mathf.FloorToInt((float)m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
						UserData.Instance.BalanceCurrency.AddGold(bonusReward);
						
						if(bonusReward == 0)
						{
							m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
						}
						else
						{
							m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
						}
				}
				
				FileSystem.Instance.ManualSaveToCloud();
				
				m_continueButton.gameObject.SetActive(true);
				m_bIsTransitionComplete = true;
		}
	
		/// <summary>
		/// Runs up to its first yield inside StartCoroutine, before the caller sets its 1 s wait,
		/// so the two writes to m_waitTime do not clash; a zeroed wait plays the splash on the next
		/// frame.
		/// </summary>
		private IEnumerator ShowCoinSplashVFX()
		{
				if(m_waitTime != 0)
				{	
					m_waitTime = 0.5f;
				}

				yield return new WaitForSeconds(m_waitTime);
			
				coinSplashVFX.Play();
		}
	
		private void SaveGameData()
		{
				// Builds a debug snapshot of level, currencies, progression, selected robot stats,
				// buff counts, the event fight and its result, and hands it to GameplayData.
				string listOfBuffs = "None.";
				// Buff counts in the form "health / light / heavy".
				string stats = BuffManager.Instance.NumberHealthBuff + " / " + BuffManager.Instance.NumberLightAttackBuff + " / " + BuffManager.Instance.NumberHeavyAttackBuff;
			
				for(int i = 0; i < SupportCardManager.Instance.OwnedCards.Count; i++)
				{
					listOfBuffs += SupportCardManager.Instance.OwnedCards[i] + " / ";
				}
			
				// Drops the final character of the built string.
				listOfBuffs = listOfBuffs.Remove(listOfBuffs.Length - 1);
				
				SaveDataFormat data = new SaveDataFormat(
                                                         XPManager.Instance.CurrentLevel,
                                                         PlayerCurrency.Instance.Gold,
                                                         PlayerCurrency.Instance.Gems,
                                                         PlayerProgression.Instance.CurrentProgressionLevel,
                                                         UserData.Instance.SelectedRobotName,
                                                         UserData.Instance.SelectedRobot.Stats.Health.CurrentValue,
                                                         UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue,
                                                         UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue,
                                                         stats,
                                                         "Event Fight " + EventManager.Instance.CurrentEventFileName,
                                                         EventManager.Instance.CurrentEventFightLevel,
                                                         Globals.FightResult.ToString(),
                                                         0,
                                                         listOfBuffs
														);
	
				gamePlayData.SaveData(data);
		}
	
		private void SetShareFightAmount()
		{
				// Share reward is the base amount times a progression tier: integer division gives
				// 1 for levels 0 to 14, 2 for 15 to 29, 3 for 30 to 44 and 4 from 45 up, e.g. base
				// 10 at level 32 is 10 × 3 = 30.
				m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.EVENT_FIGHT_RESULT_SHARE);
				m_shareReward = m_shareReward * Mathf.Clamp((PlayerProgression.Instance.CurrentProgressionLevel / 15) + 1, 1, 4);	// Add Extra Gold bonus based on the progression level
				
				// The prefixed amount fills slot {0} of the localized template.
				m_shareRewardText.Text = string.Format(GetTextById ("share_amount_text"), "∞ "+m_shareReward);
		}
	
		private void SetPlayerAndOpponentImage()
		{
				m_playerData.SetPlayerImage(UserData.Instance.SelectedRobotName);
				// Only the first opponent of the squad is used, here and in the share texts and
				// the model.
				m_opponentData.SetPlayerImage(Globals.OpponentSquad[0].Name);
		}

		private void SetEventFightResult()
		{
				// CurrentEventFightLevel is 1-based, so level n reads entry n-1 (level 1 reads
				// entry 0); this runs before the level advances, so it reads the fight just
				// played.
				int fightWinReward = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel -1].FightWinReward;
	
				switch(Globals.FightResult)
				{
						case eFightResult.WIN :
								// The sound plays only once the UI sound table has been filled.
								if(UISFXHelper.uiSfxDict.Count > 0)
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol,false,"amtag_SFX");
								m_victoryImage.SetActive(true);
								m_defeatImage.SetActive(false);
								m_victoryImage.GetComponent<Animation>().Play();
								socialPanel.SetActive(true);
								m_iFightWinGoldReward = fightWinReward;
								break;
								
						case eFightResult.LOOSE :
								if(UISFXHelper.uiSfxDict.Count > 0)
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol,false,"amtag_SFX");
								m_victoryImage.SetActive(false);
								m_defeatImage.SetActive(true);
								m_defeatImage.GetComponent<Animation>().Play();
								socialPanel.SetActive(false);
								// On a loss the social panel is hidden and the earn-gem panel
								// moved to its parent's origin to fill the space.
								m_earnGem.transform.localPosition = Vector3.zero;
								m_iFightWinGoldReward = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel -1].LoseReward;
								break;
				}
		}
	
		private void IncrementEventProgression()
		{
				// Only a win moves the event on: level +1, map event info refresh, win count, and
				// on every fifth fight the block reward stored in preferences for
				// EventRewardScreen.
				if(Globals.FightResult == eFightResult.WIN)
				{
					EventManager.Instance.CurrentEventFightLevel++;
					MenuControllerObject.MapScreenObject.EventHandler.UpdateEventFightInfo();
					AchievementManager.Instance.WinFightCount++;
					
					int checkIndex = EventManager.Instance.CurrentEventFightLevel - 1;
					// CHeck if a reward is left! show the reward based on the number of fights you've won already...
					if(checkIndex % 5 == 0) // Check if it's multiple of 5. (The fight level is incremented after in previous section to use that value directly here. So instead of using x % 5 just used (x-1) % 5)
					{
						// checkIndex is the level just won: winning level 5 makes the level 6,
						// checkIndex 5, block 1; winning level 10 gives block 2. eventBlocksDict
						// needs a key for each block reached.
						int numEventBlock = checkIndex / 5;
		               	CustomPlayerPref.SetString("EventRewardType", EventRewardScreen.eventBlocksDict[numEventBlock].s_rewardType);
						CustomPlayerPref.SetString("EventRewardValue", EventRewardScreen.eventBlocksDict[numEventBlock].s_rewardValue);	
					}
				}
		}
	
		/// <summary>
		/// Leaves the result screen: optional interstitial, map screen, then on a win an optional
		/// daily fight-win gem popup, and the event reward popup in every branch.
		/// </summary>
		private void ContinueButtonDelegate(IUIObject obj)
		{
                // Show the interstitial ad as needed

                if ((EventManager.Instance.CurrentEventFightLevel -1) % 5 != 0 && !Globals.IsNonIncentiveAdsDisabled && !m_isWatchVideoClicked)
				{
						Globals.CurrentFightCount++;
				
						if(CustomHeyzap.InterstitialAdAvailable())
						{
							CustomHeyzap.ShowInterstitialAd();
						}
				}
			
				if(UISFXHelper.uiSfxDict.Count > 0)
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
				// The map is shown first so the popups below open over it.
				MenuControllerObject.ShowMenuScreen("MapScreen");
			
				if(Globals.FightResult == eFightResult.WIN)
				{
						// -1 means no daily fight-win bonus is due; otherwise the index selects
						// the bonus entry.
						int currentIndex = DailyRewardManager.Instance.GetDailyFightWinBonus();
					
						if(currentIndex != -1)
						{
								int reward =  DailyRewardManager.Instance.DailyBonusList[currentIndex].BonusGems;
								// Gems are credited before the popup; its collect button only
								// plays a sound, opens the reward screen and refreshes the
								// currency bar.
								UserData.Instance.BalanceCurrency.AddGems(reward);
								
								GenericPopup.ShowPopup(GetTextById("daily_activity_title"), string.Format(GetTextById("daily_activity_msg"), DailyRewardManager.Instance.DailyBonusList[currentIndex].Fights), "‰ " + DailyRewardManager.Instance.DailyBonusList[currentIndex].BonusGems, GetTextById("collect_text"), 
				                                       GenericPopup.PopupType.Ok, (string status2) =>
				                                       {
															if(UISFXHelper.uiSfxDict.Count > 0)
															AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
															// Show the Event Reward Screen after the Daily Rewards popup was shown.
															EventRewardScreen.isComingFromResultScreen = true; // Since reward screen uses non popup shows
															MenuControllerObject.ShowPopupScreen("EventRewardScreen");
															
															MenuControllerObject.UserDataScreenObject.UpdateScreen();
				                                       }, false);
						}
						else
						{
							// Show the Event Reward Screen after the Daily Rewards popup was skipped.
							EventRewardScreen.isComingFromResultScreen = true; // Since reward screen uses non popup shows
							MenuControllerObject.ShowPopupScreen("EventRewardScreen");
						}
				}
				else
				{
					// Show the Event Reward Screen after the fight was lost.
					EventRewardScreen.isComingFromResultScreen = true; // Since reward screen uses non popup shows
					MenuControllerObject.ShowPopupScreen("EventRewardScreen");
				}
		}

		/// <summary>
		/// Public entry for the same path as a continue tap, with the win-screen button as sender.
		/// </summary>
		public void ContinueButton()
		{
				ContinueButtonDelegate(m_continueButton);
		}

		private void FacebookButtonDelegate (IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
				// Added the custom metrics for analytics related to user activity on Clicking the Fb share button
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_fb_share", "request_send", 0);				
				// Online means local network or carrier data; with a valid session it posts and
				// rewards, otherwise this handler only starts a login and makes no post.
				if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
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
						GenericPopup.ShowPopup(GetTextById ("no_internet_heading"), GetTextById ("no_internet_msg"), string.Empty, GetTextById ("ok_text"), 
				                       GenericPopup.PopupType.Confirm, (string status2) =>
				                       {
														if(UISFXHelper.uiSfxDict.Count > 0)
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
				                       }, false);
				}
		}
	
		private void TwitterButtonDelegate (IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
				//Added Metrics for Custom Analytics related to user activity of the event fight result screen on clicking the tweet button
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_twitter_tweet", "request_send", 0);				
				if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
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
						GenericPopup.ShowPopup(GetTextById ("no_internet_heading"), GetTextById ("no_internet_msg"), string.Empty, GetTextById ("ok_text"), 
				                       GenericPopup.PopupType.Confirm, (string status2) =>
				                       {
														if(UISFXHelper.uiSfxDict.Count > 0)
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
				                       }, false);
				}
		}
	
		public void ShareResultOnFacebook()
		{
				// Added Metrics for Custom Analytics related to user activity of the event fight result screen on clicking the share button
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_fb_share", "request_succeed", 0);
			
				// Random.Range with ints excludes the upper bound, so index is 1 to 4 and each of
				// those text ids must exist.
				int index = UnityEngine.Random.Range(1, 5);
				string heading = GetTextById("fb_result_share_heading_id_"+index);
				string message = string.Format(GetTextById("fb_result_share_msg_id_"+index), GetTextById ("robot_name_"+ UserData.Instance.SelectedRobotName), GetTextById ("robot_name_"+ Globals.OpponentSquad[0].Name));
			
				FacebookScript.Instance.PostResult(heading, message, UserData.Instance.SelectedRobotName, Globals.OpponentSquad[0].Name);
			
				m_facebookButton.controlIsEnabled = false;
				// Alpha 0.2 marks the used button; ShowScreen restores the saved colour and
				// re-enables it.
				m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 0.2f));

				++ShareManager.Instance.FacebookResultShareCount;
			
				// The count is raised before the check, so DoPlayerGetReward sees this share
				// included.
				if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookResultShareCount))
				{
						// Expects a CoinCollectionVFX child under the button.
						ParticleSystem coinCollectionVFX = m_facebookButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
						coinCollectionVFX.Play();
					
						// Add gold to user
						UserData.Instance.BalanceCurrency.AddGold(m_shareReward);							// Sets the Gold Balance to user
						CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "fb_result_share", m_shareReward);	// custom metric here.
						CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_result_share", m_shareReward);
                        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Result Share");
                        MenuControllerObject.UserDataScreenObject.UpdateScreen();
				}
				else
				{
						GenericPopup.ShowPopup(GetTextById ("no_reward_heading"), GetTextById ("no_reward_msg"), string.Empty, GetTextById ("ok_text"), 
				                       GenericPopup.PopupType.Confirm, (string status2) =>
				                       {
														if(UISFXHelper.uiSfxDict.Count > 0)
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
				                       }, false);
				}
		}
	
		private void EveryplayShareVideoDelegate(IUIObject obj)
		{
		}
	
		private void RetryButtonDelegate (IUIObject obj)
		{
				// Returns to the map and opens the event fight popup over it; this screen's fields
				// are reset by the next ShowScreen.
				MenuControllerObject.ShowMenuScreen("MapScreen");
				MenuControllerObject.ShowPopupScreen("EventFightPopup");
		}
		
		private void WatchVideoDelegate(IUIObject obj)
		{
				// Set before the network and ad checks, so it holds even when nothing plays.
				// Offline shows a popup; online with no ad available does nothing further.
				m_isWatchVideoClicked = true;
				
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "result_screen", "gem_watch_video", 0);
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "shown", Utility.NetworkStatus, 0);
		
				if(Utility.NetworkAvailability)
				{
						if(CustomHeyzap.RewardedVideoAdAvailable())
						{
								CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
						}
				}
				else
				{	
						GenericPopup.ShowPopup(GetTextById ("no_internet_heading"), GetTextById ("no_internet_msg"), string.Empty, GetTextById ("ok_text"), 
				                       GenericPopup.PopupType.Confirm, (string status2) =>
				                       {
														if(UISFXHelper.uiSfxDict.Count > 0)
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
				                       }, false);
				}
		}
		
		private void UpdateAfterWatchVideo()
		{
				// Runs from UpdateScreen; after a watch-video press it hides the button and shows
				// the WatchVideoGemReward amount with the glyph that the daily bonus popup puts
				// beside gem amounts.
				if(m_isWatchVideoClicked)
				{
						m_watchVideoBtn.gameObject.SetActive(false);
						
						m_earnGem.transform.Find ("reward").GetComponent<SpriteText>().Text = string.Format("{0} {1}", Globals.WatchVideoGemReward, "‰ ");
				}
		}

		private void DeleteMyRobot()
		{
				// remove previous one
				if(m_robotParent.childCount > 0)
				{
						// Destroy is deferred to the end of the frame, so the old child still
						// counts under the parent while a load adds the new one; only child 0 is
						// removed.
						Destroy(m_robotParent.GetChild(0).gameObject);
				}
		}
		
		private void DeleteOpponentRobot()
		{
				// remove previous one
				if(m_oppRobotParent.childCount > 0)
				{
						Destroy(m_oppRobotParent.GetChild(0).gameObject);
				}
		}

		private void LoadMyRobot()
		{
				// Spawns the player's model from the main bundle, puts every node on the
				// MyRobotInfo layer, turns it 135°, scales it by the selected robot's multiplier
				// and plays its stylepose clip.
				DeleteMyRobot();
			
				// Path is robots/<name>/<name>, with "_lo" appended on low-detail devices.
				string modelName = "robots/" + Globals.PlayerSquad[0].Name + "/" + Globals.PlayerSquad[0].Name;
				
				if(Globals.IsLDDevice)
				{
						modelName += "_lo";
				}
				
				// A missing asset leaves null for Instantiate, which then throws.
				Transform player = (Transform) Instantiate(CustomResources.Load(modelName, typeof(Transform), TorriMexAB.mainBundle));
				ChangeLayersRecursively(player, "MyRobotInfo");
				player.name = Globals.PlayerSquad[0].Name;
				player.parent = m_robotParent;
				player.localPosition = Vector3.zero;
				player.localRotation = Quaternion.Euler(0, 135, 0);
                player.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;

                Transform cameraNode = Utility.FindTransform(player, "camera_node");
                // The camera goes to the model's camera_node, moved 0.1 along x and 2.5 back along
                // z; the opponent camera moves 2.5 forward instead.
                m_myRobotCamera.position = cameraNode.position;
                m_myRobotCamera.position += new Vector3(0.1f, 0f, -2.5f);
                
				string defaultAnimation = "stylepose";
				
				Animation anim = player.GetComponent<Animation>();
				
				// Adds an Animation component when the prefab has none, so the clip below can be
				// attached.
				if(anim == null)
				{
						player.gameObject.AddComponent<Animation>();
				}
				
				// The clip path uses StateManagerDataName, not the model name:
				// robots/<data>/animation/<data>@stylepose.
				string animationString = "robots/" + Globals.PlayerSquad[0].StateManagerDataName + "/animation/" + Globals.PlayerSquad[0].StateManagerDataName + "@" + defaultAnimation;
				player.GetComponent<Animation>().AddClip(CustomResources.Load(animationString, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, defaultAnimation);
				player.GetComponent<Animation>().Play(defaultAnimation);
				
				MeshRenderer[] renderers = player.GetComponentsInChildren<MeshRenderer>();
				
				// Light probes are turned on for every mesh of the model.
				for(int i = 0; i < renderers.Length; ++i)
				{
						renderers[i].useLightProbes = true;
				}
				// Hides the node named boss on the player's model; the opponent model keeps it.
				Utility.DisableObjectWithName(player, "boss");
		}
		
		private void LoadOpponentRobot()
		{
				// Same steps as LoadMyRobot for OpponentSquad[0], on the OpponentInfo layer,
				// turned 40° and scaled by that opponent's multiplier.
				DeleteOpponentRobot();

				string opponentName = Globals.OpponentSquad[0].Name;
				string modelName = "robots/" + opponentName + "/" + opponentName;
				
				if(Globals.IsLDDevice)
				{
						modelName += "_lo";
				}
				
				Transform opponent = (Transform) Instantiate(CustomResources.Load(modelName, typeof(Transform), TorriMexAB.mainBundle));
				ChangeLayersRecursively(opponent, "OpponentInfo");
				opponent.name = opponentName;
				opponent.parent = m_oppRobotParent;
				opponent.localPosition = Vector3.zero;
				opponent.localRotation = Quaternion.Euler(0, 40, 0);
				opponent.localScale = Globals.OpponentSquad[0].ScaleMultipler * Vector3.one;
                
                Transform cameraNode = Utility.FindTransform(opponent, "camera_node");
                m_opponentRobotCamera.position = cameraNode.position;
                m_opponentRobotCamera.position += new Vector3(0.1f, 0f, 2.5f);

				// set the animation that the model will start with
				string defaultAnimation = "stylepose";
				
				Animation anim = opponent.GetComponent<Animation>();
				
				if(anim == null)
				{
						opponent.gameObject.AddComponent<Animation>();
				}
				
				string animationString = "robots/" + Globals.OpponentSquad[0].StateManagerDataName + "/animation/" + Globals.OpponentSquad[0].StateManagerDataName + "@" + defaultAnimation;
				
				opponent.GetComponent<Animation>().AddClip(CustomResources.Load(animationString, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, defaultAnimation);
				opponent.GetComponent<Animation>().Play(defaultAnimation);
				
				MeshRenderer[] renderers = opponent.GetComponentsInChildren<MeshRenderer>();
				
				for(int i = 0; i < renderers.Length; ++i)
				{
						renderers[i].useLightProbes = true;
				}
		}
		
		private void ChangeLayersRecursively(Transform trans, string layerName)
		{						
				// Depth-first: sets this node's layer, then each child's, so the whole model ends
				// up on the named layer.
				trans.gameObject.layer = LayerMask.NameToLayer(layerName);
					
				foreach(Transform child in trans)
				{
						ChangeLayersRecursively(child, layerName);
				}
		}
                
        // Added Property to wait after the animations
		public float WaitTime
		{
				// Lets other code read or reset the reveal wait; setting a nonzero value restores
				// the timed steps that a touch had zeroed.
				get { return m_waitTime; }
				set { m_waitTime = value; }
        }         
    
	/******************** EVERYPLAY ********************************/
	// This function is called after the user hit the Share button
	public void SharedVideoUsingEveryplay()
	{
			// Called after a video share: dims and locks the share button, raises its share count
			// and credits m_shareReward when ShareManager allows it, otherwise shows the no-reward
			// popup.
			m_everyplay_share_button.controlIsEnabled = false;
			m_everyplay_share_button.SetColor(new Color(m_everyplay_share_button.color.r, m_everyplay_share_button.color.g, m_everyplay_share_button.color.b, 0.2f));
			
			++ShareManager.Instance.EveryplayResultShareCount;
			
			if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.EveryplayResultShareCount))
			{
					ParticleSystem coinCollectionVFX = m_everyplay_share_button.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
					coinCollectionVFX.Play();
					
					// Add gold to user
					UserData.Instance.BalanceCurrency.AddGold(m_shareReward);							// Sets the Gold Balance to user
					CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "everyplay_share", m_shareReward);	// custom metric here.
				    CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share", m_shareReward);
                    GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");
                    MenuControllerObject.UserDataScreenObject.UpdateScreen();
			}
			else
			{
					GenericPopup.ShowPopup(GetTextById ("no_reward_heading"), GetTextById ("no_reward_msg"), string.Empty, GetTextById ("ok_text"), 
				                       GenericPopup.PopupType.Confirm, (string status2) =>
				                       {
														if(UISFXHelper.uiSfxDict.Count > 0)
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
				                       }, false);
			}
		}
	/***************************** END ***********************************/
	
	/******************** TWITTER ********************************/
	
        public void TweetResultOnTwitter()
        {
				// Added Metrics for Custom Analytics related to user activity of the result screen on clicking the tweet button
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_twitter_tweet", "request_succeed", 0);
			
				// Picks one of four tweet texts (1 to 4) naming both robots, posts it, then locks
				// the button and rewards on the same terms as the other shares.
				int tweetMessageId = UnityEngine.Random.Range(1, 5);
				string message = string.Format(GetTextById("twitter_result_share_id_"+tweetMessageId), GetTextById ("robot_name_"+ UserData.Instance.SelectedRobotName), GetTextById ("robot_name_"+ Globals.OpponentSquad[0].Name));
				
				TwitterScript.Instance.TweetResult(message);
				
                m_twitterButton.controlIsEnabled = false;
                m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 0.2f));
                
				// Each share kind keeps its own count in ShareManager, so rewards for one do not
				// depend on the others.
				++ShareManager.Instance.TwitterResultShareCount;
			
				if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterResultShareCount))
				{
						ParticleSystem coinCollectionVFX = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
						coinCollectionVFX.Play();
					
						// Add gold to user
						UserData.Instance.BalanceCurrency.AddGold(m_shareReward);							// Sets the Gold Balance to user
						CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "tweet_result", m_shareReward);	// Custom metric here..
						CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share", m_shareReward);
					    GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");
					    MenuControllerObject.UserDataScreenObject.UpdateScreen();
				}
				else
				{
						GenericPopup.ShowPopup(GetTextById ("no_reward_heading"), GetTextById ("no_reward_msg"), string.Empty, GetTextById ("ok_text"), 
				                       GenericPopup.PopupType.Confirm, (string status2) =>
				                       {
														if(UISFXHelper.uiSfxDict.Count > 0)
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
				                       }, false);
				}
	        }
	/***************************** END ***********************************/
}
