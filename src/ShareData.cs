/*
 * Holds one share reward, its type and amount, set at construction.
 */
using UnityEngine;


public class ShareData
{
	public ShareData(eShareRewardType rewardType, int rewardAmount)
	{
		RewardType = rewardType;
		RewardAmount = rewardAmount;
	}

	public eShareRewardType RewardType;
	public int RewardAmount;
}
