/*
 * Shows one achievement's row and pays out its uncollected star rewards. FillBasicData binds the
 * row to an index into AchievementManager's list, and UpdateData rebuilds text, bar, stars and
 * reward from that entry, its counter and the count of stars already collected, which is kept per
 * achievement name in CustomPlayerPref. GetAllHandler must run first (Awake does it), since both
 * write through the child references it caches. The collect button raises the collected count to
 * the earned stars, adds the gems and redraws the row.
 */
using UnityEngine;

/// <summary>
/// One row of the achievements list: name, progress towards the next star, earned stars and the
/// gem reward of the stars earned but not collected yet, which the collect button pays out.
/// </summary>
public class AchievementCard : MenuBaseScreen
{
    private const string Key_CollectedStars = "AchievementCollectedStars_";

    private int m_iIndex;

    private SpriteText m_name;
    private SpriteText m_progress;
    private UIProgressBar m_progressBar;
    private AchievementStars m_stars;
    private SpriteText m_reward;
    private UIButton m_collectButton;

    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    public void GetAllHandler()
    {
        m_name = transform.Find("name").GetComponent<SpriteText>();
        m_progress = transform.Find("progress").GetComponent<SpriteText>();
        m_progressBar = transform.Find("progress_bar").GetComponent<UIProgressBar>();
        m_stars = transform.Find("stars").GetComponent<AchievementStars>();
        m_reward = transform.Find("reward").GetComponent<SpriteText>();
        m_collectButton = transform.Find("collect_button").GetComponent<UIButton>();

        m_collectButton.SetValueChangedDelegate(CollectButtonDelegate);
    }

    public void FillBasicData(int index)
    {
        m_iIndex = index;
        m_name.Text = GetTextById(Data.AchivementName + "_name");
        UpdateData();
    }

    public void UpdateData()
    {
        AchievementData data = Data;
        int stars = (int)data.AchievementState;
        // The target is the next star's condition; with all three stars earned, Mathf.Min keeps it
        // at the third star's, so a finished row reads e.g. "50/50".
        int target = StarCondition(data, Mathf.Min(stars + 1, AchievementStars.MaxStars));
        int value = CurrentValue();

        m_progress.Text = string.Format("{0}/{1}", Mathf.Min(value, target), target);
        // A target of 0 would divide by zero, so the bar is shown full instead.
        m_progressBar.Value = target > 0 ? (float)value / target : 1f;
        m_stars.AlreadyFilledStars(stars);

        int pendingReward = PendingReward(data);
        m_collectButton.gameObject.SetActive(pendingReward > 0);
        if (pendingReward > 0)
        {
            m_reward.Text = Globals.GEM_PREFIX + pendingReward;
        }
        else if (stars < AchievementStars.MaxStars)
        {
            // With nothing to collect, the row shows the next star's reward; with one star earned
            // that is TwoStarReward.
            m_reward.Text = Globals.GEM_PREFIX + StarReward(data, stars + 1);
        }
        else
        {
            m_reward.Text = string.Empty;
        }
    }

    private AchievementData Data
    {
        get { return AchievementManager.Instance.AchievementDataList[m_iIndex]; }
    }

    private int CollectedStars
    {
        get { return CustomPlayerPref.GetInt(Key_CollectedStars + Data.AchivementName, 0); }
        set { CustomPlayerPref.SetInt(Key_CollectedStars + Data.AchivementName, value); }
    }

    private int PendingReward(AchievementData data)
    {
        int reward = 0;
        // Sums the rewards of earned stars above the collected count: collected 1 and state 3
        // gives TwoStarReward + ThreeStarReward, and collected equal to state gives 0.
        for (int star = CollectedStars + 1; star <= (int)data.AchievementState; star++)
        {
            reward += StarReward(data, star);
        }
        return reward;
    }

    // Counter of the achievement's row in data/achievements (the rows are positional).
    private int CurrentValue()
    {
        // Every index from 5 up reads ReachFightOnMap.
        switch (m_iIndex)
        {
            case 0: return AchievementManager.Instance.WinFightCount;
            case 1: return AchievementManager.Instance.GoldMissionCount;
            case 2: return AchievementManager.Instance.StorageMissionCount;
            case 3: return AchievementManager.Instance.BuyRobotCount;
            case 4: return AchievementManager.Instance.EarnGoldCount;
            default: return AchievementManager.Instance.ReachFightOnMap;
        }
    }

    private int StarCondition(AchievementData data, int star)
    {
        // Any star other than 1 or 2 reads the third star's value.
        switch (star)
        {
            case 1: return data.OneStarCondition;
            case 2: return data.TwoStarCondition;
            default: return data.ThreeStarCondition;
        }
    }

    private int StarReward(AchievementData data, int star)
    {
        switch (star)
        {
            case 1: return data.OneStarReward;
            case 2: return data.TwoStarReward;
            default: return data.ThreeStarReward;
        }
    }

    private void CollectButtonDelegate(IUIObject obj)
    {
        AchievementData data = Data;
        int reward = PendingReward(data);
        if (reward <= 0)
        {
            return;
        }

        // The tap sound plays only once the sound table holds entries.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        int stars = (int)data.AchievementState;
        // This must come before CollectedStars is written, because the difference uses the old
        // count: state 3 with 1 collected lowers the remaining count by 2.
        AchievementManager.Instance.RemainingAchievementRewardToCollect -= stars - CollectedStars;
        CollectedStars = stars;
        UserData.Instance.BalanceCurrency.AddGems(reward);

        // The user data bar and badge are refreshed only after the gems and the remaining count
        // have changed.
        MenuControllerObject.UserDataScreenObject.UpdateScreen();
        MenuControllerObject.UserDataScreenObject.ShowAchievementBadge();
        UpdateData();
    }
}
