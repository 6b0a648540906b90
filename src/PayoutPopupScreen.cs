/*
 * Drives a popup that shows the salary payout: an accumulated amount with a collect button, plus
 * two mission cards for generation rate and storage capacity. Awake runs GetAllHandler, which
 * finds every child widget by path, wires the button delegates and loads the saved card states;
 * ShowScreen and UpdateScreen depend on those fields being set first. UpdateScreen is the central
 * refresh: it rebuilds both cards from SalaryPayoutSystem and player progress, and each button
 * handler calls it again once its card has finished reappearing. During the
 * INTRODUCE_CHAMPIONSHIP_FUND tutorial stage, the other buttons are locked and arrows steer the
 * player to collect and then close.
 */
using UnityEngine;

public class PayoutPopupScreen : PopupBase , IMenuScreen
{
    // screen objects
    private UIButton m_trans;
    private UIButton m_closeButton;

    /// <summary>
    /// Public, but GetAllHandler overwrites it with the particle system found under the collect
    /// button, so any value assigned in the inspector is replaced.
    /// </summary>
    public ParticleSystem salaryCollectionVFX;

    // missions
    private ReappearEffect m_generationRateRE;
    private ReappearEffect m_storageCapacityRE;

    // details
    private NumberCounting m_generationRateNC;
    private NumberCounting m_storageCapacityNC;
    private SpriteText m_salaryAccumulatedVal;
    private UIButton m_collectButton;

    // generation rate
    private SpriteText m_generationRateMission;
    private SpriteText m_generationRateReward;
    private SpriteText m_generationRateMissionSkipVal;
    private UIButton m_generationRateMissionSkipButton;
    private UIButton m_generationRateMissionDoneButton;
    /// <summary>
    /// Container objects whose visibility is switched by SetGenerationRateState; each holds the
    /// button whose collider the handlers turn off.
    /// </summary>
    private GameObject m_generationRateSkip;
    private GameObject m_generationRateDone;

    // storage capacity
    private SpriteText m_storageCapacityMission;
    private SpriteText m_storageCapacityReward;
    private SpriteText m_storageCapacityMissionSkipVal;
    private UIButton m_storageCapacityMissionSkipButton;
    private UIButton m_storageCapacityMissionDoneButton;
    private GameObject m_storageCapacitySkip;
    private GameObject m_storageCapacityDone;

    private UIProgressBar m_generationRateMissionProgressBar;
    private UIProgressBar m_storageCapacityMissionProgressBar;

    private SpriteText m_generationRateBarValue;
    private SpriteText m_storageCapacityBarValue;


    // ftue
    private GameObject m_salaryCollectArrow;
    private GameObject m_cancelButtonArrow;

    private const string Key_GenerationRateState = "GenerationRateState";
    /// <summary>
    /// Assigning this saves the state under Key_GenerationRateState and refreshes the skip/done
    /// visuals immediately, so every assignment costs a pref write plus a UI toggle.
    /// </summary>
    public eMissionState GenerationRateState
    {
        get { return m_eGRState; }
        set
        {
            m_eGRState = value;
            CustomPlayerPref.SetInt(Key_GenerationRateState, (int)m_eGRState);
            SetGenerationRateState();
        }
    }

    private const string Key_StorageCapacityState = "StorageCapacityState";
    /// <summary>
    /// Same pattern as GenerationRateState: each assignment persists the value and calls
    /// SetStorageCapacityState.
    /// </summary>
    public eMissionState StorageCapacityState
    {
        get { return m_eSCState; }
        set
        {
            m_eSCState = value;
            CustomPlayerPref.SetInt(Key_StorageCapacityState, (int)m_eSCState);
            SetStorageCapacityState();
        }
    }

    /// <summary>
    /// Backing fields; GetAllHandler loads them directly from prefs, so loading neither re-saves
    /// nor touches the UI.
    /// </summary>
    private eMissionState m_eGRState;
    private eMissionState m_eSCState;

    /// <summary>
    /// Time stamp that UpdateScreen sets one second ahead of Time.time and Update compares against
    /// before rewriting the salary text.
    /// </summary>
    private float tempTime = 0;

