/*
 * Drives the result screen shown after an exhibition fight, inside the menu system that calls the
 * IMenuScreen methods ShowScreen, UpdateScreen and HideScreen. Awake caches child objects, 3D
 * robot anchors and button delegates. ShowScreen then resets per-showing state, sets the win or
 * loss visuals and starts a coroutine. That coroutine reveals the result in timed steps, credits
 * the gold plus a card bonus, saves to the cloud and only then shows the continue button. Touching
 * the screen zeroes the shared m_waitTime so the remaining waits pass at once. The share buttons
 * each pay m_shareReward at most once per showing, and HideScreen destroys the robot models that
 * ShowScreen instantiated.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class ExhibitionFightResultScreen : MenuBaseScreen, IMenuScreen 
{
    //Properties
    public float WaitTime { get { return m_waitTime; } set { m_waitTime = value; } }
    
    //Game object
    private ParticleSystem coinSplashVFX;
    private GameObject rewardPanel;
    private GameObject socialPanel;

    //Button
    private UIButton m_continueButton;
    private UIButton m_facebookButton;
    private UIButton m_twitterButton;
    /// <summary>
    /// Original button tints, captured once in GetAllHandler; sharing dims a button to alpha 0.2,
    /// and ShowScreen restores these colors.
    /// </summary>
    private Color m_facebookButtonColor;
    private Color m_twitterButtonColor;
    private UIButton m_everyplay_share_button;

    //Text
    private SpriteText m_shareRewardText;

    //Value
    private float m_waitTime = 1f;
    private RobotDataFightResult m_playerData;
    private RobotDataFightResult m_opponentData;
    private GameObject m_playerCross;
    private GameObject m_opponentCross;
    private GameObject m_victoryImage;
    private GameObject m_defeatImage;
    /// <summary>
    /// Set false by ShowScreen and true at the end of either reveal coroutine, after the gold is
    /// credited and the continue button is shown.
    /// </summary>
    private bool m_bIsTransitionComplete;

    /// <summary>
    /// Base gold for this fight, zeroed by ShowScreen and then set from ExhibitionFightManager by
    /// SetQuickFightResult; a value of 0 skips the whole gold step in the coroutines.
    /// </summary>
    private int m_iFightWinGoldReward;
    private NumberCounting m_fightWinGoldReward;

	/// <summary>
	/// Fetched in Start from this same GameObject and read only by SaveGameData, so the cheat save
	/// path needs Start to have run before ShowScreen.
	/// </summary>
	private GameplayData gamePlayData;

    //Earn Gem UI
    private GameObject m_earnGem;
    private UIButton m_watchVideoBtn;
    private eVideoAdType m_rewardedVideoAdType;

    //Watch Bool
    private bool m_isWatchVideoClicked;
    
    /// <summary>
    /// Anchors and cameras found under the scene objects 3DRobotInfo and 3DRobotCam. The robot
    /// models are parented under the anchors, and the cameras are placed relative to each model's
    /// camera_node.
    /// </summary>
    private Transform m_robotParent;
    private Transform m_oppRobotParent;
    private Transform m_myRobotCamera;
    private Transform m_opponentRobotCamera;

    /// <summary>
    /// Gold paid by any successful share on this screen, recomputed by SetShareFightAmount on every
    /// ShowScreen.
    /// </summary>
    private int m_shareReward;

    protected override void Awake()
    {
        base.Awake();
        // All cached references are filled here, so ShowScreen and the delegates depend on Awake
        // having run first.
        GetAllHandler();
    }

    protected override void Start()
    {
        base.Start();
        gamePlayData = transform.GetComponent<GameplayData>();
    }

    protected override void Update()
    {
        base.Update();

        // Any touch skips the remaining reveal delays; see m_waitTime for why this lasts past the
        // current coroutine.
        if (Input.touchCount > 0)
        {
            m_waitTime = 0;
        }
    }

    /// <summary>
    /// Resolves every child by a fixed hierarchy path. Transform.Find returns null for a missing
    /// path, so a renamed child makes the following .gameObject or GetComponent call throw here.
    /// </summary>
    public void GetAllHandler()
    {
        //Game Object
        rewardPanel = transform.Find("fightresult/panel_2").gameObject;
        socialPanel = transform.Find("fightresult/panel_3/social").gameObject;

        m_victoryImage = transform.Find("fightresult/panel_1/victory_image").gameObject;
        m_defeatImage = transform.Find("fightresult/panel_1/defeat_image").gameObject;

        //Button
        m_continueButton = transform.Find("fightresult/continue_button").GetComponent<UIButton>();
        m_facebookButton = transform.Find("fightresult/panel_3/social/facebook_button").GetComponent<UIButton>();
        m_twitterButton = transform.Find("fightresult/panel_3/social/twitter_button").GetComponent<UIButton>();
        m_everyplay_share_button = transform.Find("fightresult/panel_3/social/everyplay_share_button").GetComponent<UIButton>();

        //Text
        m_shareRewardText = transform.Find("fightresult/panel_3/social/share_amount_text").GetComponent<SpriteText>();

        Transform playerData = transform.Find("fightresult/panel_1/player_card");
        m_playerData = new RobotDataFightResult(playerData);

        Transform opponentData = transform.Find("fightresult/panel_1/opponent_card");
        m_opponentData = new RobotDataFightResult(opponentData);

        m_playerCross = transform.Find("fightresult/panel_1/player_card/cross").gameObject;
        m_opponentCross = transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;

        m_fightWinGoldReward = transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
        // The counter is given the same prefix string that the coroutines put in front of the
        // final gold text.
        m_fightWinGoldReward.Prefix = "∞ ";

        coinSplashVFX = transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();

        //Earn Gem UI
        m_watchVideoBtn = transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
        m_earnGem = transform.Find("fightresult/panel_3/earn_gem").gameObject;

        // GameObject.Find only returns active objects, so 3DRobotInfo and 3DRobotCam must be
        // active in the scene when Awake runs.
        Transform robotInfoTempTransform = GameObject.Find("3DRobotInfo").transform;
        m_robotParent = robotInfoTempTransform.Find("robot").transform;
        m_oppRobotParent = robotInfoTempTransform.Find("opponent_robot").transform;

        Transform robotCamTempTransform = GameObject.Find("3DRobotCam").transform;
        m_myRobotCamera = robotCamTempTransform.Find("MyRobotCamera").transform;
        m_opponentRobotCamera = robotCamTempTransform.Find("OpponentCamera").transform;

        //Button Delegate
        m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
        m_facebookButton.SetValueChangedDelegate(FacebookButtonDelegate);
        m_twitterButton.SetValueChangedDelegate(TwitterButtonDelegate);
        // The colors are read before any share has dimmed the buttons, so they hold the full-alpha
        // tints that ShowScreen puts back.
        m_facebookButtonColor = m_facebookButton.color;
        m_twitterButtonColor = m_twitterButton.color;

        // Moves both social buttons 1 unit along world x relative to where they are now, so each
        // extra call of this public method shifts them again.
        m_facebookButton.transform.position = new Vector3(m_facebookButton.transform.position.x + 1f, m_facebookButton.transform.position.y,
            m_facebookButton.transform.position.z);
        m_twitterButton.transform.position = new Vector3(m_twitterButton.transform.position.x + 1f, m_twitterButton.transform.position.y, 
            m_twitterButton.transform.position.z);
        
        // The third share button is hidden and gets no delegate here. SharedVideoUsingEveryplay is
        // the only code shown that changes it.
        m_everyplay_share_button.gameObject.SetActive(false);
        m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);
    }
  
    /// <summary>
    /// The order matters here. The gold counter and transition flag are reset before ShowFightInfo
    /// picks the reward and starts the reveal coroutine. The models are then reloaded and the share
    /// buttons re-enabled for this showing.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        // With cheats on, a snapshot of the player state is written through GameplayData before
        // anything else changes.
        if (Globals.CheatEnabled)
        {
            SaveGameData();
        }

        gameObject.SetActive(true);
        Globals.FightCountInSession++;

        m_iFightWinGoldReward = 0;
        m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;

        m_bIsTransitionComplete = false;
        ShowFightInfo();

        LoadMyRobot();
        LoadOpponentRobot();

        m_isWatchVideoClicked = false;
        m_facebookButton.controlIsEnabled = true;
        m_facebookButton.SetColor(m_facebookButtonColor);
        m_twitterButton.controlIsEnabled = true;
        m_twitterButton.SetColor(m_twitterButtonColor);
        // The earn-gem panel is shown only when a rewarded video is ready. Without one, the social
        // panel moves to the local origin to take its place. On a loss, SetQuickFightResult has
        // already hidden the social panel and moved the earn-gem panel there instead.
        if (!CustomHeyzap.RewardedVideoAdAvailable())
        {
            m_earnGem.SetActive(false);
            socialPanel.transform.localPosition = Vector3.zero;
        }
        else
        {
            m_earnGem.SetActive(true);
            m_watchVideoBtn.gameObject.SetActive(true);
            m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Empty;
        }
    }

    
    /// <summary>
    /// Always returns true. The cached UI stays alive, but the instantiated robot models are
    /// destroyed so the next ShowScreen can load fresh ones.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        gameObject.SetActive(false);
        DeleteMyRobot();
        DeleteOpponentRobot();

        return true;
    }

    
    /// <summary>
    /// Called from outside when the screen needs refreshing; it only applies the watched-video
    /// state.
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
    /// Share amount, portraits and result visuals are set first, so m_iFightWinGoldReward is known
    /// before the coroutine starts. Crosses and the continue button are hidden so the coroutine can
    /// reveal them. If FightResult is neither WIN nor LOOSE, no coroutine starts and the continue
    /// button stays hidden.
    /// </summary>
    void ShowFightInfo()
    {
        SetShareFightAmount();
        SetPlayerAndOpponentImage();
        SetQuickFightResult();

        m_playerCross.SetActive(false);
        m_opponentCross.SetActive(false);
        m_continueButton.gameObject.SetActive(false);

        if (Globals.FightResult == eFightResult.WIN)
        {
            StartCoroutine("ShowWinItems");

            #region Analytics
            // The "000" format zero-pads the progression level, so level 7 becomes
            // league_node_007. The event value is 1 for a win and -1 for a loss.
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "fight_type_exhibition_fight_v2",
                String.Concat("league_node_", PlayerProgression.Instance.CurrentProgressionLevel.ToString("000")),
                "win",
                1
            );
            #endregion
        }
        else if (Globals.FightResult == eFightResult.LOOSE)
        {
            StartCoroutine("ShowLooseItems");
            
            #region Analytics
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                                           "fight_type_exhibition_fight_v2",
                                           "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"),
                                           "loss",
                                           -1
                );
            #endregion
        }
    }

    /// <summary>
    /// With the default wait of 1 second, the timeline is: 1.5 s, then the player's cross; 1 s
    /// later, if there is a reward, another 0.5 s before the counter target is set and base gold is
    /// credited; 1 s after that the bonus is credited and shown. That makes 4 s in total, or no
    /// waiting once the screen has been touched.
    /// </summary>
    IEnumerator ShowLooseItems()
    {
        // Each step delay is applied only while the wait is non-zero, so a touch made mid-sequence
        // keeps every remaining step instant.
        if (m_waitTime != 0)
        {
            m_waitTime = 1.5f;
        }
        yield return new WaitForSeconds(m_waitTime);

        m_playerCross.SetActive(true);

        if (m_waitTime != 0)
        {
            m_waitTime = 1f;
        }
        yield return new WaitForSeconds(m_waitTime);

        if (m_iFightWinGoldReward > 0)
        {
            if (m_waitTime != 0)
            {
                m_waitTime = 0.5f;
            }
            yield return new WaitForSeconds(m_waitTime);
            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;

            // The base gold is credited at the moment the counter starts, and the analytics events
            // report only this base amount, not the card bonus added later.
            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
            #region Analytics
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2", 
                "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), 
                "exhibition_fight_reward", 
                m_iFightWinGoldReward
            );

            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2",
                "gold",
                "exhibition_fight_reward",
                m_iFightWinGoldReward
            );
            #endregion Analytics

            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "exhibition_fight_reward");
          
            MenuControllerObject.UserDataScreenObject.UpdateScreen();

            if (m_waitTime != 0)
            {
                m_waitTime = 1f;
            }
            yield return new WaitForSeconds(m_waitTime);
            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
            // The bonus is the base gold times the factor from GetAllCardsBonus for the COINS
            // category, floored to an integer; for example 250 gold with a factor of 0.1 gives 25
            // bonus gold, credited as a separate AddGold call.
            int bonusReward = (int)Mathf.Floor(m_iFightWinGoldReward * (SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS)));

      		UserData.Instance.BalanceCurrency.AddGold(bonusReward);
            // The custom format "###,###,###" prints nothing for 0, so a zero bonus uses the " +0"
            // format instead. For example, 1234 gold with no bonus reads "1,234 +0" after the
            // prefix and the bonus color string, where " +###,###,###" would have left a bare "
            // +".
            if(bonusReward == 0)
            {
                m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
            }
            else
            {
                m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
            }
        }
        // The cloud save runs after both gold credits, and the continue button appears only after
        // it, even when the reward was zero.
        FileSystem.Instance.ManualSaveToCloud();
        m_continueButton.gameObject.SetActive(true);
        m_bIsTransitionComplete = true;

		// Only the loss path ends with this CustomTapjoy call; ShowWinItems has no counterpart.
		CustomTapjoy.Instance.ShowStageFailed();        
    }

    /// <summary>
    /// Follows the same timeline as ShowLooseItems, but marks the opponent's cross. It also starts
    /// the coin splash in parallel as soon as the counter target is set.
    /// </summary>
    IEnumerator ShowWinItems()
    {
        if (m_waitTime != 0)
        {
            m_waitTime = 1.5f;
        }

        yield return new WaitForSeconds(m_waitTime);

        m_opponentCross.SetActive(true);

        if (m_waitTime != 0)
        {
            m_waitTime = 1f;
        }

        yield return new WaitForSeconds(m_waitTime);
                       
        if (m_iFightWinGoldReward > 0)
        {    
            if (m_waitTime != 0)
            {
                m_waitTime = 0.5f;
            }
            yield return new WaitForSeconds(m_waitTime);
            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;

            // Runs alongside this coroutine, so with default timing the splash plays 1 s after the
            // counter starts, at about the same moment the bonus is shown.
            StartCoroutine("ShowCoinSplashVFX");

            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
            #region Analytics
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2", 
                "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), 
                "exhibition_fight_reward", 
                m_iFightWinGoldReward
             );

            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2",
                "gold",
                "exhibition_fight_reward",
                m_iFightWinGoldReward
            );
            #endregion  Analytics

            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "exhibition_fight_reward");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();

            if (m_waitTime != 0)
            {
                m_waitTime = 1f;
            }

            yield return new WaitForSeconds(m_waitTime);
            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;

            int bonusReward = (int)Mathf.Floor(m_iFightWinGoldReward * (SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS)));
   
    		UserData.Instance.BalanceCurrency.AddGold(bonusReward);
            if(bonusReward == 0)
            {
                m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +0");
            }
            else
            {
                m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###");
            }
        }

        FileSystem.Instance.ManualSaveToCloud();
        m_continueButton.gameObject.SetActive(true);
        m_bIsTransitionComplete = true;
    }

    /// <summary>
    /// Waits the current shared delay and then plays the particle system under the reward label;
    /// with the wait at 0 it plays on the next frame.
    /// </summary>
    IEnumerator ShowCoinSplashVFX()
    {
        if (m_waitTime != 0)
        {
            m_waitTime = 1f;
        }
        yield return new WaitForSeconds(m_waitTime);
        coinSplashVFX.Play();
    }

    /// <summary>
    /// Builds a flat record of level, currencies, progression, the first squad robot's name and
    /// stats, the buff counts and owned cards, and passes it to GameplayData.SaveData.
    /// </summary>
    void SaveGameData()
    {
        string powerCardString = "None.";

	    string attrBuffString = BuffManager.Instance.NumberHealthBuff + " / " + BuffManager.Instance.NumberLightAttackBuff + " / " + BuffManager.Instance.NumberHeavyAttackBuff;
		
		for(int i = 0; i < SupportCardManager.Instance.OwnedCards.Count; i++)
		{
        	powerCardString = powerCardString + SupportCardManager.Instance.OwnedCards[i] + " / ";
		}
		// Drops the last character of the accumulated string, so with no owned cards "None."
		// becomes "None".
		powerCardString = powerCardString.Remove(powerCardString.Length - 1);

		SaveDataFormat saveData = new SaveDataFormat
		(
			XPManager.Instance.CurrentLevel,
			PlayerCurrency.Instance.Gold,
			PlayerCurrency.Instance.Gems,
			PlayerProgression.Instance.CurrentProgressionLevel,
			Globals.PlayerSquad[0].Name,
			Globals.PlayerSquad[0].Stats.Health.CurrentValue,
			Globals.PlayerSquad[0].Stats.LightDamage.CurrentValue,
			Globals.PlayerSquad[0].Stats.HeavyDamage.CurrentValue,
			attrBuffString,
            "Exhibition Fight", 0, Globals.FightResult.ToString(), 0, powerCardString
		);
		
		gamePlayData.SaveData(saveData);
    }

    /// <summary>
    /// The base share reward from FreeGemsManager is multiplied by a tier that rises every 15
    /// progression levels, capped at 4. The text is then filled into the localized
    /// share_amount_text template.
    /// </summary>
    private void SetShareFightAmount()
    {
        m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.EXHIBITION_FIGHT_RESULT_SHARE);
        // Integer division sets the tier. Level 20 gives 20/15 + 1 = 2, doubling the reward; level
        // 50 gives 3 + 1 = 4; level 70 gives 5, which the clamp cuts to 4.
        m_shareReward = m_shareReward * Mathf.Clamp((PlayerProgression.Instance.CurrentProgressionLevel / 15) + 1, 1, 4);
        m_shareRewardText.Text = string.Format(GetTextById("share_amount_text"), "∞ " + m_shareReward);
    }

    private void SetPlayerAndOpponentImage()
    {
        m_playerData.SetPlayerImage(Globals.PlayerSquad[0].Name);
        m_opponentData.SetPlayerImage(Globals.OpponentSquad[0].Name);
    }

    /// <summary>
    /// Picks the victory or defeat visuals and the base gold amount. Only the win case shows the
    /// social share panel.
    /// </summary>
    private void SetQuickFightResult()
    {
        switch (Globals.FightResult)
        {
            case eFightResult.LOOSE:
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                m_victoryImage.SetActive(false);
                m_defeatImage.SetActive(true);
                m_defeatImage.GetComponent<Animation>().Play();
                socialPanel.SetActive(false);
                // With the social panel hidden on a loss, the earn-gem panel takes the local
                // origin that the social panel uses otherwise.
                m_earnGem.transform.localPosition = Vector3.zero;

                m_iFightWinGoldReward = ExhibitionFightManager.LoseReward;
                break;

            case eFightResult.WIN:
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                m_victoryImage.SetActive(true);
                m_defeatImage.SetActive(false);
                m_victoryImage.GetComponent<Animation>().Play();
                socialPanel.SetActive(true);

                m_iFightWinGoldReward = ExhibitionFightManager.WinReward;
                break;
        }
    }

    /// <summary>
    /// Leaves the screen for the map, possibly after an interstitial. On a win it then asks
    /// DailyRewardManager for a reached daily win bonus and, if one exists, credits its gems and
    /// shows a popup.
    /// </summary>
    private void ContinueButtonDelegate(IUIObject obj)
    {
        // The interstitial path, including the CurrentFightCount increment, runs only after the
        // FTUE is complete, when non-incentive ads are allowed and when no rewarded video was
        // requested on this showing.
        if (FTUE.Instance.IsFTUEComplete == true && Globals.IsNonIncentiveAdsDisabled == false && !m_isWatchVideoClicked)
        {
            Globals.CurrentFightCount++;
            if (CustomHeyzap.InterstitialAdAvailable())
            {
                CustomHeyzap.ShowInterstitialAd();
            }
        }

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShowMenuScreen("MapScreen");

        // GetDailyFightWinBonus returns -1 when no bonus applies. Any other value indexes
        // DailyBonusList for the gem amount and the fight count shown in the message.
        if (Globals.FightResult == eFightResult.WIN)
        {
            int index = DailyRewardManager.Instance.GetDailyFightWinBonus();

            if (index != -1)
            {
                int gemReward = DailyRewardManager.Instance.DailyBonusList[index].BonusGems;
                UserData.Instance.BalanceCurrency.AddGems(gemReward);

                GenericPopup.ShowPopup(GetTextById("daily_activity_title"), string.Format(GetTextById("daily_activity_msg"), DailyRewardManager.Instance.DailyBonusList[index].Fights), 
                    "‰ " + DailyRewardManager.Instance.DailyBonusList[index].BonusGems, 
                    GetTextById("collect_text"), 
                    GenericPopup.PopupType.Ok, 
                    (status2) =>
                    {
                        if (UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }
                        MenuControllerObject.UserDataScreenObject.UpdateScreen();
                    }, false);
            }
        }
    }

    /// <summary>
    /// Public entry that runs the same logic as a tap, passing the continue button as the sender.
    /// </summary>
    public void ContinueButton()
    {
        ContinueButtonDelegate(m_continueButton);
    }

    /// <summary>
    /// On a win, the non-league win counter is increased. Once it reaches 3, a roll may show a boss
    /// taunt line, otherwise the rate/upgrade suggestion is shown directly. A player still in the
    /// FTUE also gets a support message and a flag for the map screen.
    /// </summary>
    void NPCNotifaction()
    {
        var opponentData    = new RobotInfo(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].OpponentRobotName);
        // Enum.Parse throws ArgumentException when the robot's Faction string does not match an
        // eFactionType name.
        eFactionType factionType = (eFactionType)Enum.Parse(typeof(eFactionType), opponentData.Faction);

        if (Globals.FightResult == eFightResult.WIN)
        {
            Globals.NonLeagueFightWinCount++;

            if (Globals.NonLeagueFightWinCount >= 3)
            {
                // Random.Range with integers excludes the maximum, so values run 1 to 99 and the
                // 59 values below 60 show the taunt. The counter resets only in this branch, so a
                // failed roll keeps it at 3 or above for the next win.
                if (UnityEngine.Random.Range(1, 100) < 60)
                {
                    // Range(1, 3) yields 1 or 2. For generation "G1" and faction "Red", the key is
                    // "g1_red_returntoleague_taunt1" or "...taunt2"; the suggestion is shown from
                    // the NPC callback after the taunt.
                    string lineId = (opponentData.Generation).ToLower() + "_" + 
                        (opponentData.Faction).ToLower() + "_returntoleague_taunt" + 
                        UnityEngine.Random.Range(1, 3).ToString();
                    if (lineId != string.Empty)
                    {
                        string bossName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].BossName;
                        NPCManager.ShowNPCSupportCharacter(
                            GetTextById("npc_" + bossName + "_name"), 
                            GetTextById(lineId), 
                            bossName, 
                            () =>
                        {
                            MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
                        });
                    }
                    Globals.NonLeagueFightWinCount = 0;
                }
                else
                {
                   MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
                }
            }
            else
            {
                MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
            }
        }

        // Independent of the result: while the FTUE is incomplete, the map screen is flagged and
        // the support character is shown with an empty callback.
        if (FTUE.Instance.IsFTUEComplete == false)
        {
            MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            NPCManager.ShowPlayerSupportCharacter(
                    GetTextById("npc_support_name"),
                    GetTextById("exhibition_return_again_msg"),
                    InfoBubble.eCallOfAction.None,
                    () =>
                {
                });
        }
    }

    /// <summary>
    /// Logs the click, then either shares, starts a Facebook login or shows the no-internet popup.
    /// </summary>
    private void FacebookButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(
            "user_activity_clicks_v2",
            "result_screen",
            "result_fb_share",
            "request_send",
            0
        );

        // Only LAN or carrier reachability counts as online; NotReachable goes to the popup.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            if (FacebookScript.Instance.IsSessionValid())
            {
                ShareResultOnFacebook();
            }
            else
            {
                // Without a valid session this call only starts the login; nothing is posted and
                // no reward is paid on this tap.
                FacebookScript.Instance.FacebookLogin();
            }
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status2) =>
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            }, false);
        }
    }

    private void TwitterButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(
            "user_activity_clicks_v2",
            "result_screen",
            "result_twitter_tweet",
            "request_send",
            0
        );

        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            if (TwitterScript.Instance.IsSessionValid())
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
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status2) =>
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            }, false);
        }
    }

    /// <summary>
    /// Posts a randomly chosen localized title and message naming both robots. The button is then
    /// disabled for the rest of this showing and ShareManager decides whether this share earns
    /// m_shareReward gold.
    /// </summary>
    public void ShareResultOnFacebook()
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(
            "user_activity_clicks_v2",
            "result_screen",
            "result_fb_share",
            "request_succeed",
            0
        );
       
        // Range(1, 5) yields 1 to 4, picking one of four localized heading and message pairs with
        // the same index.
        int index = UnityEngine.Random.Range(1, 5);
        string titleStr = GetTextById("fb_result_share_heading_id_" + index);
        string message = string.Format( GetTextById("fb_result_share_msg_id_" + index), GetTextById("robot_name_" + Globals.PlayerSquad[0].Name),  GetTextById("robot_name_" + Globals.OpponentSquad[0].Name) );
                
        FacebookScript.Instance.PostResult( titleStr, message, Globals.PlayerSquad[0].Name, Globals.OpponentSquad[0].Name);
        
        // The button is disabled and dimmed before the reward check, so even an unrewarded share
        // uses up the button until ShowScreen re-enables it.
        m_facebookButton.controlIsEnabled = false;
        m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 0.2f));

        ShareManager.Instance.FacebookResultShareCount++;

        // The running share count is passed to DoPlayerGetReward, which decides whether this share
        // pays. The result is either the coin effect and gold credit or a no-reward popup.
        if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookResultShareCount))
        {
            ParticleSystem shareVFx = m_facebookButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
            shareVFx.Play();
            UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
          
            #region Analytics
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2", 
                "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), 
                "fb_result_share", 
                m_shareReward
             );

            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2",
                "gold",
                "fb_result_share",
                m_shareReward
            );
            #endregion Analytics

            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Result Share");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
        }
        else
        {
            GenericPopup.ShowPopup( GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status2) =>
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            }, false);
        }
    }

    private void EveryplayShareVideoDelegate(IUIObject obj) { }

    /// <summary>
    /// Switches to the map screen first and then opens QuickFightPopup on top of it.
    /// </summary>
    private void RetryButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.ShowMenuScreen("MapScreen");
        MenuControllerObject.ShowPopupScreen("QuickFightPopup");
    }

    //Earn Gem Methods
    void WatchVideoDelegate(IUIObject obj)
    {
        m_isWatchVideoClicked = true; // Use it for prevent Interstitial when Video is shown
        #region Analytics
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
            "user_activity_clicks_v2",
            "result_screen",
            "gem_watch_video",
            0
        );
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(
            "incentive_ad_v2",
            "global",
            "shown",
            Utility.NetworkStatus,
            0
        );
        #endregion Analytics

        // The click analytics fire before connectivity is checked. With no ready rewarded video
        // and network present, nothing is shown, but m_isWatchVideoClicked is already true either
        // way.
        if (Utility.NetworkAvailability == true )
        {
            if (CustomHeyzap.RewardedVideoAdAvailable())
            {
                CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
            }
        }
        else //When there is no internet it comes here
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status2) =>
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            }, false);
        }
    }

    /// <summary>
    /// After a video request, hides the watch button and writes the WatchVideoGemReward amount
    /// followed by the gem prefix into the reward label.
    /// </summary>
    void UpdateAfterWatchVideo()
    {
        if (m_isWatchVideoClicked)
        {
            m_watchVideoBtn.gameObject.SetActive(false);
            m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format("{0} {1}", Globals.WatchVideoGemReward, "‰ ");
        }
    }

    /// <summary>
    /// Destroys only the first child of the anchor; Unity's Destroy takes effect at the end of the
    /// frame, so the old model still exists during the rest of this frame.
    /// </summary>
    void DeleteMyRobot()
    {
        if (m_robotParent.childCount > 0)
        {
            Destroy(m_robotParent.GetChild(0).gameObject);
        }
    }

    void DeleteOpponentRobot()
    {
        if (m_oppRobotParent.childCount > 0)
        {
            Destroy(m_oppRobotParent.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Replaces the player's display model: any old one is deleted, the prefab is loaded and placed
    /// under the anchor, its layer is set for the player camera, and the stylepose clip is attached
    /// and played.
    /// </summary>
    void LoadMyRobot()
    {
        DeleteMyRobot();

        // For a squad robot named "R", the prefab path is "robots/R/R", or "robots/R/R_lo" on a
        // low-detail device.
        string path = "robots/" + Globals.PlayerSquad[0].Name + "/" + Globals.PlayerSquad[0].Name;
        if (Globals.IsLDDevice)
        {
            path = path + "_lo";
        }
        Transform instanceTransform = (Transform)Instantiate(CustomResources.Load(path, typeof(Transform), TorriMexAB.mainBundle));
        ChangeLayersRecursively(instanceTransform, "MyRobotInfo");
        instanceTransform.name = Globals.PlayerSquad[0].Name;
        instanceTransform.parent = m_robotParent.transform;
        instanceTransform.localPosition = Vector3.zero;
        // The player model faces 135 degrees. Its camera is put at the model's camera_node and
        // pushed 2.5 units back along z, with a 0.1 x nudge.
        instanceTransform.localRotation = Quaternion.Euler(0, 135, 0);
        instanceTransform.localScale = Globals.PlayerSquad[0].ScaleMultipler * Vector3.one;

        Transform cameraTargetTransform = Utility.FindTransform(instanceTransform, "camera_node");
        m_myRobotCamera.position = cameraTargetTransform.position;
        m_myRobotCamera.position += new Vector3(0.1f, 0, -2.5f);

        string poseName = "stylepose";

        //Add animation component
        Animation animation = instanceTransform.GetComponent<Animation>();
        // Prefabs without an Animation component get one here, so the AddClip and Play calls below
        // always have a component to work on.
        if (animation == null)
        {
            instanceTransform.gameObject.AddComponent<Animation>();
        }

        string animPathWithClipName = "robots/" + Globals.PlayerSquad[0].StateManagerDataName + "/animation/" + Globals.PlayerSquad[0].StateManagerDataName + "@" + poseName;
        instanceTransform.GetComponent<Animation>().AddClip((AnimationClip)CustomResources.Load(animPathWithClipName, typeof(AnimationClip), TorriMexAB.mainBundle), poseName);
        instanceTransform.GetComponent<Animation>().Play(poseName);

        MeshRenderer[] childrenMRs = instanceTransform.gameObject.GetComponentsInChildren<MeshRenderer>();
        for ( int index = 0; index < childrenMRs.Length; index++)
        {
            childrenMRs[index].useLightProbes = true;
        }

        // The "boss" child is disabled on the player's model only; the opponent's model keeps it.
        Utility.DisableObjectWithName(instanceTransform, "boss");
    }

    /// <summary>
    /// Mirrors LoadMyRobot for the opponent, using the OpponentInfo layer and a 40 degree facing.
    /// Its camera goes 2.5 units forward along z instead of back.
    /// </summary>
    void LoadOpponentRobot()
    {
        DeleteOpponentRobot();

        string path = "robots/" + Globals.OpponentSquad[0].Name + "/" + Globals.OpponentSquad[0].Name;
        if (Globals.IsLDDevice)
        {
            path = path + "_lo";
        }
        Transform instanceTransform = (Transform)Instantiate(CustomResources.Load(path, typeof(Transform), TorriMexAB.mainBundle));
        ChangeLayersRecursively(instanceTransform, "OpponentInfo");
        instanceTransform.name = Globals.OpponentSquad[0].Name;
        instanceTransform.parent = m_oppRobotParent.transform;
        instanceTransform.localPosition = Vector3.zero;
        instanceTransform.localRotation = Quaternion.Euler(0, 40, 0);
        instanceTransform.localScale = Globals.OpponentSquad[0].ScaleMultipler * Vector3.one;

        Transform cameraTargetTransform = Utility.FindTransform(instanceTransform, "camera_node");
        m_opponentRobotCamera.position = cameraTargetTransform.position;
        m_opponentRobotCamera.position += new Vector3(0.1f, 0, 2.5f);

        string poseName = "stylepose";

        //Add animation component
        Animation animation = instanceTransform.GetComponent<Animation>();
        if (animation == null)
        {
            instanceTransform.gameObject.AddComponent<Animation>();
        }

        string animPathWithClipName = "robots/" + Globals.OpponentSquad[0].StateManagerDataName + "/animation/" + Globals.OpponentSquad[0].StateManagerDataName + "@" + poseName;
        instanceTransform.GetComponent<Animation>().AddClip((AnimationClip)CustomResources.Load(animPathWithClipName, typeof(AnimationClip), TorriMexAB.mainBundle), poseName);
        instanceTransform.GetComponent<Animation>().Play(poseName);

        MeshRenderer[] childrenMRs = instanceTransform.gameObject.GetComponentsInChildren<MeshRenderer>();
        for (int index = 0; index < childrenMRs.Length; index++)
        {
            childrenMRs[index].useLightProbes = true;
        }
    }


    /// <summary>
    /// Sets the layer on the object and, depth first, on every descendant. LayerMask.NameToLayer
    /// returns -1 for an undefined name, so the layer names must exist in the project's layer
    /// settings.
    /// </summary>
    void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    /// <summary>
    /// Same pattern as the Facebook and Twitter shares, but with its own share counter in
    /// ShareManager and its own analytics labels. The button it dims is the one GetAllHandler
    /// hides.
    /// </summary>
    public void SharedVideoUsingEveryplay()
    {
        m_everyplay_share_button.controlIsEnabled = false;
        m_everyplay_share_button.SetColor(new Color(m_everyplay_share_button.color.r, m_everyplay_share_button.color.g, m_everyplay_share_button.color.b, 0.2f));

        ShareManager.Instance.EveryplayResultShareCount++;

        if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.EveryplayResultShareCount))
        {
            ParticleSystem shareVFx = m_everyplay_share_button.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
            shareVFx.Play();
            UserData.Instance.BalanceCurrency.AddGold(m_shareReward);

            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2", 
                "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), 
                "everyplay_share", 
                m_shareReward
             );

            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2",
                "gold",
                "everyplay_share",
                m_shareReward
            );
            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status2) =>
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            }, false);
        }
    }

    /// <summary>
    /// Tweets a random localized message naming both robots. As with Facebook, the button is
    /// disabled for this showing before ShareManager decides on the gold reward.
    /// </summary>
    public void TweetResultOnTwitter()
    {        
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(
            "user_activity_clicks_v2",
            "result_screen",
            "result_twitter_tweet",
            "request_succeed",
            0
        );
            
        // Range(1, 5) picks one of four twitter_result_share_id templates; both robot names are
        // localized through their robot_name_ keys.
        string message = string.Format(GetTextById("twitter_result_share_id_" + UnityEngine.Random.Range(1, 5)), GetTextById("robot_name_" + Globals.PlayerSquad[0].Name), GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
        
        TwitterScript.Instance.TweetResult(message);

        m_twitterButton.controlIsEnabled = false;
        m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 0.2f));

        ShareManager.Instance.TwitterResultShareCount++;

        // Uses the Twitter share count alone. Paying here credits the same m_shareReward amount
        // that SetShareFightAmount computed for this showing.
        if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterResultShareCount))
        {
            ParticleSystem shareVFx = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
            shareVFx.Play();
            UserData.Instance.BalanceCurrency.AddGold(m_shareReward);

            #region Analytics
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2", 
                "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), 
                "tweet_result", 
                m_shareReward
             );

            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "gold_earned_v2",
                "gold",
                "everyplay_share",
                m_shareReward
            );
            #endregion Analytics

            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();    
        }
        else
        {
            GenericPopup.ShowPopup(
                GetTextById("no_reward_heading"), 
                GetTextById("no_reward_msg"), 
                string.Empty, 
                GetTextById("ok_text"), 
                GenericPopup.PopupType.Confirm, 
                (status2) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                },
                false
            );
        }
    }
}
