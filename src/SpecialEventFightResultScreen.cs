using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSONQ;

/// <summary>
/// Result screen shown after a special event fight. ShowScreen resets the per-visit state, fills in
/// the result, spawns both robot models and starts a timed reveal coroutine that pays out the fight
/// reward. The continue, retry, share and watch-video buttons then send the player onward.
/// HideScreen deactivates the object and destroys the two spawned robots.
/// </summary>
public class SpecialEventFightResultScreen : MenuBaseScreen, IMenuScreen
{
    /// <summary>
    /// Delay in seconds used by the reveal coroutines. Any touch sets it to 0 in Update. The
    /// coroutines only replace it with their fixed step delays while it is non-zero, so after a
    /// touch every remaining wait is zero. ShowScreen does not reset it; only the WaitTime setter
    /// brings back a non-zero value.
    /// </summary>
    private float m_waitTime = 1f;

    private ParticleSystem coinSplashVFX = null;
    private GameObject rewardPanel = null;
    private GameObject socialPanel = null;

    private UIButton m_continueButton = null;
    private UIButton m_retryButton = null;
    private UIButton m_continue2Button = null;
    private UIButton m_facebookButton = null;
    private UIButton m_twitterButton = null;
    /// <summary>
    /// Colors read once in GetAllHandler so that ShowScreen can restore them after a share has
    /// faded a button to alpha 0.2.
    /// </summary>
    private Color m_facebookButtonColor;
    private Color m_twitterButtonColor;
    private UIButton m_everyplay_share_button = null;
    private SpriteText m_shareRewardText = null;
    private RobotDataFightResult m_playerData = null;
    private RobotDataFightResult m_opponentData = null;
    private GameObject m_playerCross = null;
    private GameObject m_opponentCross = null;
    private GameObject m_victoryImage = null;
    private GameObject m_defeatImage = null;
    /// <summary>
    /// Set false at the start of each ShowScreen and true only when ShowWinItems or ShowLooseItems
    /// reaches its end.
    /// </summary>
    private bool m_bIsTransitionComplete = false;
    /// <summary>
    /// Base gold for the current result. ShowScreen zeroes it, SetEventFightResult fills it from
    /// the event data, and the reveal coroutines pay it out only when it is above 0.
    /// </summary>
    private int m_iFightWinGoldReward = 0;
    private NumberCounting m_fightWinGoldReward = null;

    private GameObject m_earnGem = null;
    private UIButton m_watchVideoBtn = null;
    private eVideoAdType m_rewardedVideoAdType;
    /// <summary>
    /// Set by the watch-video button. While true, ContinueButtonDelegate shows no interstitial ad,
    /// and UpdateScreen swaps the button for the reward text. ShowScreen clears it.
    /// </summary>
    private bool m_isWatchVideoClicked = false;

    private Transform m_robotParent = null;
    private Transform m_oppRobotParent = null;
    private Transform m_myRobotCamera = null;
    private Transform m_opponentRobotCamera = null;

    /// <summary>
    /// Gold paid per rewarded share. SetShareFightAmount computes it on each showing, and all three
    /// share handlers reuse it.
    /// </summary>
    private int m_shareReward = 0;
	