    private void Awake()
    {
        base.Awake();

        // Widget lookup and delegate wiring happen here rather than in Start, so the fields exist
        // before any ShowScreen call.
        GetAllHandler();
    }

    // Use this for initialization
    private void Start()
    {
        base.Start();
    }

    private void Update()
    {
        base.Update();

        if (tempTime > Time.time)
        {
            m_salaryAccumulatedVal.Text = "∞ " + SalaryPayoutSystem.Instance.SalaryAccumulated.ToString();
            tempTime = Time.time + 1f;
        }
    }

    /// <summary>
    /// Every path passed to transform.Find must match the prefab hierarchy; if a child is missing,
    /// Find returns null and the chained GetComponent or gameObject access throws.
    /// </summary>
    public void GetAllHandler()
    {
        base.GetAllHandler();

        // screen objects
        m_trans = transform.Find("payout/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("payout/bg/close_button").GetComponent<UIButton>();

        // missions
        m_generationRateRE = transform.Find("payout/missions/generation_rate").GetComponent<ReappearEffect>();
        m_storageCapacityRE = transform.Find("payout/missions/storage_capacity").GetComponent<ReappearEffect>();

        // details
        m_generationRateNC = transform.Find("payout/details/generation_rate_val").GetComponent<NumberCounting>();
        m_storageCapacityNC = transform.Find("payout/details/storage_capacity_val").GetComponent<NumberCounting>();
        m_salaryAccumulatedVal = transform.Find("payout/details/collect/collect_val").GetComponent<SpriteText>();
        m_collectButton = transform.Find("payout/details/collect/collect_button").GetComponent<UIButton>();

        // generation rate mission
        m_generationRateMission = transform.Find("payout/missions/generation_rate/gr_mission_text").GetComponent<SpriteText>();
        m_generationRateReward = transform.Find("payout/missions/generation_rate/gr_mission_reward").GetComponent<SpriteText>();
        m_generationRateMissionSkipVal = transform.Find("payout/missions/generation_rate/skip/skip_button/skip_val").GetComponent<SpriteText>();
        m_generationRateMissionSkipButton = transform.Find("payout/missions/generation_rate/skip/skip_button").GetComponent<UIButton>();
        m_generationRateMissionDoneButton = transform.Find("payout/missions/generation_rate/done/done_button").GetComponent<UIButton>();
        m_generationRateSkip = transform.Find("payout/missions/generation_rate/skip").gameObject;
        m_generationRateDone = transform.Find("payout/missions/generation_rate/done").gameObject;

        // storage capacity mission
        m_storageCapacityMission = transform.Find("payout/missions/storage_capacity/sc_mission_text").GetComponent<SpriteText>();
        m_storageCapacityReward = transform.Find("payout/missions/storage_capacity/sc_mission_reward").GetComponent<SpriteText>();
        m_storageCapacityMissionSkipVal = transform.Find("payout/missions/storage_capacity/skip/skip_button/skip_val").GetComponent<SpriteText>();
        m_storageCapacityMissionSkipButton = transform.Find("payout/missions/storage_capacity/skip/skip_button").GetComponent<UIButton>();
        m_storageCapacityMissionDoneButton = transform.Find("payout/missions/storage_capacity/done/done_button").GetComponent<UIButton>();
        m_storageCapacitySkip = transform.Find("payout/missions/storage_capacity/skip").gameObject;
        m_storageCapacityDone = transform.Find("payout/missions/storage_capacity/done").gameObject;

        m_generationRateMissionProgressBar = transform.Find("payout/missions/generation_rate/mission_bar").GetComponent<UIProgressBar>();
        m_storageCapacityMissionProgressBar = transform.Find("payout/missions/storage_capacity/mission_bar").GetComponent<UIProgressBar>();

        m_generationRateBarValue = transform.Find("payout/missions/generation_rate/gr_missions").GetComponent<SpriteText>();
        m_storageCapacityBarValue = transform.Find("payout/missions/storage_capacity/sc_missions").GetComponent<SpriteText>();

        // ftue
        m_salaryCollectArrow = transform.Find("payout/arrow").gameObject;
        m_cancelButtonArrow = transform.Find("payout/arrow_close").gameObject;

        // Both m_trans and the close button route to CloseButtonDelegate, so any tutorial logic in
        // that handler runs whichever one is tapped.
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);

        m_collectButton.SetValueChangedDelegate(CollectButtonDelegate);
        m_generationRateMissionSkipButton.SetValueChangedDelegate(GRMSkipButtonDelegate);
        m_storageCapacityMissionSkipButton.SetValueChangedDelegate(SCMSkipButtonDelegate);
        m_generationRateMissionDoneButton.SetValueChangedDelegate(GRMDoneButtonDelegate);
        m_storageCapacityMissionDoneButton.SetValueChangedDelegate(SCMDoneButtonDelegate);

        // The stored int defaults to 0 when no key exists and is cast to eMissionState without a
        // range check.
        int _stage = CustomPlayerPref.GetInt(Key_GenerationRateState, 0);
        m_eGRState = (eMissionState)_stage;

        int _status = CustomPlayerPref.GetInt(Key_StorageCapacityState, 0);
        m_eSCState = (eMissionState)_status;

        // Replaces any inspector-assigned particle system with the one under the collect button.
        salaryCollectionVFX = (transform.Find("payout/details/collect/collect_button/CoinCollectionVFX").GetComponent<ParticleSystem>());
    }

