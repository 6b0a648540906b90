/// <summary>
/// Difficulties from EASY to EXTREME in rising number; NONE is zero.
/// </summary>
public enum eDifficulty
{
	NONE,
	EASY,
	MEDIUM,
	HARD,
	EXTREME
}
