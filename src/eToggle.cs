/// <summary>
/// Two-state switch whose zero, and so default, value is ENABLED.
/// </summary>
public enum eToggle
{
	ENABLED,
	DISABLED
}
