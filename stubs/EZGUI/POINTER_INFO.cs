// Stand-in for the EZ GUI kit: POINTER_INFO, one touch event passed to a control's OnInput
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		TAP
	}

	public INPUT_EVENT evt;
}
