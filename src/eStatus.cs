// Saved as a number; 0 (LOCKED) is the state not decided yet.
public enum eStatus
{
	LOCKED = 0,
	UNLOCKED = 1,
	NEW = 2
}
