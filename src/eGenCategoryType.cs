// Read as a number from data/exhibition_mode/exhibition and compared with <=.
public enum eGenCategoryType
{
	NONE = 0,
	CATEGORY_1 = 1,
	CATEGORY_2 = 2,
	CATEGORY_3 = 3
}
