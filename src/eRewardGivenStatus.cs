// Saved as a number; read with 1 (YES) when nothing is saved.
public enum eRewardGivenStatus
{
	NO = 0,
	YES = 1
}
