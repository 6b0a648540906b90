public enum eAbilityStatus
{
	NA,
	Disable,
	Inactive,
	ReadyToActive,
	Activating,
	Active,
	Off,
	LOCK,
	SUSPENDED,
	UNUSEABLE
}
