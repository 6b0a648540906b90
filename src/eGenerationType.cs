// Parsed by name and cast from a number; G_I..G_IV are the tier numbers 1..4.
public enum eGenerationType
{
	NONE = 0,
	G_I = 1,
	G_II = 2,
	G_III = 3,
	G_IV = 4
}
