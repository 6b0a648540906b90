/*
 * Runs the result screen shown after a quick fight. ShowScreen resets the gold reward, chooses the
 * win or loss layout and reward, and then starts a coroutine that crosses out the loser's card,
 * pays and counts up the gold plus the support-card coin bonus, and finally shows the exit
 * buttons. Awake caches every child object and wires the button callbacks once, so the hierarchy
 * paths must exist before anything else runs. Any screen touch in Update zeroes the shared wait
 * time, which removes every remaining pause in the coroutine. The share buttons pay a level-scaled
 * gold reward, the video button opens a rewarded ad, and continue may show an interstitial before
 * returning to the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// <para>This class should handle the logic to manage quickfight result screen.</para>
/// </summary>
public class QuickFightResultScreen : MenuBaseScreen, IMenuScreen
{
    #region VARIABLE_DECLARATION_REGION

	/// <summary>
	/// Read and overwritten by the result coroutines before each pause. Once a touch sets it to
	/// zero, every later step leaves it at zero, so all remaining pauses are skipped until the
	/// WaitTime setter gives it a nonzero value again.
	/// </summary>
	private float m_waitTime = 1.0f; // because we are waiting 1 sec after it this will help to save time

    #region GameObject
    /// <summary>
    /// Holds the gold reward and the rewarded-video block; a loss moves it to local (0,-2,0)
    /// because the social panel above it is hidden.
    /// </summary>
    private GameObject rewardPanel;
    private Vector3 m_rewardPanelPosition;
    /// <summary>
    /// Holds the share buttons and is shown only on a win.
    /// </summary>
    private GameObject socialPanel;
    #endregion

    #region Buttons_GameObjects
    private UIButton m_continueButton;
    private UIButton m_retryButton;
    /// <summary>
    /// The continue button inside the "lose" group, shown together with retry when a loss sequence
    /// ends; m_continueButton is used on a win.
    /// </summary>
    private UIButton m_continue2Button;
    private UIButton m_facebookButton;
    private UIButton m_twitterButton;
    /// <summary>
    /// Hidden at setup, and Twitter takes its x position, but SharedVideoUsingEveryplay still dims
    /// and relabels it.
    /// </summary>
    private UIButton m_everyplay_share_button;
    #endregion

    #region TextMesh
    private SpriteText m_shareRewardText;
    private SpriteText m_facebookShareText;
    private SpriteText m_twitterTweetText;
    private SpriteText m_everyplayShareText;
    #endregion

    #region Core_Logic
    /// <summary>
    /// Wraps the player's card transform so SetPlayerAndOpponentImage can put the selected robot's
    /// image on it.
    /// </summary>
    private RobotDataFightResult m_playerData;
    private RobotDataFightResult m_opponentData;
    #endregion

    #region Particles
    /// <summary>
    /// Cross over the player's card, shown after a loss; m_opponentCross is shown after a win.
    /// </summary>
    private GameObject m_playerCross;
    private GameObject m_opponentCross;
    #endregion

    private GameObject m_victoryImage;
    private GameObject m_defeatImage;

    /// <summary>
    /// False from ShowScreen until the win or loss coroutine reaches its end and reveals the exit
    /// buttons.
    /// </summary>
    private bool m_bIsTransitionComplete;

    /// <summary>
    /// Base gold for this fight: zeroed in ShowScreen, set in SetQuickFightResult, and paid in the
    /// coroutine only when greater than zero.
    /// </summary>
    private int m_iFightWinGoldReward;

    /// <summary>
    /// Counter widget for the gold amount; its text is replaced with the base-plus-bonus string
    /// once the payout finishes.
    /// </summary>
    private NumberCounting m_fightWinGoldReward;

    private GameObject m_earnGem;
    private UIButton m_watchVideoBtn;
    private eVideoAdType m_rewardedVideoAdType;

    /// <summary>
    /// Set by WatchVideoDelegate; it suppresses the interstitial on continue and tells
    /// UpdateAfterWatchVideo to show the gem reward.
    /// </summary>
    private bool m_isWatchVideoClicked;

    /// <summary>
    /// Gold paid per rewarded share, computed in SetShareFightAmount each time the screen opens.
    /// </summary>
    private int m_shareReward;

    #endregion

    #region UNITY_CALLBACKS

    protected override void Awake()
    {
        base.Awake();

        // Caching and delegate wiring happen once per object here, not in ShowScreen, so reopening
        // the screen doesn't add the callbacks again.
        GetAllHandler();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

		// Any touch while the screen is active fast-forwards the result animation by removing the
		// pauses still to come.
		if (Input.touchCount > 0) 
		{	
			m_waitTime = 0f;
		}
    }

    #endregion

    #region PUBLIC_FUNCTIONS

    /// <summary>
    /// <para>This is a basic initialisation method for fight result page</para>
    /// </summary>
    public void GetAllHandler()
    {
        #region GameObject
        // Every lookup below assumes this exact child hierarchy; a renamed or missing child makes
        // Find return null and the following gameObject or GetComponent access throws.
        rewardPanel = transform.Find("fightresult/panel_2").gameObject;
        m_rewardPanelPosition = rewardPanel.transform.localPosition;
        socialPanel = transform.Find("fightresult/panel_3").gameObject;
        m_victoryImage = transform.Find("fightresult/panel_1/victory_image").gameObject;
        m_defeatImage = transform.Find("fightresult/panel_1/defeat_image").gameObject;
        #endregion

        #region Buttons_GameObjects
        m_continueButton = transform.Find("fightresult/continue_button").GetComponent<UIButton>();
        m_continue2Button = transform.Find("fightresult/lose/continue_button").GetComponent<UIButton>();
        m_retryButton = transform.Find("fightresult/lose/retry_button").GetComponent<UIButton>();
        m_facebookButton = transform.Find("fightresult/panel_3/facebook_button").GetComponent<UIButton>();
        m_twitterButton = transform.Find("fightresult/panel_3/twitter_button").GetComponent<UIButton>();
        m_everyplay_share_button = transform.Find("fightresult/panel_3/everyplay_share_button").GetComponent<UIButton>();
        #endregion

        #region TextMesh
        m_shareRewardText = transform.Find("fightresult/panel_3/share_amount_text").GetComponent<SpriteText>();
        m_facebookShareText = transform.Find("fightresult/panel_3/facebook_button/share_text").GetComponent<SpriteText>();
        m_twitterTweetText = transform.Find("fightresult/panel_3/twitter_button/tweet_text").GetComponent<SpriteText>();
        m_everyplayShareText = transform.Find("fightresult/panel_3/everyplay_share_button/share_text").GetComponent<SpriteText>();
        #endregion

        #region Core_Logic
        Transform PlayerCardTransform = base.transform.Find("fightresult/panel_1/player_card");
        m_playerData = new RobotDataFightResult(PlayerCardTransform);

        Transform opponentCardTransform = base.transform.Find("fightresult/panel_1/opponent_card");
        m_opponentData = new RobotDataFightResult(opponentCardTransform);
        #endregion

        #region Particles
        m_playerCross = transform.Find("fightresult/panel_1/player_card/cross").gameObject;
        m_opponentCross = transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;
        #endregion

        #region GUI
        m_fightWinGoldReward = transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
        // The counter draws this prefix glyph before the number, the same one the bonus text adds
        // later.
        m_fightWinGoldReward.Prefix = "∞ ";        
        #endregion

        #region Watch_free_video
        m_watchVideoBtn = transform.Find("fightresult/panel_2/earn_gem/watch_video_btn").GetComponent<UIButton>();
        m_earnGem = transform.Find("fightresult/panel_2/earn_gem").gameObject;
        #endregion

        #region BUTTONS_CALLBACKS
        m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
		m_continue2Button.SetValueChangedDelegate(ContinueButtonDelegate);
        m_retryButton.SetValueChangedDelegate(RetryButtonDelegate);
        m_facebookButton.SetValueChangedDelegate(FacebookButtonDelegate);
        m_twitterButton.SetValueChangedDelegate(TwitterButtonDelegate);

        // Moves Twitter onto the Everyplay button's x coordinate so it fills that slot once the
        // Everyplay button is hidden below.
        m_twitterButton.transform.position = new Vector3(
            m_everyplay_share_button.transform.position.x,
            m_twitterButton.transform.position.y,
            m_twitterButton.transform.position.z
            );

        m_everyplay_share_button.gameObject.SetActive(false);

        // The Everyplay button gets no delegate here, so it stays inert even if shown.
        m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);

        #endregion 
    }

    /// <summary>
    /// The immidiate argument is not used; the screen always appears at once, and its contents are
    /// revealed by the coroutine started in ShowFightInfo.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        gameObject.SetActive(true);

        // Counts every time the result screen opens in this session, win or loss.
        ++Globals.FightCountInSession;

        // The reward must be zero before ShowFightInfo; SetQuickFightResult then sets it for WIN
        // or LOOSE, and any other result leaves it at zero so nothing is paid.
        m_iFightWinGoldReward = 0;
        m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;

        m_bIsTransitionComplete = false;
        m_isWatchVideoClicked = false;
        m_watchVideoBtn.gameObject.SetActive(true);

        ShowFightInfo();

        //Logic to show free video reward
        if (!CustomHeyzap.RewardedVideoAdAvailable())
        {
            m_earnGem.SetActive(false);
        }
        else
        {
            m_earnGem.SetActive(true);
            m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Empty;
        }
    }

    /// <summary>
    /// Always succeeds and hides without a transition, whatever immidiate is.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        gameObject.SetActive(false);

        return true;
    }
    
    /// <summary>
    /// Only refreshes the video-reward block; the rest of the screen is rebuilt in ShowScreen.
    /// </summary>
    public void UpdateScreen() 
    {
        UpdateAfterWatchVideo();
    }

    public string BackScreenName() 
    {
        return "MapScreen";
    }
    #endregion

    #region PRIVATE_FUNCTIONS

    /// <summary>
    /// Mthod to show fight result information
    /// </summary>
    private void ShowFightInfo()
    {
        // These setters must run before the coroutine starts, since SetQuickFightResult provides
        // the gold amount that the coroutine pays.
        SetShareFightAmount();
        SetPlayerAndOpponentImage();
        SetQuickFightResult();

        m_playerCross.SetActive(false);
        m_opponentCross.SetActive(false);

        // All exit buttons start hidden; only the coroutine's last step reveals the right ones, so
        // a result other than WIN or LOOSE leaves none visible.
        m_continueButton.gameObject.SetActive(false);
        m_continue2Button.gameObject.SetActive(false);
        m_retryButton.gameObject.SetActive(false);

        if (Globals.FightResult == eFightResult.WIN)
        {
            // Started by name, so it runs across frames while this method returns at once.
            StartCoroutine("ShowWinItems");

            // The level is zero-padded to three digits, so level 7 posts "league_node_007"; a win
            // posts 1 and a loss posts -1.
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "fight_type_quick_fight_v1",
                "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"),
                "win",
                1
                );
        }
        else if (Globals.FightResult == eFightResult.LOOSE)
        {
            StartCoroutine("ShowLooseItems");

            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                "fight_type_quick_fight_v1",
                "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"),
                "loss",
                -1
                );
        }
    }

    /// <summary>
    /// <para> Coroutine for loose effects</para>
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowLooseItems()
    {
		if (m_waitTime != 0f) 
		{
			m_waitTime = 1.5f;
		}
        yield return new WaitForSeconds(m_waitTime);

        m_playerCross.SetActive(true);

		if (m_waitTime != 0f) 
		{
			m_waitTime = 1.0f;
		}
        yield return new WaitForSeconds(m_waitTime);

		if (m_iFightWinGoldReward > 0)
        {
			if (m_waitTime != 0f) 
			{
				m_waitTime = 0.5f;
			}
            yield return new WaitForSeconds(m_waitTime);
            // Starts the counter toward the base amount; gold is credited to the balance at the
            // same moment, not when the count finishes.
            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "quick_fight_reward", m_iFightWinGoldReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "quick_fight_reward", m_iFightWinGoldReward);

            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "Quick Fight Reward");

            // Refreshes the balance display so it already shows the base gold just added.
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
			if (m_waitTime != 0f) 
			{
				m_waitTime = 1.0f;
			}
            yield return new WaitForSeconds(m_waitTime);
            // Puts the counter on the final value before its text is overwritten with the
            // base-plus-bonus string.
            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;


            // Bonus is the base times the summed coin-card bonus, rounded down. With 300 base gold
            // and a 0.1 bonus the player gets 30 more, shown as "300" followed by " +30".
            int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
            UserData.Instance.BalanceCurrency.AddGold(bonusReward);
            // A custom format with only # digits prints nothing for zero (" +"), so a zero bonus
            // uses the literal " +0" instead.
            if (bonusReward == 0)
            {
                // The Color is concatenated as its RGBA text, acting as an inline color code so
                // the bonus part is drawn in orange.
                m_fightWinGoldReward.GetComponent<SpriteText>().Text =
                    "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + new Color(0.9f, 0.44f, 0f, 1f) + bonusReward.ToString(" +0");
            }
            else
            {
                m_fightWinGoldReward.GetComponent<SpriteText>().Text =
                    "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + new Color(0.9f, 0.44f, 0f, 1f) + bonusReward.ToString(" +###,###,###");
            }
        }

        m_continue2Button.gameObject.SetActive(true);
        m_retryButton.gameObject.SetActive(true);

        // Buttons appear before this flag flips, and both happen only after every pause has
        // elapsed or been skipped.
        m_bIsTransitionComplete = true;
        
        // Ad-network call made only at the end of a loss sequence.
        CustomTapjoy.Instance.ShowStageFailed();
    }


    /// <summary>
    /// <para> Coroutine for win effects</para>
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowWinItems()
    {
		if (m_waitTime != 0f) 
		{
			m_waitTime = 1.5f;
		}
        yield return new WaitForSeconds(m_waitTime);

        m_opponentCross.SetActive(true);

		if (m_waitTime != 0f) 
		{
			m_waitTime = 1.0f;
		}
        yield return new WaitForSeconds(m_waitTime);

		if (m_iFightWinGoldReward > 0)
        {
			if (m_waitTime != 0f) 
			{
				m_waitTime = 0.5f;
			}
            yield return new WaitForSeconds(m_waitTime);
            m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
            // The base gold is credited when the count-up starts; the coin-card bonus is credited
            // separately after the next pause.
            UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "quick_fight_reward", m_iFightWinGoldReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "quick_fight_reward", m_iFightWinGoldReward);
            
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "Quick Fight Reward");
            
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
			if (m_waitTime != 0f) 
			{
				m_waitTime = 1.0f;
			}
            yield return new WaitForSeconds(m_waitTime);
            m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;

            // Same rounding-down bonus as on a loss: base times coin-card bonus, credited on top
            // of the base gold.
            int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
            UserData.Instance.BalanceCurrency.AddGold(bonusReward);
            if (bonusReward == 0)
            {
                m_fightWinGoldReward.GetComponent<SpriteText>().Text =
                    "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + new Color(0.9f, 0.44f, 0f, 1f) + bonusReward.ToString(" +0");
            }
            else
            {
                m_fightWinGoldReward.GetComponent<SpriteText>().Text =
                    "∞ " + m_iFightWinGoldReward.ToString("###,###,###") + new Color(0.9f, 0.44f, 0f, 1f) + bonusReward.ToString(" +###,###,###");
            }
        }

        // On a win only this continue button appears; retry and the lose-group continue stay
        // hidden.
        m_continueButton.gameObject.SetActive(true);

        m_bIsTransitionComplete = true;
    }

    /// <summary>
    /// <para>Method to set text for FIGHT AGAIN AND WIN</para>
    /// </summary>
    private void SetShareFightAmount()
    {
        // Scales the configured share reward by progression tier. Integer division gives level/15,
        // clamped to 1..4: level 10 gives 0 and is raised to x1, level 40 gives x2, and level 90
        // gives 6, capped at x4.
        m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.QUICK_FIGHT_RESULT_SHARE);
        m_shareReward = m_shareReward * Mathf.Clamp(PlayerProgression.Instance.CurrentProgressionLevel / 15, 1, 4);
        // The localized text must contain a {0} placeholder, which receives the prefix glyph
        // followed by the amount.
        m_shareRewardText.Text = string.Format(GetTextById("share_amount_text"), "∞ " + m_shareReward);
    }
    
    /// <summary>
    /// <para>This method will set robots images on fight screen</para>
    /// </summary>
    private void SetPlayerAndOpponentImage()
    {
        m_playerData.SetPlayerImage(UserData.Instance.SelectedRobotName);

        // Only the first opponent in the squad is shown, so OpponentSquad must hold at least one
        // entry.
        m_opponentData.SetPlayerImage(Globals.OpponentSquad[0].Name);
    }

    /// <summary>
    /// <para> Method to set fight result statistics</para>
    /// </summary>
    private void SetQuickFightResult()
    {
        // WIN and LOOSE are the only handled cases; any other value leaves both result images and
        // the reward untouched.
        switch(Globals.FightResult)
        {
            case eFightResult.LOOSE:
                //sfx
                if (UISFXHelper.uiSfxDict.Count > 0) {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                
                m_victoryImage.SetActive(false);
                m_defeatImage.SetActive(true);

                m_defeatImage.GetComponent<Animation>().Play();
                socialPanel.SetActive(false);
                // With the social panel hidden, the reward panel is moved to this local position.
                rewardPanel.transform.localPosition = new Vector3(0, -2, 0);

                // A loss pays 5% of the current map node's win reward and a win pays 30%;
                // Convert.ToInt32 rounds to the nearest integer. A node reward of 1000 gives 50
                // gold on a loss and 300 on a win.
                m_iFightWinGoldReward = System.Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].FightWinReward * 0.05f);
                
                break;
            case eFightResult.WIN:
                //sfx
                if (UISFXHelper.uiSfxDict.Count > 0) {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
                }
                    
                m_victoryImage.SetActive(true);
                m_defeatImage.SetActive(false);
                
                m_victoryImage.GetComponent<Animation>().Play();
                socialPanel.SetActive(true);
                rewardPanel.transform.localPosition = m_rewardPanelPosition;

                m_iFightWinGoldReward = System.Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].FightWinReward * 0.30f);
                break;
        }

    }

    /// <summary>
    /// <para>This is button delegate which is called when we are clicked on continue button</para>
    /// </summary>
    /// <param Name="obj"></param>
    private void ContinueButtonDelegate(IUIObject obj)
    {
        // The interstitial is considered only after the first-time tutorial, when non-incentive
        // ads are allowed and no rewarded video was started on this screen; the fight counter is
        // bumped here even when no ad is ready.
        if (FTUE.Instance.IsFTUEComplete && !Globals.IsNonIncentiveAdsDisabled && !m_isWatchVideoClicked)
		{
			++Globals.CurrentFightCount;
			if (CustomHeyzap.InterstitialAdAvailable())
			{
				CustomHeyzap.ShowInterstitialAd();
			}
		}


        //sfx
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Switches to the map first; NPCNotifaction then raises its taunt or suggestion over the
        // map.
        MenuControllerObject.ShowMenuScreen("MapScreen");

        NPCNotifaction();
    }
    /// <summary>
    /// <para>Runs the continue button action from outside the screen</para>
    /// </summary>
    public void ContinueButton() 
    {
        // Reuses the tap handler and passes the main continue button as the sender, which the
        // handler ignores.
        ContinueButtonDelegate(m_continueButton);
    }


    /// <summary>
    /// After a win, raises NonLeagueFightWinCount. From the third such win on, a random roll of 1
    /// to 99 below 60 (59 of 99 outcomes) shows a boss taunt and resets the count; otherwise the
    /// rate/upgrade/research/buy suggestion appears directly. Losses do nothing here.
    /// </summary>
    private void NPCNotifaction() 
    { 
        // The opponent is read from the current map node, not from Globals.OpponentSquad, so the
        // taunt matches the league boss.
        RobotInfo opponentRobotInfo = new RobotInfo(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].OpponentRobotName);
        // Enum.Parse throws if the robot's faction string isn't an exact eFactionType member name.
        eFactionType opponentFaction = (eFactionType)System.Enum.Parse(typeof(eFactionType), opponentRobotInfo.Faction);

        if (Globals.FightResult == eFightResult.WIN) 
        { 
            Globals.NonLeagueFightWinCount++;

            if (Globals.NonLeagueFightWinCount >= 3)
			{
                if (Random.Range(1, 100) < 60) 
                {
                    // Builds a localization key such as
                    // "<generation>_<faction>_returntoleague_taunt1"; with integer arguments,
                    // Random.Range(1, 3) returns 1 or 2.
                    string strMessage = opponentRobotInfo.Generation.ToLower() + "_" + opponentRobotInfo.Faction.ToLower() + "_" + "returntoleague_taunt" + Random.Range(1, 3).ToString();

                    if (strMessage != string.Empty)
                    {
                        string OpponentChallengerName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].BossName;

                        // The suggestion is handed to the NPC call as its callback rather than
                        // called here, so it is tied to the taunt instead of running alongside it.
                        NPCManager.ShowNPCSupportCharacter(GetTextById("npc_" + OpponentChallengerName + "_name"), GetTextById(strMessage), OpponentChallengerName, delegate()
                        {
                            MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
                        });
                    }

                    // The count resets only when the taunt branch is taken, so a failed roll
                    // leaves it at three or more and the next win rolls again.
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
    }

	/// <summary>
	/// Method called when Facebook button is clicked
	/// </summary>
	/// <param name="obj">Object clicked</param>
	private void FacebookButtonDelegate(IUIObject obj)
	{	
        //sfx
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        } 
        
        // Only carrier data or local-area reachability counts as online; any other state shows the
        // no-internet popup.
        if (
            Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
            Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
            )
        {
            // Without a valid session this tap only starts the login; no post is made and no
            // reward is paid until ShareResultOnFacebook is called.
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
            GenericPopup.ShowPopup(
                               GetTextById("no_internet_heading"),
                               GetTextById("no_internet_msg"),
                               string.Empty,
                               GetTextById("ok_text"),
                               GenericPopup.PopupType.Confirm,
                               delegate(string status2) {
                //sfx
                if (UISFXHelper.uiSfxDict.Count > 0) {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            }
                           );            
        }
	}
	
	/// <summary>
	/// Method called when Twitter button is clicked
	/// </summary>
	/// <param name="obj">Object clicked</param>
	private void TwitterButtonDelegate(IUIObject obj)
	{
        //sfx
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        } 
        
        if (
            Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
            Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
            )
        {
            // The click is logged only when a session already exists; a login attempt isn't
            // logged.
            if(TwitterScript.Instance.IsSessionValid()) 
            {
                CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
                    "user_activity_clicks",
                    "result_screen",
                    "result_twitter_tweet",
                    0 //default value for n
                    );

                TweetResultOnTwitter();
            }
            else
            {
                TwitterScript.Instance.TwitterLogin();
            }
        }
        else
        {
            GenericPopup.ShowPopup(
                               GetTextById("no_internet_heading"),
                               GetTextById("no_internet_msg"),
                               string.Empty,
                               GetTextById("ok_text"),
                               GenericPopup.PopupType.Confirm,
                               delegate(string status2)
                {
                    //sfx
                    if (UISFXHelper.uiSfxDict.Count > 0) {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    } 
                }
                           );
        }
    
	}

	/// <summary>
	/// Posts the fight result on Facebook and grants the share reward
	/// </summary>
	public void ShareResultOnFacebook()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V(
            "user_activity_clicks", 
            "result_screen", 
            "result_fb_share",
            0 //default value for n
            );

		// Integer Random.Range excludes its upper bound, so one of message variants 1 to 4 is
		// chosen, and the same number selects both heading and body.
		int randomMsg = 	Random.Range(1, 5);
		string strHeading = GetTextById("fb_result_share_heading_id_" + randomMsg);
		string strDescription = string.Format(GetTextById("fb_result_share_msg_id_" + randomMsg), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName), GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
		
		FacebookScript.Instance.PostResult(strHeading, strDescription, UserData.Instance.SelectedRobotName, Globals.OpponentSquad[0].Name);
		
		// Disables and dims the button and its label to 20% alpha so the share can't be repeated
		// while this screen is open.
		m_facebookButton.controlIsEnabled = false;
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r,m_facebookButton.color.g,m_facebookButton.color.b,0.2f));
		m_facebookShareText.SetColor(new Color(m_facebookShareText.color.r,m_facebookShareText.color.g,m_facebookShareText.color.b,0.2f));
		m_facebookShareText.Text = GetTextById("fb_shared_text");

		// The count is raised before the check, so DoPlayerGetReward judges the share that
		// includes this one; when it refuses, the player gets a no-reward popup instead of gold.
		ShareManager.Instance.FacebookResultShareCount++;
		if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookResultShareCount))
		{
			// Expects a CoinCollectionVFX child under the button; if it is missing, GetComponent
			// is called on null and throws before the gold is added.
			ParticleSystem p = m_facebookButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			p.Play();
			
			// Pays the level-scaled amount set in SetShareFightAmount when this screen opened.
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "fb_result_share", m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_result_share", m_shareReward);
            
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Result Share");
            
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
                            delegate(string status2) {
                    //sfx
                    if (UISFXHelper.uiSfxDict.Count > 0) {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    } 
                }
                           );	
		}
    }
	
	private void EveryplayShareVideoDelegate (IUIObject obj)
	{
	}
	

    /// <summary>
	/// This callback is clled when retry button is clicked.
	/// </summary>
	/// <param name="obj">Button</param>
	private void RetryButtonDelegate(IUIObject obj)
	{
        // Returns to the map and then opens the quick-fight popup, so retrying goes through that
        // popup rather than starting a fight from here.
        MenuControllerObject.ShowMenuScreen("MapScreen");
        MenuControllerObject.ShowPopupScreen("QuickFightPopup");
    }

    /// <summary>
    /// This callback is called when watch Video clicked.
    /// </summary>
    /// <param name="obj">Button</param>
    private void WatchVideoDelegate(IUIObject obj)
    {  
        // Set before any availability or network check, so even a tap that shows no ad counts as a
        // video click for the continue and UpdateScreen logic.
        m_isWatchVideoClicked = true;

        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "result_screen", "gem_watch_video", 0);

        // The "shown" event is posted on every tap, before it is known whether an ad will actually
        // play.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "shown", Utility.NetworkStatus, 0);

		if (Utility.NetworkAvailability) 
		{
            // When online but no rewarded ad is ready, the tap does nothing visible.
            if (CustomHeyzap.RewardedVideoAdAvailable())
            {
                CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
            }
		}
		else 
		{
            GenericPopup.ShowPopup(
				GetTextById("no_internet_heading"),
				GetTextById("no_internet_msg"),
				string.Empty,
				GetTextById("ok_text"),
				GenericPopup.PopupType.Confirm, 
                       delegate(string status2) {
                    //sfx
                    if (UISFXHelper.uiSfxDict.Count > 0) {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    } 
                }
                );
		}
    }

    /// <summary>
    /// This method is called when we enter from video to reward screen.
    /// </summary>
    private void UpdateAfterWatchVideo()
    {   
        // Does nothing until the watch-video button has been tapped on this object.
        if (m_isWatchVideoClicked)
        {
            m_watchVideoBtn.gameObject.SetActive(false);
            // Shows the configured gem reward followed by the gem glyph in place of the hidden
            // button.
            m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format("{0} {1}", Globals.WatchVideoGemReward, "‰ ");
        }
    }
	#endregion

	/// <summary>
	/// Getter and setter of the wait time between result animation steps
	/// </summary>
	public float WaitTime
	{
		// Setting zero skips every remaining pause of a running result coroutine; a nonzero value
		// brings the pauses back, because each step only rewrites the time while it is nonzero.
		get{return m_waitTime;}
		set{m_waitTime = value;}
	}

	/// <summary>
	/// Same disable, dim and reward flow as the Facebook share, but with its own Everyplay share
	/// count deciding whether gold is paid.
	/// </summary>
	public void SharedVideoUsingEveryplay()
	{
		m_everyplay_share_button.controlIsEnabled = false;
		m_everyplay_share_button.SetColor(new Color(m_everyplay_share_button.color.r,m_everyplay_share_button.color.g,m_everyplay_share_button.color.b,0.2f));
		m_everyplayShareText.SetColor(new Color(m_everyplayShareText.color.r,m_everyplayShareText.color.g,m_everyplayShareText.color.b,0.2f));
		m_everyplayShareText.Text = GetTextById("fb_shared_text"); 
		
		// Each network keeps a separate share count, so a Facebook share doesn't affect whether an
		// Everyplay share is rewarded.
		ShareManager.Instance.EveryplayResultShareCount++;
		if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.EveryplayResultShareCount))
		{
			ParticleSystem p = m_everyplay_share_button.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			p.Play();
			
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "everyplay_share", m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share", m_shareReward);
            
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");
            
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
                                delegate(string status2) {
                                        //sfx
                                        if (UISFXHelper.uiSfxDict.Count > 0) {
                                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                        } 
                                    }
                                );	
		}
	}

	/// <summary>
	/// Tweets the fight result and grants the share reward
	/// </summary>
	public void TweetResultOnTwitter()
	{
		// One of tweet variants 1 to 4 is picked, filled with the localized names of the player's
		// robot and the first opponent.
		string strTweet = string.Format(GetTextById("twitter_result_share_id_" + Random.Range(1, 5)), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName), GetTextById("robot_name_" +  Globals.OpponentSquad[0].Name));

		TwitterScript.Instance.TweetResult(strTweet);
		
		// Disables and dims the Twitter button and its label to 20% alpha so the tweet can't be
		// sent twice from this screen.
		m_twitterButton.controlIsEnabled = false;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r,m_twitterButton.color.g,m_twitterButton.color.b,0.2f));
		m_twitterTweetText.SetColor(new Color(m_twitterTweetText.color.r,m_twitterTweetText.color.g,m_twitterTweetText.color.b,0.2f));
		m_twitterTweetText.Text = GetTextById("twitter_twitted_text");
		
		// The Twitter count is raised before DoPlayerGetReward is asked, the same order as the
		// other share methods.
		ShareManager.Instance.TwitterResultShareCount++;
		if (ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterResultShareCount))
		{
			ParticleSystem p = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			p.Play();
			
			// Pays the same level-scaled share amount as the Facebook and Everyplay shares.
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "tweet_result", m_shareReward);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share", m_shareReward);
        
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "EveryPlay Share");
        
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
                                delegate(string status2) {
                                        //sfx
                                        if (UISFXHelper.uiSfxDict.Count > 0) {
                                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                        } 
                                    }
                                );	
		}
	}
}
