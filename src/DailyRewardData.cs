/*
 * ScriptableObject asset listing daily rewards, each a reward type paired with its value as text.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardData : ScriptableObject
{
    public List<DailyData> dailyDataList;
}

[System.Serializable]
public class DailyData
{
    public eDailyReward rewardType;
    public string reward = string.Empty;
}
