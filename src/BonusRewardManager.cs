/// <summary>
/// Lazily created singleton with a private constructor that keeps one bonus flag per boss in
/// CustomPlayerPref. For example, boss 3 uses the key "PlayerGotBonusReward_3". A key that is
/// missing reads as 0, and that value is cast to eGotBonusReward. Saving always writes Yes.
/// </summary>
public class BonusRewardManager
{
	private BonusRewardManager() {}
	private static BonusRewardManager m_instance;
	public static BonusRewardManager Instance{
		get {
			if (m_instance == null) {
				m_instance = new BonusRewardManager ();
			}
			return m_instance;
		}
	}
	private const string Key_PlayerGotBonusReward = "PlayerGotBonusReward_";

	public eGotBonusReward IsPlayerTakenReward(int bossID)
	{
		int iReward = CustomPlayerPref.GetInt (Key_PlayerGotBonusReward + bossID.ToString(),0);
		return (eGotBonusReward)iReward;
	}

	public void SaveBonusReward(int bossID)
	{
		CustomPlayerPref.SetInt (Key_PlayerGotBonusReward + bossID.ToString (), (int)eGotBonusReward.Yes);
	}
}
