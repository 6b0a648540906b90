/*
 * Calendar popup. Each ShowScreen redraws the day cells from DailyRewardManager's current day and
 * given status. The collect button grants today's reward, marks it given, closes the calendar and
 * opens the collect mini popup. The last day's reward is drawn only at collection time, and the
 * mini popup is told what it was.
 */
using UnityEngine;

/// <summary>
/// The seven-day login calendar. Days 1-6 pay the gold of DailyRewardManager's data, day 7 a
/// random robot, research card or gems. Collecting grants today's reward once and opens the
/// DailyRewardCollectPopup mini popup.
/// </summary>
public class DailyRewardPopUp : PopupBase, IMenuScreen
{
    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_collectButton;

    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    public override void GetAllHandler()
    {
        base.GetAllHandler();

        m_trans = transform.Find("dailyreward/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("dailyreward/bg/close_button").GetComponent<UIButton>();
        m_collectButton = transform.Find("dailyreward/collect_button").GetComponent<UIButton>();

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_collectButton.SetValueChangedDelegate(CollectButtonDelegate);
    }

    public override void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
        UpdateScreen();
    }

    // Each day cell "dailyreward/days/day<n>" shows its gold, a tick once collected and a frame
    // on today.
    public override void UpdateScreen()
    {
        base.UpdateScreen();

        // today counts from 1, matching the cell names and the index day - 1 into dailyDataList.
        int today = DailyRewardManager.Instance.DailyRewardDay;
        bool given = DailyRewardManager.Instance.RewardGivenStatus == eRewardGivenStatus.YES;

        for (int day = 1; day <= DailyRewardManager.MaxDailyRewardDays; day++)
        {
            Transform dayCell = transform.Find("dailyreward/days/day" + day);
            // Only days before the last get a fixed gold amount; the code writes no amount on the
            // last cell.
            if (day < DailyRewardManager.MaxDailyRewardDays)
            {
                dayCell.Find("amount").GetComponent<SpriteText>().Text = Globals.GOLD_PREFIX + DailyRewardManager.Instance.DailyRewardDataObject.dailyDataList[day - 1].reward;
            }
            // With today 3 and nothing given, days 1 and 2 are ticked, day 3 is framed but
            // unticked, and the collect button shows. After collecting, day 3 is ticked as well
            // and the button hides.
            dayCell.Find("collected").gameObject.SetActive(day < today || (day == today && given));
            dayCell.Find("today").gameObject.SetActive(day == today);
        }

        m_collectButton.gameObject.SetActive(!given);
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.HidePopupScreen();
    }

    private void CollectButtonDelegate(IUIObject obj)
    {
        // Returns early once today's reward is given, so a repeated tap cannot pay twice.
        if (DailyRewardManager.Instance.RewardGivenStatus == eRewardGivenStatus.YES)
        {
            return;
        }

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        int today = DailyRewardManager.Instance.DailyRewardDay;
        // Days before the last pay gold, so GOLD is the default; only the last day's random draw
        // can change the type.
        eDailyReward rewardType = eDailyReward.GOLD;
        string rewardValue;
        if (today < DailyRewardManager.MaxDailyRewardDays)
        {
            rewardValue = DailyRewardManager.Instance.DailyRewardDataObject.dailyDataList[today - 1].reward;
        }
        else
        {
            // GetRandomReward sets both the type and the value. Gold and gems values are parsed as
            // integers below, and card and robot values are passed on as names.
            DailyRewardManager.Instance.GetRandomReward(out rewardType, out rewardValue);
        }

        switch (rewardType)
        {
            case eDailyReward.GOLD:
                UserData.Instance.BalanceCurrency.AddGold(int.Parse(rewardValue));
                break;
            case eDailyReward.GEMS:
                UserData.Instance.BalanceCurrency.AddGems(int.Parse(rewardValue));
                break;
            case eDailyReward.RESEARCH_CARD:
                SupportCardManager.Instance.OwnCardInRealMoney(rewardValue);
                UserData.Instance.SelectedRobot.ApplySupportCard();
                break;
            case eDailyReward.ROBOT:
                UserData.Instance.OwnRobotInRealMoney(rewardValue, false);
                break;
        }
        // The day is marked given only after the grant; if int.Parse above throws, the status
        // stays unchanged.
        DailyRewardManager.Instance.RewardGivenStatus = eRewardGivenStatus.YES;

        MenuControllerObject.HidePopupScreen();
        // The calendar is hidden before the mini popup opens.
        MenuControllerObject.ShowMiniPopupScreen("DailyRewardCollectPopup");
        if (today >= DailyRewardManager.MaxDailyRewardDays)
        {
            // The mini popup is opened first and then given the drawn last-day reward; days with
            // fixed gold pass it nothing.
            MenuControllerObject.DailyRewardCollectPopUp.SetLastDayReward(rewardType, rewardValue);
        }
    }
}
