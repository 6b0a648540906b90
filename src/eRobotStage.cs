/// <summary>
/// Robot stages in order: LOCKED (zero), BUILD, DELIVERY, OWNED, then SELECTED.
/// </summary>
public enum eRobotStage
{
	LOCKED,
	BUILD,
	DELIVERY,
	OWNED,
	SELECTED
}
