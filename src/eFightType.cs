/// <summary>
/// Six fight kinds numbered 0 to 5, KO first (the default), TUTORIAL last.
/// </summary>
public enum eFightType
{
	KO,
	ROUND,
	TIME,
	SURVIVE,
	BOSS,
	TUTORIAL
}
