/*
 * Holds one achievement's fixed data: its name, three star thresholds and three matching rewards.
 * The constructor sets all of them and only getters follow, so they stay read-only. Only the state
 * can change later, and each assignment through its setter is written to CustomPlayerPref under a
 * key built from the name, so the stored state follows every change.
 */
using UnityEngine;

public class AchievementData 
{
    private string m_strAchivementName;
    private int m_iOneStarCondition;
    private int m_iTwoStarCondition;
    private int m_iThreeStarCondition;
    private int m_iOneStarReward;
    private int m_iTwoStarReward;
    private int m_iThreeStarReward;
    /// <summary>
    /// This is the only mutable field. The value passed to the constructor is not persisted; only
    /// the AchievementState setter writes to storage.
    /// </summary>
    private eAchievementState m_eAchievementState;

    public AchievementData(string achivementName, int oneStarCondition, int twoStarCondition,
        int threeStarCondition, int oneStarReward, int twoStarReward, int threeStarReward, eAchievementState achievementState)
    {
        m_strAchivementName = achivementName;
        m_iOneStarCondition = oneStarCondition;
        m_iTwoStarCondition = twoStarCondition;
        m_iThreeStarCondition = threeStarCondition;
        m_iOneStarReward = oneStarReward;
        m_iTwoStarReward = twoStarReward;
        m_iThreeStarReward = threeStarReward;
        m_eAchievementState = achievementState;
    }

    public string AchivementName
    {
        get { return m_strAchivementName; }
    }

    public int OneStarCondition
    {
        get { return m_iOneStarCondition; }
    }

    public int TwoStarCondition
    {
        get { return m_iTwoStarCondition; }
    }

    public int ThreeStarCondition
    {
        get { return m_iThreeStarCondition; }
    }

    public int OneStarReward
    {
        get { return m_iOneStarReward; }
    }

    public int TwoStarReward
    {
        get { return m_iTwoStarReward; }
    }

    public int ThreeStarReward
    {
        get { return m_iThreeStarReward; }
    }

    public eAchievementState AchievementState
    {
        get { return m_eAchievementState; }
        set 
        { 
            m_eAchievementState = value;
            // The key is "AchievementStatus_" plus the name, so two achievements with the same
            // name share one stored slot. The enum is saved as its int value.
            CustomPlayerPref.SetInt("AchievementStatus_" + m_strAchivementName, (int)m_eAchievementState);
        }
    }
}