    /// <summary>
    /// The order matters here. The counters are set to the current system values before
    /// UpdateScreen, and arrows are reset and collect re-enabled before CallFTUE, so CallFTUE can
    /// then lock buttons again for the tutorial.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
        m_generationRateNC.CurrentNumber = SalaryPayoutSystem.Instance.GererationRate;
        m_storageCapacityNC.CurrentNumber = SalaryPayoutSystem.Instance.StorageCapacity;
        UpdateScreen();

        // ftue
        m_salaryCollectArrow.SetActive(false);
        m_cancelButtonArrow.SetActive(false);
        m_collectButton.controlIsEnabled = true;
        CallFTUE();
    }

    /// <summary>
    /// The collect button is deliberately left out of ButtonControl, so in this stage collecting is
    /// the only enabled action and the arrow points at it.
    /// </summary>
    public void CallFTUE()
    {
        if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND)
        {
            // not close
            ButtonControl(false);
            m_salaryCollectArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Toggles close, background, skip and done buttons together; the collect button is managed
    /// separately by ShowScreen and CollectButtonDelegate.
    /// </summary>
    public void ButtonControl(bool enable)
    {
        m_trans.controlIsEnabled = enable;
        m_closeButton.controlIsEnabled = enable;
        m_generationRateMissionSkipButton.controlIsEnabled = enable;
        m_storageCapacityMissionSkipButton.controlIsEnabled = enable;
        m_generationRateMissionDoneButton.controlIsEnabled = enable;
        m_storageCapacityMissionDoneButton.controlIsEnabled = enable;
    }

    /// <summary>
    /// Always reports success. After hiding, it asks the user data screen to re-evaluate its payout
    /// and achievement badges, since collecting or claiming here may change them.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);

        // badge
        MenuControllerObject.UserDataScreenObject.ShowPayoutBadge();
        MenuControllerObject.UserDataScreenObject.ShowAchievementBadge();

        return true;
    }

    /// <summary>
    /// Rebuilds the salary text and both mission cards; the handlers call it after collecting and
    /// after each card's disappear animation, so it must handle any mission index
    /// SalaryPayoutSystem now holds.
    /// </summary>
    public void UpdateScreen()
    {
        base.UpdateScreen();

        // details
        m_salaryAccumulatedVal.Text = "∞ " + SalaryPayoutSystem.Instance.SalaryAccumulated.ToString();
        // Resetting tempTime here starts the one-second window that Update checks.
        tempTime = Time.time + 1f;

        // generation rate card
        if (SalaryPayoutSystem.Instance.GenerationRateMissionIndex < (10))
        {
            int t_TotalStarCount = PlayerProgression.Instance.PlayerTotalStarCount();
            int t_ReqCardCount = SalaryPayoutSystem.Instance.GenerationRateMissionDataArray[SalaryPayoutSystem.Instance.GenerationRateMissionIndex].ConditionValue;

            // The displayed progress is clamped to the requirement. For example, 7 stars against
            // 10 shows "7 / 10" and a bar of 0.7, while 12 stars shows "10 / 10" and a bar of 1.
            if (t_TotalStarCount < t_ReqCardCount)
            {
                m_generationRateBarValue.Text = t_TotalStarCount + " / " + t_ReqCardCount;
                m_generationRateMissionProgressBar.Value = (float)t_TotalStarCount / (float)t_ReqCardCount;
            }
            else
            {
                m_generationRateBarValue.Text = t_ReqCardCount + " / " + t_ReqCardCount;
                m_generationRateMissionProgressBar.Value = (float)t_ReqCardCount / (float)t_ReqCardCount;
            }
								
            // The localized strings are format templates; the condition value and increment value
            // fill their first placeholder.
            m_generationRateMission.Text = string.Format(GetTextById("gr_mission"), SalaryPayoutSystem.Instance.GenerationRateMissionDataArray[SalaryPayoutSystem.Instance.GenerationRateMissionIndex].ConditionValue);
            m_generationRateReward.Text = string.Format(GetTextById("gr_mission_reward"), SalaryPayoutSystem.Instance.GenerationRateMissionDataArray[SalaryPayoutSystem.Instance.GenerationRateMissionIndex].IncrementValue);
            m_generationRateMissionSkipVal.Text = "‰ " + SalaryPayoutSystem.Instance.GenerationRateMissionDataArray[SalaryPayoutSystem.Instance.GenerationRateMissionIndex].SkipPrice.ToString();
            // The state is first forced to SKIP and then raised to DONE when the star total meets
            // the condition, so the saved state always matches the live count after each refresh,
            // at the cost of two saves when done.
            GenerationRateState = eMissionState.SKIP;
            int cardCount = PlayerProgression.Instance.PlayerTotalStarCount();
            if (cardCount >= SalaryPayoutSystem.Instance.GenerationRateMissionDataArray[SalaryPayoutSystem.Instance.GenerationRateMissionIndex].ConditionValue)
            {
                GenerationRateState = eMissionState.DONE;
            }
        }
        else
        {
            m_generationRateBarValue.Text = string.Empty;
            // The completed branch hides the progress bar object and both the skip and done
            // containers; no line in this class sets them active again.
            m_generationRateMissionProgressBar.gameObject.SetActive(false);
            m_generationRateMission.Text = GetTextById("all_mission_completed");
            m_generationRateReward.Text = string.Empty;
            m_generationRateSkip.SetActive(false);
            m_generationRateDone.SetActive(false);
        }

        // storage capacity mission
        if (SalaryPayoutSystem.Instance.StorageCapacityMissionIndex < (10))
        {
            // Storage capacity progress is measured by Globals.TotalUpgradeCount rather than
            // stars, with the same clamping rule: 3 upgrades against 5 shows "3 / 5" and 0.6.
            int t_TotalUpgradeCount = Globals.TotalUpgradeCount;
            int t_ReqUpgradeCount = SalaryPayoutSystem.Instance.StorageCapacityMissionDataArray[SalaryPayoutSystem.Instance.StorageCapacityMissionIndex].ConditionValue;
                
            if (t_TotalUpgradeCount < t_ReqUpgradeCount)
            {
                m_storageCapacityBarValue.Text = t_TotalUpgradeCount + " / " + t_ReqUpgradeCount;
                m_storageCapacityMissionProgressBar.Value = (float)t_TotalUpgradeCount / (float)t_ReqUpgradeCount;
            }
            else
            {
                m_storageCapacityBarValue.Text = t_ReqUpgradeCount + " / " + t_ReqUpgradeCount;
                m_storageCapacityMissionProgressBar.Value = (float)t_ReqUpgradeCount / (float)t_ReqUpgradeCount;
            }

            m_storageCapacityMission.Text = string.Format(GetTextById("sc_mission"), SalaryPayoutSystem.Instance.StorageCapacityMissionDataArray[SalaryPayoutSystem.Instance.StorageCapacityMissionIndex].ConditionValue);
            m_storageCapacityReward.Text = string.Format(GetTextById("sc_mission_reward"), SalaryPayoutSystem.Instance.StorageCapacityMissionDataArray[SalaryPayoutSystem.Instance.StorageCapacityMissionIndex].IncrementValue);
            m_storageCapacityMissionSkipVal.Text = "‰ " + SalaryPayoutSystem.Instance.StorageCapacityMissionDataArray[SalaryPayoutSystem.Instance.StorageCapacityMissionIndex].SkipPrice.ToString();
            // Same SKIP-then-DONE sequence as the generation rate card, driven by the upgrade
            // count.
            StorageCapacityState = eMissionState.SKIP;
            if (Globals.TotalUpgradeCount >= SalaryPayoutSystem.Instance.StorageCapacityMissionDataArray[SalaryPayoutSystem.Instance.StorageCapacityMissionIndex].ConditionValue)
            {
                StorageCapacityState = eMissionState.DONE;
            }
        }
        else
        {
            m_storageCapacityBarValue.Text = string.Empty;
            m_storageCapacityMissionProgressBar.gameObject.SetActive(false);
            m_storageCapacityMission.Text = GetTextById("all_mission_completed");
            m_storageCapacityReward.Text = string.Empty;
            m_storageCapacitySkip.SetActive(false);
            m_storageCapacityDone.SetActive(false);
        }
    }

    /// <summary>
    /// An empty return value means this popup names no screen to go back to.
    /// </summary>
    public string BackScreenName()
    {
        base.BackScreenName();
        return string.Empty;
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        // Sound effects play only when the sound dictionary has been filled; the lookup by key
        // assumes the entry exists once it is non-empty.
        if (UISFXHelper.uiSfxDict.Count > 0)
        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");

        // The popup is hidden before the tutorial check, so the map screen's CallFTUE and the NPC
        // bubble run with this popup already dismissed.
        MenuControllerObject.HidePopupScreen();

        // ftue
        if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND)
        {
            // Moves the tutorial on to the second fight stage and hands guidance over to the map
            // screen.
            FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE;
            MenuControllerObject.MapScreenObject.CallFTUE();
            NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_11"), InfoBubble.eCallOfAction.None, delegate { });
        }
    }

    private static System.Action aes = null;

    /// <summary>
    /// The tutorial branch runs before the payout itself, so the collect button is disabled and the
    /// stage saved before any gold is granted.
    /// </summary>
    private void CollectButtonDelegate(IUIObject obj)
    {
        if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND)
        {
            m_collectButton.controlIsEnabled = false;
            m_salaryCollectArrow.SetActive(false);
            FTUE.Instance.SaveCurrentFTUEStage(eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE);

            // Two NPC bubbles are chained through their callbacks; the close arrow appears only
            // after the second bubble finishes.
            NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_9"), InfoBubble.eCallOfAction.None, delegate 
            {
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_10"), InfoBubble.eCallOfAction.None, delegate 
                {
                    m_cancelButtonArrow.SetActive(true);
                });
            });

            // Close and background taps are re-enabled right away, not after the bubbles, while
            // the skip and done buttons keep whatever state CallFTUE gave them.
            m_closeButton.controlIsEnabled = true;
            m_trans.controlIsEnabled = true;
        }

        // Cancels the pending local notification keyed "salary_full", since collecting empties the
        // accumulated salary.
        CustomLocalNotificationManager.RemoveNotification("salary_full");

        if (UISFXHelper.uiSfxDict.Count > 0)
        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_CURRENCY_COLLECT"], Globals.SFXVol, false, "amtag_SFX");

        // CollectSalary returns the amount paid out, and that same value drives the particles, the
        // balance and all analytics below.
        int goldToGive = SalaryPayoutSystem.Instance.CollectSalary();

        // The particle count scales with the amount in bands. For example, 150 gold falls in 75 to
        // 199 and emits 15 particles, while 2000 or more emits 50. A zero or negative amount emits
        // nothing, but it is still added and reported.
        if (goldToGive > 0)
        {
            if (goldToGive < 10)
            {
                salaryCollectionVFX.Emit(2);
            }
            else if (goldToGive >= 10 && goldToGive < 25)
            {
                salaryCollectionVFX.Emit(5);
            }
            else if (goldToGive >= 25 && goldToGive < 75)
            {
                salaryCollectionVFX.Emit(8);
            }
            else if (goldToGive >= 75 && goldToGive < 200)
            {
                salaryCollectionVFX.Emit(15);
            }
            else if (goldToGive >= 200 && goldToGive < 500)
            {
                salaryCollectionVFX.Emit(25);
            }
            else if (goldToGive >= 500 && goldToGive < 1000)
            {
                salaryCollectionVFX.Emit(30);
            }
            else if (goldToGive >= 1000 && goldToGive < 2000)
            {
                salaryCollectionVFX.Emit(40);
            }
            else if (goldToGive >= 2000)
            {
                salaryCollectionVFX.Emit(50);
            }
        }

        // Gold is added after the particles start, then logged twice to the custom analytics (once
        // tagged by league node, once as plain gold) and once to GameAnalytics as a source flow.
        UserData.Instance.BalanceCurrency.AddGold(goldToGive);
        // The progression level is zero-padded to three digits, so level 7 becomes
        // "league_node_007".
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "salary", goldToGive);
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "salary", goldToGive);

        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", goldToGive, "GOLD", "Salary");


        // The header currency display is refreshed before this popup's own UpdateScreen call.
        MenuControllerObject.UserDataScreenObject.UpdateScreen();

        UpdateScreen();
    }

    /// <summary>
    /// The gem check and the later read of SkipPrice use the same mission index, so the price
    /// charged is the price that was checked.
    /// </summary>
    private void GRMSkipButtonDelegate(IUIObject obj)
    {
        if (UserData.Instance.BalanceCurrency.Gems >= SalaryPayoutSystem.Instance.GenerationRateMissionDataArray[SalaryPayoutSystem.Instance.GenerationRateMissionIndex].SkipPrice)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

            int t_SkipPrice = SalaryPayoutSystem.Instance.GenerationRateMissionDataArray[SalaryPayoutSystem.Instance.GenerationRateMissionIndex].SkipPrice;
            // Gems are subtracted before the upgrade, so the player pays first and the system then
            // advances the generation rate.
            UserData.Instance.BalanceCurrency.SubtractGems(t_SkipPrice);
            SalaryPayoutSystem.Instance.UpgradeGenerationRate();
            // Only TargetNumber is set here; the counter is left to reach the new rate from the
            // value it already shows.
            m_generationRateNC.TargetNumber = SalaryPayoutSystem.Instance.GererationRate;

            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "skip",
                "Skip Contract", t_SkipPrice);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "skip", "Skip Contract", t_SkipPrice);

            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", t_SkipPrice, "GEMS", "Skip Contract");

            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            // Turning off the tapped button's collider blocks a second tap during the animation.
            // SetGenerationRateState re-enables the collider of whichever container the refreshed
            // state shows.
            obj.gameObject.GetComponent<Collider>().enabled = false;
            // The card is rebuilt only inside the Disappear callback, so the new mission text
            // appears after the old card has gone, not while it is still visible.
            m_generationRateRE.Disappear(delegate {
                m_generationRateRE.Appear(null);
                UpdateScreen();
            });
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

            // When the player cannot afford the skip, a confirm popup is shown; its callback
            // ignores the status string and opens the shop on the gems tab.
            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"), string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

                // These purchase-reason fields are static values on CustomAnalytics, set just
                // before the shop opens so that a later purchase can be attributed to this skip
                // and mission index.
                CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_MISSION + "_generation_rate";
                CustomAnalytics.PURCHASE_REASON_ST3 = "generate_rate_index_" + SalaryPayoutSystem.Instance.GenerationRateMissionIndex;
                ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
            }, false);
        }

    }

    /// <summary>
    /// Claiming a completed mission costs nothing. It decrements RemainingPayoutToCollect and
    /// raises the generation rate, then animates the card the same way as the skip handler.
    /// </summary>
    private void GRMDoneButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

        // The decrement has no lower bound in this handler; the button is reachable only when
        // UpdateScreen has set the DONE state.
        SalaryPayoutSystem.Instance.RemainingPayoutToCollect--;
        SalaryPayoutSystem.Instance.IncreaseGenerationRate();
        m_generationRateNC.TargetNumber = SalaryPayoutSystem.Instance.GererationRate;

        obj.gameObject.GetComponent<Collider>().enabled = false;
        m_generationRateRE.Disappear(delegate {
            m_generationRateRE.Appear(null);
            UpdateScreen();
        });
    }

    /// <summary>
    /// Storage capacity counterpart of GRMSkipButtonDelegate: same gem check, charge, upgrade,
    /// analytics and card animation, applied to the storage capacity mission data.
    /// </summary>
    private void SCMSkipButtonDelegate(IUIObject obj)
    {
        if (UserData.Instance.BalanceCurrency.Gems >= SalaryPayoutSystem.Instance.StorageCapacityMissionDataArray[SalaryPayoutSystem.Instance.StorageCapacityMissionIndex].SkipPrice)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

            int t_SkipPrice = SalaryPayoutSystem.Instance.StorageCapacityMissionDataArray[SalaryPayoutSystem.Instance.StorageCapacityMissionIndex].SkipPrice;
            UserData.Instance.BalanceCurrency.SubtractGems(t_SkipPrice);
            // UpgradeStorageCapacity runs after the gems are taken, and the counter's TargetNumber
            // then picks up the new capacity.
            SalaryPayoutSystem.Instance.UpgradeStorageCapacity();
            m_storageCapacityNC.TargetNumber = SalaryPayoutSystem.Instance.StorageCapacity;

            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "skip",
                "Skip Contract", t_SkipPrice);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "skip", "Skip Contract", t_SkipPrice);

            // The GameAnalytics item label here differs from the generation rate handler's "Skip
            // Contract", so the two skips report under different names.
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", t_SkipPrice, "GEMS", "Skip Skip Contract");

            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            obj.gameObject.GetComponent<Collider>().enabled = false;
            m_storageCapacityRE.Disappear(delegate {
                m_storageCapacityRE.Appear(null);
                UpdateScreen();
            });
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"), string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");

                // The reason suffix and the index prefix distinguish this shop visit from the
                // generation rate one in purchase analytics.
                CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_MISSION + "_storage_capacity";
                CustomAnalytics.PURCHASE_REASON_ST3 = "storage_capacity_index_" + SalaryPayoutSystem.Instance.StorageCapacityMissionIndex;
                ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
            }, false);
        }

    }

    /// <summary>
    /// Storage capacity counterpart of GRMDoneButtonDelegate: it consumes one pending payout and
    /// increases capacity before the card reappears.
    /// </summary>
    private void SCMDoneButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");

        SalaryPayoutSystem.Instance.RemainingPayoutToCollect--;
        SalaryPayoutSystem.Instance.IncreaseStorageCapacity();
        m_storageCapacityNC.TargetNumber = SalaryPayoutSystem.Instance.StorageCapacity;

        obj.gameObject.GetComponent<Collider>().enabled = false;
        m_storageCapacityRE.Disappear(delegate {
            m_storageCapacityRE.Appear(null);
            UpdateScreen();
        });
    }

    /// <summary>
    /// Shows exactly one of the skip and done containers and re-enables the first collider under
    /// the visible one, undoing the collider a handler turned off. State values other than SKIP and
    /// DONE leave both containers unchanged.
    /// </summary>
    private void SetGenerationRateState()
    {
        switch (GenerationRateState)
        {
            case eMissionState.SKIP:
                m_generationRateSkip.SetActive(true);
                m_generationRateDone.SetActive(false);
                m_generationRateSkip.GetComponentInChildren<Collider>().enabled = true;
                break;
            case eMissionState.DONE:
                m_generationRateDone.SetActive(true);
                m_generationRateSkip.SetActive(false);
                m_generationRateDone.GetComponentInChildren<Collider>().enabled = true;
                break;
        }
    }

    /// <summary>
    /// Mirrors SetGenerationRateState for the storage capacity card, keyed on StorageCapacityState.
    /// </summary>
    private void SetStorageCapacityState()
    {
        switch (StorageCapacityState)
        {
            case eMissionState.SKIP:
                m_storageCapacitySkip.SetActive(true);
                m_storageCapacityDone.SetActive(false);
                m_storageCapacitySkip.GetComponentInChildren<Collider>().enabled = true;
                break;
            case eMissionState.DONE:
                m_storageCapacityDone.SetActive(true);
                m_storageCapacitySkip.SetActive(false);
                m_storageCapacityDone.GetComponentInChildren<Collider>().enabled = true;
                break;
        }
    }
}