	protected override void Awake()
    {
        base.Awake();

        // Initialization
        GetAllHandler();
    }
	
	
	// Use this for initialization
	protected override void Start () 
    {
        base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () 
    {
        base.Update();

        // Any touch on any frame zeroes the delay, so the reveal skips its remaining waits.
        if(Input.touchCount > 0)
        {
            m_waitTime = 0;
        }
	}

    /// <summary>
    /// Caches every child the screen uses by fixed hierarchy paths and wires the button delegates.
    /// It runs once from Awake, so a renamed node makes Find return null and the following
    /// .gameObject or GetComponent call throws. The two 3D roots are found by scene-wide name, so
    /// they must exist and be active when the screen awakes.
    /// </summary>
    public void GetAllHandler()
    {
        rewardPanel = transform.Find("fightresult/panel_2").gameObject;
        socialPanel = transform.Find ("fightresult/panel_3/social").gameObject;

        m_victoryImage = transform.Find("fightresult/panel_1/victory_image").gameObject;
        m_defeatImage = transform.Find ("fightresult/panel_1/defeat_image").gameObject;

        m_continueButton = transform.Find("fightresult/continue_button").GetComponent <UIButton>();
        m_continue2Button = transform.Find("fightresult/lose/continue_button").GetComponent<UIButton>();
        m_retryButton = transform.Find("fightresult/lose/retry_button").GetComponent <UIButton>();
        m_facebookButton = transform.Find ("fightresult/panel_3/social/facebook_button").GetComponent<UIButton>();
        m_twitterButton = transform.Find ("fightresult/panel_3/social/twitter_button").GetComponent<UIButton>();
        m_everyplay_share_button = transform.Find("fightresult/panel_3/social/everyplay_share_button").GetComponent<UIButton>();
        m_shareRewardText = transform.Find("fightresult/panel_3/social/share_amount_text").GetComponent<SpriteText>();

        // Each card transform is wrapped in a RobotDataFightResult, which
        // SetPlayerAndOpponentImage later feeds with a robot name.
        Transform playerData = transform.Find("fightresult/panel_1/player_card");
        m_playerData = new RobotDataFightResult(playerData);

        Transform opponentData = transform.Find("fightresult/panel_1/opponent_card");
        m_opponentData = new RobotDataFightResult(opponentData);

        m_playerCross = transform.Find("fightresult/panel_1/player_card/cross").gameObject;
        m_opponentCross = transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;

        m_fightWinGoldReward = transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
        // Prefix string placed before the counted number. The reveal coroutines write the same
        // prefix themselves when they replace the label text.
        m_fightWinGoldReward.Prefix = "∞ ";

        coinSplashVFX = transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();

        m_watchVideoBtn = transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
        m_earnGem = transform.Find("fightresult/panel_3/earn_gem").gameObject;

        // Both 3D roots are looked up once here. LoadMyRobot and LoadOpponentRobot parent the
        // models under them and move the two cameras found under the camera root.
        Transform threeDRobotInfo = GameObject.Find("3DRobotInfo").transform;
        m_robotParent = threeDRobotInfo.Find("robot").transform;
        m_oppRobotParent = threeDRobotInfo.Find("opponent_robot").transform;

        Transform threeDRobotCam = GameObject.Find("3DRobotCam").transform;
        m_myRobotCamera = threeDRobotCam.Find("MyRobotCamera").transform;
        m_opponentRobotCamera = threeDRobotCam.Find("OpponentCamera").transform;

        // Button Handler
        m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
        m_continue2Button.SetValueChangedDelegate(ContinueButtonDelegate);
        m_retryButton.SetValueChangedDelegate (RetryButtonDelegate); 
        m_facebookButton.SetValueChangedDelegate(FacebookButtonDelegate);
        m_twitterButton.SetValueChangedDelegate(TwitterButtonDelegate);
        m_facebookButtonColor = m_facebookButton.color;
        m_twitterButtonColor = m_twitterButton.color;
        // Shifts each social button one unit right in world space. This runs only from Awake, so
        // the offset is applied once per screen instance, not once per showing.
        m_facebookButton.transform.position = new Vector3(m_facebookButton.transform.position.x + 1, m_facebookButton.transform.position.y, m_facebookButton.transform.position.z);
        m_twitterButton.transform.position = new Vector3(m_twitterButton.transform.position.x + 1, m_twitterButton.transform.position.y, m_twitterButton.transform.position.z);
        // Everyplay-> not in special event
        m_everyplay_share_button.gameObject.SetActive(false);
        m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);
    }
	
	/// <summary>
	/// Entry point on every showing. The gold field is zeroed before ShowFightInfo so that
	/// SetEventFightResult can fill it before the reveal coroutine reads it.
	/// IncrementEventProgression runs after that, so the reward lookup uses the fight level just
	/// played rather than the next one.
	/// </summary>
	public void  ShowScreen ( bool immidiate = false )
    {
		gameObject.SetActive(true);
        // Count fights played in current session
        Globals.FightCountInSession++;

        m_iFightWinGoldReward = 0;
        // Zeroing both the stored amount and the counter means a result other than WIN or LOOSE
        // shows 0 and pays nothing.
        m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
        m_bIsTransitionComplete = false;
        m_isWatchVideoClicked = false;
        // Undoes what a previous share did: both social buttons are re-enabled and given back
        // their saved colors.
        m_facebookButton.controlIsEnabled = true;
        m_facebookButton.SetColor(m_facebookButtonColor);
        m_twitterButton.controlIsEnabled = true;
        m_twitterButton.SetColor(m_twitterButtonColor);
        m_watchVideoBtn.gameObject.SetActive(true);
        ShowFightInfo();

        LoadMyRobot();
        LoadOpponentRobot();

        IncrementEventProgression();

        // With no rewarded video ad ready, the earn-gem block is hidden and the social panel moves
        // to its local origin to take its place. Otherwise the reward label is blanked until
        // UpdateAfterWatchVideo fills it.
        if (!CustomHeyzap.RewardedVideoAdAvailable())
        {
            m_earnGem.SetActive(false);
            socialPanel.transform.localPosition = Vector3.zero;
        }
        else
        {            
            m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Empty;
        }
    }
	
