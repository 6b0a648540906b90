/// <summary>
/// Two-way choice between NONE and ALL; NONE is zero and the default.
/// </summary>
public enum eAllType
{
	NONE,
	ALL
}
