/// <summary>
/// Factions: NONE as zero, then AMERICA, ASIA, AFRICA and Warbear as 1 to 4.
/// </summary>
public enum eFactionType
{
	NONE,
	AMERICA,
	ASIA,
	AFRICA,
	Warbear
}
