/// <summary>
/// Daily reward kinds: gold, gems, research card or robot; GOLD is zero.
/// </summary>
public enum eDailyReward
{
	GOLD,
	GEMS,
	RESEARCH_CARD,
	ROBOT
}
