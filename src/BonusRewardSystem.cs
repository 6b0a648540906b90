/*
 * Shows one boss's bonus gold on a child label named "bonus_reward". Setting BossID finds the
 * label and fills it from MapScreenManager's BossBonusDataList.
 */
using UnityEngine;

public class BonusRewardSystem : TorriMexBehaviour {

	public int m_iBossID;
	private SpriteText m_goldReward;

	public void OnEnable()
	{
		// The label is only found when BossID is set, so before that, enabling the object changes
		// nothing.
		if (m_goldReward != null) {
			m_goldReward.Text = MenuBaseScreen.GetTextByTextID ("bonus_gold") + " ∞ " + MapScreenManager.Instance.BossBonusDataList [BossID].GoldReward.ToString ();
		}
	}

	public int BossID
	{
		set{
			m_iBossID = value;
			SetGoldReward();
		}
		get{return m_iBossID;}
	}

	public void SetGoldReward()
	{
		m_goldReward = transform.Find ("bonus_reward").GetComponent<SpriteText> ();
		m_goldReward.Text = MenuBaseScreen.GetTextByTextID ("bonus_gold") + " ∞ " + MapScreenManager.Instance.BossBonusDataList [BossID].GoldReward.ToString ();
	}
}
