// Saved as a number; 0 is the reward not taken yet.
public enum eGotFullStarReward
{
	NO = 0,
	YES = 1
}