	/// <summary>
	/// Always returns true. Because the robots are destroyed here, each ShowScreen spawns fresh
	/// models.
	/// </summary>
	public bool  HideScreen ( bool immidiate = false )
    {
		gameObject.SetActive(false);

        DeleteMyRobot();
        DeleteOpponentRobot();

       
		return true;
	}
	
	/// <summary>
	/// Its only effect is the post-video swap of the watch-video button for the reward text.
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
    /// The crosses are reset and all three buttons hidden before a coroutine starts, so no button
    /// can be pressed until the reveal finishes. A result that is neither WIN nor LOOSE starts no
    /// coroutine and leaves every button hidden.
    /// </summary>
    private void ShowFightInfo()
    {
        SetShareFightAmount();
        SetPlayerAndOpponentImage();
        SetEventFightResult();
        m_playerCross.SetActive(false);
        m_opponentCross.SetActive(false);
        m_continueButton.gameObject.SetActive(false);
        m_continue2Button.gameObject.SetActive(false);
        m_retryButton.gameObject.SetActive(false);
        if (Globals.FightResult == eFightResult.WIN)
        {
            
            // Started by name, so stopping it by name needs the same string. Deactivating the
            // object in HideScreen stops coroutines running on it.
            StartCoroutine("ShowWinItems");
        }
        else if (Globals.FightResult == eFightResult.LOOSE)
        {
           
            StartCoroutine("ShowLooseItems");
        }
    }

    /// <summary>
    /// Loss reveal. It crosses out the player card. When there is a lose reward, it credits the
    /// base gold, credits a support-card bonus on top, rewrites the label, saves to the cloud and
    /// only then shows continue and retry. With no touch the delays are 1.5 s and 1 s, plus 0.5 s
    /// and 1 s when gold is paid, so 4 s in all.
    /// </summary>
    private IEnumerator ShowLooseItems()
    {
        if(m_waitTime != 0)
            m_waitTime = 1.5f;
        yield return new WaitForSeconds(m_waitTime);
 		
        m_playerCross.SetActive(true);

        if(m_waitTime != 0)
            m_waitTime = 1f;
        yield return new WaitForSeconds(m_waitTime);

        // The whole payout block, bonus included, is skipped when the lose reward is 0 or less.
        // The cloud save and the buttons still follow.
        if (m_iFightWinGoldReward > 0)
        {
            if(m_waitTime != 0)
                m_waitTime = 0.5f;
            yield return new WaitForSeconds(m_waitTime);
                
            // The counter animates toward the base amount while the gold is credited at once on
            // the next line.
            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			
            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v1", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "league_fight_reward", m_iFightWinGoldReward);
            
            // Update particular incremental value only
            MenuControllerObject.UserDataScreenObject.UpdateScreen();

            if(m_waitTime != 0)
                m_waitTime = 1f;
            yield return new WaitForSeconds(m_waitTime);

            // Snaps the counter to its target in case the count-up has not finished in the
            // 1-second wait.
            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;

            // Bonus = floor(base × card bonus for the coin category), credited separately from the
            // base. Example: base 250 with a bonus of 0.1 gives FloorToInt(25.0) = 25; a bonus of
            // 0.003 gives floor(0.75) = 0.
            int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus( string.Empty, eCardCategory.COINS));

            UserData.Instance.BalanceCurrency.AddGold(bonusReward);
            // The zero case needs its own pattern. A custom format made only of # placeholders
            // renders 0 as an empty string, so " +###,###,###" would leave a bare " +".
            if (bonusReward == 0)
            {
                // The base uses the same placeholder pattern, so 1500 shows as 1,500 with the
                // current culture's group separator. A color value is concatenated between the
                // base and the bonus text.
                m_fightWinGoldReward.GetComponent <SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + 
                                            new Color(0.9f, 0.44f, 0f, 1f) + bonusReward.ToString(" +0");
            }
            else
            {
                m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") +
                                            new Color(0.9f, 0.44f, 0f, 1f) + bonusReward.ToString(" +###,###,###");
            }
        }
        // Runs on every loss reveal, paid or not, before the buttons appear.
        FileSystem.Instance.ManualSaveToCloud();

        m_continue2Button.gameObject.SetActive(true);
        m_retryButton.gameObject.SetActive(true);

        m_bIsTransitionComplete = true;

