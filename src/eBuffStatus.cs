// Saved as a number; 0 (Buy) is the state of a buff not owned.
public enum eBuffStatus
{
	Buy = 0,
	Equipped,
	NotEquipped
}
