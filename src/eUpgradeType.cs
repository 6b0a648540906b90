/// <summary>
/// Upgrade kinds: None is zero, then health, light and heavy damage.
/// </summary>
public enum eUpgradeType
{
	None,
	Health,
	LightDamage,
	HeavyDamage
}