        CustomTapjoy.Instance.ShowStageFailed();
    }

    /// <summary>
    /// Win reveal with the same timing as the loss one. It crosses out the opponent card, starts
    /// the coin splash alongside the count-up and shows only the single continue button. With no
    /// touch it takes 1.5 + 1 + 0.5 + 1 = 4 s when gold is paid, and 2.5 s otherwise.
    /// </summary>
    private IEnumerator ShowWinItems()
    {
        if(m_waitTime != 0)
            m_waitTime = 1.5f;
        yield return new WaitForSeconds(m_waitTime);

        m_opponentCross.SetActive(true);

        if(m_waitTime != 0)
            m_waitTime = 1f;
        yield return new WaitForSeconds(m_waitTime);

        if (m_iFightWinGoldReward > 0)
        {
            if(m_waitTime != 0)
                m_waitTime = 0.5f;
            yield return new WaitForSeconds(m_waitTime);
            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			
			// The splash coroutine runs its own 1-second wait in parallel, so the particles start
			// about when the counter is snapped below.
			StartCoroutine("ShowCoinSplashVFX");
            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
            // Transaction recording
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v1", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "event_fight_reward", m_iFightWinGoldReward);

            // Update particular incremental value only
            MenuControllerObject.UserDataScreenObject.UpdateScreen();

            if(m_waitTime != 0)
                m_waitTime = 1f;
            yield return new WaitForSeconds(m_waitTime);

            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;

            int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus( string.Empty, eCardCategory.COINS));


            UserData.Instance.BalanceCurrency.AddGold(bonusReward);
            if (bonusReward == 0)
            {
                // Unlike the loss label, the win label takes its color from
                // Globals.ResearchBonusColor and ends with "~".
                m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor + 
                                           bonusReward.ToString(" +0") + "~";
            }
            else
            {
                m_fightWinGoldReward.GetComponent<SpriteText>().Text = "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + Globals.ResearchBonusColor +
                                           bonusReward.ToString(" +###,###,###") + "~";
            }
        }
        // Saved after the payout, before continue becomes visible.
        FileSystem.Instance.ManualSaveToCloud();

        m_continueButton.gameObject.SetActive(true);

        m_bIsTransitionComplete = true;
    }
   
	/// <summary>
	/// Reads m_waitTime only when it starts. A touch made before then removes the delay, but a
	/// touch made during the wait does not shorten it.
	/// </summary>
	private IEnumerator ShowCoinSplashVFX()
	{
        if(m_waitTime != 0)
            m_waitTime = 1f;
		yield return new WaitForSeconds(m_waitTime);
		
		coinSplashVFX.Play();
	}

    /// <summary>
    /// The share reward scales with progression: base amount × Clamp(level / 15, 1, 4), using
    /// integer division. Level 10 gives 0, clamped to 1; level 47 gives 3; level 90 gives 6,
    /// clamped to 4. A base of 20 thus becomes 20, 60 or 80.
    /// </summary>
    private void SetShareFightAmount()
    {
        m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.EVENT_FIGHT_RESULT_SHARE);
        m_shareReward = m_shareReward * Mathf.Clamp(PlayerProgression.Instance.CurrentProgressionLevel / 15, 1, 4);
		// The localized text is a format string whose single placeholder is filled with the prefix
		// plus the amount.
		m_shareRewardText.Text = string.Format(GetTextById("share_amount_text"), "∞ " + m_shareReward);
    }

    private void SetPlayerAndOpponentImage()
    {
        
        m_playerData.SetPlayerImage(UserData.Instance.SelectedRobotName);
        // Only the first opponent squad member is shown, so OpponentSquad must hold at least one
        // entry.
        m_opponentData.SetPlayerImage(Globals.OpponentSquad[0].Name);
    }

    /// <summary>
    /// Chooses the result visuals and the gold to pay. CurrentEventFightLevel is treated as 1-based
    /// here: level 3 reads CurrentEventDataList[2]. It must lie between 1 and the list count or the
    /// indexer throws.
    /// </summary>
    private void SetEventFightResult()
    {
        // The win reward is read before the switch, even on a loss, so the index must be valid for
        // either result.
        int currentEventFightWinReward = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].FightWinReward;

        switch (Globals.FightResult)
        {
            case eFightResult.WIN:
                // The sound is played only while the effects table has entries.
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                m_victoryImage.SetActive(true);
                m_defeatImage.SetActive(false);
                m_victoryImage.GetComponent<Animation>().Play();
                // On a win the social panel is shown. On a loss it is hidden and the earn-gem
                // block moves to its local origin.
                socialPanel.SetActive(true);

                m_iFightWinGoldReward = currentEventFightWinReward;
                break;

            case eFightResult.LOOSE:
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                m_victoryImage.SetActive(false);
                m_defeatImage.SetActive(true);
                m_defeatImage.GetComponent<Animation>().Play();
                socialPanel.SetActive(false);
                m_earnGem.transform.localPosition = Vector3.zero;
        
                // The loss case reads the same event entry as above, but takes its LoseReward.
                m_iFightWinGoldReward = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel - 1].LoseReward;
                break;
        }
    }

    /// <summary>
    /// Only a win advances the event level and the achievement win count. After a loss the level
    /// stays on the fight just played.
    /// </summary>
    private void IncrementEventProgression()
    {
        if (Globals.FightResult == eFightResult.WIN)
        {
            SpecialEventManager.Instance.CurrentEventFightLevel++;
            // Increment Achievement
            AchievementManager.Instance.WinFightCount++;
        }
    }

    /// <summary>
    /// Shared by both continue buttons. The fight is counted, and an interstitial may be shown,
    /// only when FTUE.Instance.IsFTUEComplete is true, non-incentive ads are not disabled and
    /// watch-video was not tapped on this showing. The handler then switches to MapScreen and opens
    /// EventRewardScreen as a popup with isComingFromResultScreen set.
    /// </summary>
    private void ContinueButtonDelegate(IUIObject obj)
	{

        if (FTUE.Instance.IsFTUEComplete && !Globals.IsNonIncentiveAdsDisabled && !m_isWatchVideoClicked)
        {
            // Rises whenever the three conditions hold, whether or not an interstitial is actually
            // available.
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

        if (Globals.FightResult == eFightResult.WIN)
        {
            // GetDailyFightWinBonus returns -1 when no daily bonus applies; any other value
            // indexes DailyBonusList.
            int currentFightWinDailyBonus = DailyRewardManager.Instance.GetDailyFightWinBonus();

            if (currentFightWinDailyBonus != -1)
            {
                int bonusGem = DailyRewardManager.Instance.DailyBonusList[currentFightWinDailyBonus].BonusGems;
                // The gems are credited before the popup appears. Closing the popup only leads on
                // to EventRewardScreen and refreshes the currency display.
                UserData.Instance.BalanceCurrency.AddGems(bonusGem);
                GenericPopup.ShowPopup(GetTextById("daily_activity_title"), string.Format(GetTextById("daily_activity_msg"), DailyRewardManager.Instance.DailyBonusList[currentFightWinDailyBonus].Fights),
                                        "‰ " + DailyRewardManager.Instance.DailyBonusList[currentFightWinDailyBonus].BonusGems,
                                        GetTextById("collect_text"), GenericPopup.PopupType.Ok, delegate(string status2)
                                        {
                                            if (UISFXHelper.uiSfxDict.Count > 0)
                                            {
                                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                            }
                                            EventRewardScreen.isComingFromResultScreen = true;
                                            MenuControllerObject.ShowPopupScreen("EventRewardScreen");
                                            MenuControllerObject.UserDataScreenObject.UpdateScreen();
                                        }, false);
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
    /// Lets code trigger continue. It passes the win-screen button, but the delegate does not use
    /// its argument.
    /// </summary>
    public void ContinueButton()
    {
        ContinueButtonDelegate(m_continueButton);
    }

    /// <summary>
    /// Picks a post-fight NPC hint. On a win it counts wins. From the third win on, about half the
    /// time it shows a boss taunt and resets the count; otherwise it falls back to the rate,
    /// upgrade or research suggestion. Random.Range(1, 100) yields 1 to 99, and 1 to 49 pass. On a
    /// loss a hint fires only when the countdown is at or below 0.
    /// </summary>
    private void NPCNotifaction()
    {
        // Indexes MapDataList with CurrentProgressionLevel directly, so that level must be a valid
        // index.
        RobotInfo playerStats = new RobotInfo(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].OpponentRobotName);
        string notification;

        if (Globals.FightResult == eFightResult.WIN)
        {
            Globals.NonLeagueFightWinCount++;

            if (Globals.NonLeagueFightWinCount >= 3)
            {
                if (UnityEngine.Random.Range(1, 100) < 50)
                {
                    // The key is built from the lower-case generation and faction plus a suffix of
                    // 1 or 2, since the int overload of Random.Range excludes its upper bound.
                    notification = playerStats.Generation.ToLower() + "_" + playerStats.Faction.ToLower() + "_returntoleague_taunt" +
                                    UnityEngine.Random.Range(1, 3).ToString();

                    if (notification != string.Empty)
                    {
                        string bossName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].BossName;
                        NPCManager.ShowNPCSupportCharacter(GetTextById("npc_" + bossName + "_name"),
                            GetTextById(notification), bossName, delegate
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
        else if (Globals.OnLoseUpdradeBuyResearchAFterCount <= 0)
        {
            // After the reset the decrement below leaves 2. The next three checks then see 2, 1
            // and 0, so the third call after a hint can fire again if that fight is lost.
            Globals.OnLoseUpdradeBuyResearchAFterCount = 3;

            // Hint priority: a higher-generation opponent leads to the robot offer, with the
            // drawer set to that generation. Otherwise a fully upgraded robot leads to research,
            // and anything else leads to upgrade.
            if (Globals.OpponentSquad[0].GenerationType > Globals.PlayerSquad[0].GenerationType)
            {
                Globals.OpenRobotDrawerGeneration = Globals.OpponentSquad[0].GenerationType;
                notification = "buy_higher_gen_robot_hint" + UnityEngine.Random.Range(1, 3).ToString();
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById(notification), InfoBubble.eCallOfAction.GetRobot, null);
            }
            else if (UserData.Instance.SelectedRobot.IsFullyUpgraded)
            {
                notification = "buy_support_card_hint" + UnityEngine.Random.Range(1, 3).ToString();
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById(notification), InfoBubble.eCallOfAction.Research, null);
            }
            else
            {
                notification = "upgrade_hint" + UnityEngine.Random.Range(1, 3).ToString();
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById(notification), InfoBubble.eCallOfAction.Upgrade, null);
            }
        }

        // Runs on every call, win or loss, so wins also shorten the countdown and it can drop
        // below 0.
        Globals.OnLoseUpdradeBuyResearchAFterCount--;
    }

    /// <summary>
    /// Logs the click first. With carrier or LAN reachability it shares at once when the session is
    /// valid; otherwise it only starts a login and shares nothing in this call. Without a
    /// connection it shows a popup whose callback only plays the tap sound.
    /// </summary>
    private void FacebookButtonDelegate(IUIObject obj)
    {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
            }
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_fb_share", "request_send", 0);
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                if (FacebookScript.Instance.IsSessionValid())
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
                GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty,
                    GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
                    {
                        if (UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }
                    }, false);
            }
    }

    /// <summary>
    /// Same flow as the Facebook handler, using the Twitter session, login and tweet.
    /// </summary>
    private void TwitterButtonDelegate(IUIObject obj)
    {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
            }
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_twitter_tweet", "request_send", 0);
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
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
                GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty,
                    GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
                    {
                        if (UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }
                    }, false);
            }
    }

    /// <summary>
    /// Posts a random heading and message filled with both localized robot names. It then disables
    /// the button and fades it, so it works once per showing. The share count is raised before
    /// DoPlayerGetReward checks it. That check decides whether m_shareReward gold is paid or a
    /// no-reward popup appears.
    /// </summary>
    public void ShareResultOnFacebook()
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_fb_share", "request_succeed", 0);
        // Random.Range(1, 5) on ints gives a variant from 1 to 4, and the heading and message
        // share it.
        int resultIndex = UnityEngine.Random.Range(1, 5);
        string heading = GetTextById("fb_result_share_heading_id_" + resultIndex);
        string message = string.Format(GetTextById("fb_result_share_msg_id_" + resultIndex), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName), GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
        FacebookScript.Instance.PostResult(heading, message, UserData.Instance.SelectedRobotName, Globals.OpponentSquad[0].Name);
        m_facebookButton.controlIsEnabled = false;
        // Keeps the RGB and lowers only the alpha; ShowScreen restores the saved color.
        m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g, m_facebookButton.color.b, 0.2f));

        ShareManager.Instance.FacebookResultShareCount++;

        if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookResultShareCount))
        {
            ParticleSystem coinCollectionVFX = m_facebookButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
            coinCollectionVFX.Play();
            UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "fb_result_share", m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_result_share", m_shareReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD",
                                           m_shareReward, "GOLD", "FB Result Share");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty,
                                GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
                                {
                                    if (UISFXHelper.uiSfxDict.Count > 0)
                                    {
                                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                    }

                                }, false);
        }
    }

    private void EveryplayShareVideoDelegate(IUIObject obj)
    {
        
    }

    /// <summary>
    /// Retry is shown only after a loss, and a loss does not advance the event level. The event
    /// fight popup therefore opens on the same level, over MapScreen.
    /// </summary>
    private void RetryButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.ShowMenuScreen("MapScreen");
        MenuControllerObject.ShowPopupScreen("SpecialEventFightPopup");
    }

    /// <summary>
    /// The flag is set before the network check. Even an offline tap or an unavailable ad therefore
    /// suppresses the interstitial on continue and hides the button at the next UpdateScreen.
    /// </summary>
    private void WatchVideoDelegate(IUIObject obj)
    {
        m_isWatchVideoClicked = true;
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "result_screen", "gem_watch_video", 0);
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "shown", Utility.NetworkStatus, 0);     

        // Offline taps get the no-internet popup. Online taps with no ad ready do nothing beyond
        // the analytics and the flag.
        if (Utility.NetworkAvailability)
        {
            if (CustomHeyzap.RewardedVideoAdAvailable())
            {
                CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
            }
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty,
                GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                }, false);
        }
    }

    /// <summary>
    /// Replaces the watch-video button with a label made from Globals.WatchVideoGemReward followed
    /// by a prefix string. Nothing changes if the button was not tapped.
    /// </summary>
    private void UpdateAfterWatchVideo()
    {
        if (m_isWatchVideoClicked)
        {
            m_watchVideoBtn.gameObject.SetActive(false); 
            m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format ("{0} {1}", Globals.WatchVideoGemReward, "‰ ");
              
        }
    }

    /// <summary>
    /// Only the first child is destroyed. Unity defers Destroy to the end of the frame, so the
    /// child still counts until then.
    /// </summary>
    private void DeleteMyRobot()
    {
        if (m_robotParent.childCount > 0)
        {
            Destroy(m_robotParent.GetChild(0).gameObject);
        }
    }

    private void DeleteOpponentRobot()
    {
        if(m_oppRobotParent.childCount>0)
        {
            Destroy(m_oppRobotParent.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Spawns the player's robot for the result card. It clears the old model and loads
    /// robots/&lt;name&gt;/&lt;name&gt; from the main bundle, with _lo appended when
    /// Globals.IsLDDevice is set. It moves the model onto the MyRobotInfo layer, parents it at the
    /// local origin turned 135° about Y, scales it and places the card camera from its camera_node.
    /// </summary>
    private void LoadMyRobot()
    {
        DeleteMyRobot();

        string resPath = "robots/" + Globals.PlayerSquad[0].Name + "/" + Globals.PlayerSquad[0].Name;
       
        if (Globals.IsLDDevice)
        {
            resPath += "_lo";
        }
        // The loaded asset must be a Transform prefab. The as-cast yields null for anything else,
        // and the lines below then throw.
        Transform myRobot = GameObject.Instantiate(CustomResources.Load(resPath, typeof(Transform), TorriMexAB.mainBundle)) as Transform;

        ChangeLayersRecursively(myRobot, "MyRobotInfo");

        myRobot.name = Globals.PlayerSquad[0].Name;
        myRobot.parent = m_robotParent;
        myRobot.localPosition = Vector3.zero;
        myRobot.localRotation = Quaternion.Euler(0, 135.0f, 0);
        // Uniform scale taken from UserData.Instance.SelectedRobot.ScaleMultipler; for example,
        // 1.2 gives (1.2, 1.2, 1.2).
        myRobot.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;
        
        Transform mycameraretransform = Utility.FindTransform(myRobot, "camera_node");

        m_myRobotCamera.position = mycameraretransform.position;
        // The offset is added in world space after the node position is copied: 0.1 along X and
        // -2.5 along Z. The opponent camera uses +2.5 instead.
        m_myRobotCamera.position += new Vector3(0.1f, 0.0f, -2.5f);

        
        string style = "stylepose";
        Animation anim = myRobot.GetComponent<Animation>();
        // Adds an Animation when the prefab lacks one so that the clip can be registered.
        // GetComponent is called again below because anim would still be null in that case.
        if (anim == null)
            myRobot.gameObject.AddComponent<Animation>();

        // The clip comes from robots/<state data>/animation/<state data>@stylepose and is
        // registered and played under the name stylepose.
        string path1 = "robots/" + Globals.PlayerSquad[0].StateManagerDataName + "/animation/"+ Globals.PlayerSquad[0].StateManagerDataName +"@" +style;
        myRobot.GetComponent<Animation>().AddClip(CustomResources.Load(path1, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, style);
        myRobot.GetComponent<Animation>().Play(style);

        MeshRenderer[] robotMeshRenderers = myRobot.GetComponentsInChildren<MeshRenderer>();

        // Covers every active mesh renderer under the model, since GetComponentsInChildren skips
        // inactive children by default.
        for (int i = 0; i < robotMeshRenderers.Length; i++)
        {
            robotMeshRenderers[i].useLightProbes = true;
        }

        // Disable empty gameobject of style bot
        Utility.DisableObjectWithName(myRobot, "boss");
    }

    /// <summary>
    /// Mirror of LoadMyRobot for OpponentSquad[0]: OpponentInfo layer, 40° about Y, scale from the
    /// opponent's ScaleMultipler and no boss node disabling.
    /// </summary>
    private void LoadOpponentRobot()
    {
        DeleteOpponentRobot();

        string robotName = Globals.OpponentSquad[0].Name;
        string resPath = "robots/" + robotName + "/" + robotName;
       
        if (Globals.IsLDDevice)
        {
            resPath += "_lo";
        }
        Transform opponentRobot = GameObject.Instantiate(CustomResources.Load(resPath, typeof(Transform), TorriMexAB.mainBundle)) as Transform;

        ChangeLayersRecursively(opponentRobot, "OpponentInfo");

        opponentRobot.name = robotName;
        opponentRobot.parent = m_oppRobotParent;
        opponentRobot.localPosition = Vector3.zero;
        opponentRobot.localRotation = Quaternion.Euler(0, 40, 0);
        opponentRobot.localScale = Globals.OpponentSquad[0].ScaleMultipler * Vector3.one;

        Transform opponentCameraRetransform = Utility.FindTransform(opponentRobot, "camera_node");

        m_opponentRobotCamera.position = opponentCameraRetransform.position;
        m_opponentRobotCamera.position += new Vector3(0.1f, 0.0f, 2.5f);

        
        string style = "stylepose";
        Animation anim = opponentRobot.GetComponent<Animation>();
        if (anim == null)
            opponentRobot.gameObject.AddComponent<Animation>();
        
        string path1 = "robots/" + Globals.OpponentSquad[0].StateManagerDataName + "/animation/"+ Globals.OpponentSquad[0].StateManagerDataName +"@" + style;
        opponentRobot.GetComponent<Animation>().AddClip(CustomResources.Load(path1, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, style);
        opponentRobot.GetComponent<Animation>().Play(style);

        MeshRenderer[] robotMeshRenderers = opponentRobot.GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < robotMeshRenderers.Length; i++)
        {
            robotMeshRenderers[i].useLightProbes = true;
        }
    }

    /// <summary>
    /// Sets the node's layer, then recurses into each direct child, so the whole subtree ends up on
    /// the named layer.
    /// </summary>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);

        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    /// <summary>
    /// Direct access to the reveal delay. Setting a non-zero value restores the timed steps after a
    /// touch has zeroed them.
    /// </summary>
    public float WaitTime
    {
        get
        {
            return m_waitTime;
        }
        set
        {
            m_waitTime = value;
        }
    }


    /// <summary>
    /// Same disable, fade and reward flow as the Facebook share, applied to the video-share button
    /// with EveryplayResultShareCount.
    /// </summary>
    public void SharedVideoUsingEveryplay()
    {
        m_everyplay_share_button.controlIsEnabled = false;
        m_everyplay_share_button.SetColor(new Color(m_everyplay_share_button.color.r, m_everyplay_share_button.color.g, m_everyplay_share_button.color.b, 0.2f));

        ShareManager.Instance.EveryplayResultShareCount++;

        if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.EveryplayResultShareCount))
        {
            ParticleSystem coinCollectionVFX = m_everyplay_share_button.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
            coinCollectionVFX.Play();
            UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "everyplay_share", m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share", m_shareReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD",
                                           m_shareReward, "GOLD", "EveryPlay Share");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty,
                                GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
                                {
                                    if (UISFXHelper.uiSfxDict.Count > 0)
                                    {
                                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                    }

                                }, false);
        }
    }

    /// <summary>
    /// Picks tweet variant 1 to 4 and fills it with both localized robot names. It then disables
    /// and fades the button and decides the reward from TwitterResultShareCount, as the Facebook
    /// share does.
    /// </summary>
    public void TweetResultOnTwitter()
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "result_screen", "result_twitter_tweet", "request_succeed", 0);
        string message = string.Format(GetTextById("twitter_result_share_id_" + UnityEngine.Random.Range(1, 5)), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName), GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
	    TwitterScript.Instance.TweetResult(message);		
        m_twitterButton.controlIsEnabled = false;
	    m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g, m_twitterButton.color.b, 0.2f));

        ShareManager.Instance.TwitterResultShareCount++;

        if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterResultShareCount))
        {
            ParticleSystem coinCollectionVFX = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
            coinCollectionVFX.Play();
            UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "tweet_result", m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share", m_shareReward);
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD",
                                           m_shareReward, "GOLD", "EveryPlay Share");
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty,
                                GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
                                {
                                    if (UISFXHelper.uiSfxDict.Count > 0)
                                    {
                                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                    }

                                }, false);
        }
    }
}
