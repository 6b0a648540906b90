/// <summary>
/// Three buff kinds, Health, LightAttack and HeavyAttack, numbered 0 to 2.
/// </summary>
public enum eBuffType
{
	Health,
	LightAttack,
	HeavyAttack
}
