// Saved as a number in "AchievementStatus_<name>"; keep the order.
public enum eAchievementState
{
	ZERO_STAR = 0,
	ONE_STAR = 1,
	TWO_STAR = 2,
	THREE_STAR = 3
}
