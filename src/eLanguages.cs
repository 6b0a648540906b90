/// <summary>
/// Languages: None is zero, and the ten languages take 1 to 10.
/// </summary>
public enum eLanguages
{
	None,
	English,
	French,
	Spanish,
	German,
	Italian,
	Russian,
	Japanese,
	Portuguese,
	Hindi,
	Persian
}
