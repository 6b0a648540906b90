/// <summary>
/// Video ad type with one value, None, which is zero.
/// </summary>
public enum eVideoAdType
{
	None
}
