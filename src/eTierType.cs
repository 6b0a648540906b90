/// <summary>
/// Tiers: NONE is zero, so TIER_I to TIER_IV take 1 to 4.
/// </summary>
public enum eTierType
{
	NONE,
	TIER_I,
	TIER_II,
	TIER_III,
	TIER_IV
}
