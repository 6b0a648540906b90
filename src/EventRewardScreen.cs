/*
 * Reward-progress popup for event, special-event and restriction fights. ShowScreen works out the
 * fights won in the current block (or in the whole special event), the matching reward, and
 * whether a stored reward is waiting. Collecting passes the stored pref values to GrantReward,
 * which deletes them and credits the player; for a robot it also raises a static flag and opens
 * RobotCardsScreen. ShowRobotCongratulationPopup lowers that flag. Block rewards are read in
 * Awake, from the file that Globals.FightCategory selects at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shown after an event, special event or restriction fight: the progress through the current
/// block of five fights and its reward. Every fifth win the result screen stores the block's
/// reward in the prefs "EventRewardType"/"EventRewardValue"; collecting it here (or later in the
/// garage) grants it through GrantReward, which clears those prefs.
/// </summary>
public class EventRewardScreen : PopupBase, IMenuScreen
{
    private const string Key_RewardType = "EventRewardType";
    private const string Key_RewardValue = "EventRewardValue";
    private const int FightsPerBlock = 5;

    // Block rewards of the event or restriction fights just played, by block number (1 = after
    // five wins), read from data/events.
    public static Dictionary<int, EventBlock> eventBlocksDict = new Dictionary<int, EventBlock>();
    /// <summary>
    /// When true, Close opens MapScreen and clears the flag, instead of only hiding the popup.
    /// </summary>
    public static bool isComingFromResultScreen = false;
    /// <summary>
    /// Raised by a robot reward in GrantReward and lowered by ShowRobotCongratulationPopup.
    /// </summary>
    public static bool IsPlayerWonReward = false;

    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_collectButton;
    private SpriteText m_progressText;
    private UIProgressBar m_progressWheel;
    private SpriteText m_rewardText;

    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
        ReadEventBlocks();
    }

    public override void GetAllHandler()
    {
        base.GetAllHandler();

        m_trans = transform.Find("eventreward/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("eventreward/bg/close_button").GetComponent<UIButton>();
        m_collectButton = transform.Find("eventreward/collect_button").GetComponent<UIButton>();
        m_progressText = transform.Find("eventreward/progress").GetComponent<SpriteText>();
        m_progressWheel = transform.Find("eventreward/wheel").GetComponent<UIProgressBar>();
        m_rewardText = transform.Find("eventreward/reward").GetComponent<SpriteText>();

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_collectButton.SetValueChangedDelegate(CollectButtonDelegate);
    }

    public override void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        int won = 0;
        // total stays at five fights per block, except for a running special event, which counts
        // all of its fights.
        int total = FightsPerBlock;
        EventBlock nextReward = null;

        if (Globals.FightCategory == eFightCategory.SPECIAL_EVENT_FIGHT && SpecialEventManager.Instance.IsSpecialEventGoingOn)
        {
            // A special event pays its robot once all of its fights are won, or its alternate reward
            // to a player who already owns the robot.
            SpecialEventData specialEvent = SpecialEventManager.Instance.SpecialEvent;
            won = SpecialEventManager.Instance.CurrentEventFightLevel - 1;
            total = SpecialEventManager.Instance.CurrentEventDataList.Count;
            // A player who already owns the event robot gets the alternate reward instead, with
            // its type name lower-cased like the type strings used below.
            nextReward = UserData.Instance.OwnedRobots.Contains(specialEvent.Reward)
                ? new EventBlock(specialEvent.AlternateRewardType.ToString().ToLower(), specialEvent.AlternateRewardAmount.ToString())
                : new EventBlock("robot", specialEvent.Reward);
            // A finished event stores its reward once; the HasKey test keeps an already stored
            // reward from being overwritten.
            if (SpecialEventManager.Instance.IsEventFinish && !CustomPlayerPref.HasKey(Key_RewardType))
            {
                CustomPlayerPref.SetString(Key_RewardType, nextReward.s_rewardType);
                CustomPlayerPref.SetString(Key_RewardValue, nextReward.s_rewardValue);
            }
        }
        else
        {
            if (Globals.FightCategory == eFightCategory.EVENT_FIGHT)
            {
                won = EventManager.Instance.CurrentEventFightLevel - 1;
            }
            else if (Globals.FightCategory == eFightCategory.RESTRICTION_FIGHT)
            {
                // Restriction progress is the current fight number of the node selected on the
                // map.
                won = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager.GetCurrentFightNumber(Globals.SelectedRestrictionFight);
            }
            // The block number is won / 5 + 1: 0 to 4 wins look up block 1, and 5 to 9 wins look
            // up block 2. When a block has no entry, nextReward stays null.
            eventBlocksDict.TryGetValue(won / FightsPerBlock + 1, out nextReward);

            // The block just completed shows as full.
            won = (won > 0 && won % FightsPerBlock == 0) ? FightsPerBlock : won % FightsPerBlock;
        }

        m_progressText.Text = string.Format("{0}/{1}", won, total);
        // The total > 0 check keeps the wheel at 0 when a special event has no fights, instead of
        // dividing by zero.
        m_progressWheel.Value = total > 0 ? (float)won / total : 0f;

        // A stored reward takes precedence over the next one: the collect button shows, and the
        // text names the stored reward.
        bool rewardPending = CustomPlayerPref.HasKey(Key_RewardType);
        m_collectButton.gameObject.SetActive(rewardPending);
        if (rewardPending)
        {
            m_rewardText.Text = RewardText(CustomPlayerPref.GetString(Key_RewardType, string.Empty), CustomPlayerPref.GetString(Key_RewardValue, string.Empty));
        }
        else if (nextReward != null)
        {
            m_rewardText.Text = RewardText(nextReward.s_rewardType, nextReward.s_rewardValue);
        }
        else
        {
            m_rewardText.Text = string.Empty;
        }
    }

    // Gives an event reward and forgets the stored one. A robot reward opens the robot shop on it.
    public void GrantReward(string rewardType, string rewardValue)
    {
        // The prefs are deleted before anything is granted, so the next ShowScreen hides the
        // collect button and the stored reward cannot be collected twice.
        CustomPlayerPref.DeleteKey(Key_RewardType);
        CustomPlayerPref.DeleteKey(Key_RewardValue);

        // A type not listed below grants nothing, but the prefs are still cleared and the
        // user-data bar is refreshed.
        switch (rewardType)
        {
            case "gems":
                // Gems and gold values go through int.Parse, which throws on text that is not an
                // integer.
                UserData.Instance.BalanceCurrency.AddGems(int.Parse(rewardValue));
                break;
            case "gold":
                UserData.Instance.BalanceCurrency.AddGold(int.Parse(rewardValue));
                break;
            case "supportcard":
                SupportCardManager.Instance.OwnCardInRealMoney(rewardValue);
                UserData.Instance.SelectedRobot.ApplySupportCard();
                break;
            case "robot":
                UserData.Instance.OwnRobotInRealMoney(rewardValue, false);
                // The robot name is kept for the robot cards screen and the congratulation popup.
                UserData.Instance.ClickedRobotName = rewardValue;
                IsPlayerWonReward = true;
                break;
        }

        MenuControllerObject.UserDataScreenObject.UpdateScreen();
        if (IsPlayerWonReward)
        {
            // Only a robot reward opens RobotCardsScreen; IsPlayerWonReward stays raised until
            // ShowRobotCongratulationPopup runs.
            MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
        }
    }

    public IEnumerator ShowRobotCongratulationPopup()
    {
        // The flag is cleared and the robot name read before the one-second wait, so the popup
        // names the robot that was won.
        IsPlayerWonReward = false;
        string robotName = UserData.Instance.ClickedRobotName;

        yield return new WaitForSeconds(1f);

        GenericPopup.ShowPopup(GetTextById("congratulation_heading"), string.Format(GetTextById("reward_won_robot_msg"), GetTextById("robot_name_" + robotName)),
            string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, status => { }, false);
    }

    private void ReadEventBlocks()
    {
        // Each data line is comma separated: column 0 is the block number, column 3 the reward
        // type and column 4 its value.
        string fileName;
        if (Globals.FightCategory == eFightCategory.EVENT_FIGHT)
        {
            fileName = "data/events/" + EventManager.Instance.CurrentEventFileName;
        }
        else if (Globals.FightCategory == eFightCategory.RESTRICTION_FIGHT)
        {
            fileName = "data/events/restricted_fight_" + (Globals.SelectedRestrictionFight + 1);
        }
        else
        {
            // For any other category, special events included, the dictionary from the previous
            // read is left as it is.
            return;
        }

        // A new dictionary replaces the old one, so blocks from an earlier file do not carry over.
        eventBlocksDict = new Dictionary<int, EventBlock>();
        TextAsset textAsset = (TextAsset)Resources.Load(fileName);
        foreach (string line in textAsset.text.Split('\n'))
        {
            // Lines containing "#" anywhere, or holding only whitespace, are skipped.
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
            {
                continue;
            }

            string[] column = line.Split(',');
            // A later line with the same block number replaces an earlier one.
            eventBlocksDict[int.Parse(column[0].Trim())] = new EventBlock(column[3].Trim(), column[4].Trim());
        }
    }

    private string RewardText(string rewardType, string rewardValue)
    {
        switch (rewardType)
        {
            case "gems":
                return Globals.GEM_PREFIX + rewardValue;
            case "gold":
                return Globals.GOLD_PREFIX + rewardValue;
            case "supportcard":
                return GetTextById("supportcard_name_" + rewardValue);
            case "robot":
                return GetTextById("robot_name_" + rewardValue);
        }
        // Unknown reward types show as empty text.
        return string.Empty;
    }

    // After a result screen the map is shown again, so it can go back to the page of the fight.
    private void Close()
    {
        if (isComingFromResultScreen)
        {
            MenuControllerObject.ShowMenuScreen("MapScreen");
            isComingFromResultScreen = false;
        }
        else
        {
            MenuControllerObject.HidePopupScreen();
        }
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        Close();
    }

    private void CollectButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        GrantReward(CustomPlayerPref.GetString(Key_RewardType, string.Empty), CustomPlayerPref.GetString(Key_RewardValue, string.Empty));
        // When the grant has just opened RobotCardsScreen, the popup is not closed, because Close
        // could switch to the map over it. Only the result-screen flag is cleared.
        if (MenuControllerObject.CurrentScreen == MenuControllerObject.RobotsCardsScreen)
        {
            isComingFromResultScreen = false;
        }
        else
        {
            Close();
        }
    }
}
