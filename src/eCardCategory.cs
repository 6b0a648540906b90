/// <summary>
/// Card categories: NONE is zero, then health, both damages, coins and energy.
/// </summary>
public enum eCardCategory
{
	NONE,
	HEALTH,
	LIGHTDAMAGE,
	HEAVYDAMAGE,
	COINS,
	ENERGY
}
