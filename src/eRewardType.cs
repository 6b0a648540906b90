/// <summary>
/// Reward kinds: NONE is zero, then gold, gems, support card and robot.
/// </summary>
public enum eRewardType
{
	NONE,
	GOLD,
	GEMS,
	SUPPORTCARD,
	ROBOT
}
