public enum eAbilityStatus
{
	NA,
	Disable,
	Inactive,
	ReadyToActive,
	Activating,
	Active,
	Off,
	// A unique ability below the rating that unlocks it: not available, which the fight's resets leave as it is.
	LOCK = NA,
	SUSPENDED = NA,
	UNUSEABLE = NA
}
