// Saved as a number; 0 is a fresh mission.
public enum eMissionState
{
	SKIP = 0,
	DONE = 1
}
