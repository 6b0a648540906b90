// State index of the settings toggle buttons.
public enum eToggleState
{
	ON = 0,
	OFF = 1
}
