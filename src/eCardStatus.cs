/// <summary>
/// Card states from NONE (zero) and LOCKED through BUY and delivery to OWNED.
/// </summary>
public enum eCardStatus
{
	NONE,
	LOCKED,
	BUY,
	DELIVERING,
	DELIVERED,
	OWNED
}
