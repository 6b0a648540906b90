/// <summary>
/// Fight input scheme: Joystick, zero and the default, or TapSwipe.
/// </summary>
public enum eFightControlType
{
	Joystick,
	TapSwipe
}
