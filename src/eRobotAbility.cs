// RobotAbilityList.AbilityList is indexed by this value: rows of data/robot_abilities follow this order.
public enum eRobotAbility
{
	AutoRepair,
	Corrosion,
	CriticalStrick,
	Evade,
	HocusPokus,
	Immunity,
	ShockShield,
	Vigor,
	Stun,
	LifeSteal,
	OverPower,
	PowerDrain,
	ActivateArmor,
	ActivatePower,
	ActivateShockShield,
	FrostBite,
	FreedomCry
}
