/// <summary>
/// Fight outcome: NONE as zero and the default, then WIN and LOOSE.
/// </summary>
public enum eFightResult
{
	NONE,
	WIN,
	LOOSE
}
