// Saved as a number; 0 is the reward not taken yet.
public enum eGotBonusReward
{
	No = 0,
	Yes = 1
}
