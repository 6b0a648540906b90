/// <summary>
/// Shop tabs: GEMS, zero and the default, then GOLD and ROBOTS.
/// </summary>
public enum eShopScreenTab
{
	GEMS,
	GOLD,
	ROBOTS
}
