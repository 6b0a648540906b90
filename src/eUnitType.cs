/// <summary>
/// Unit side: Player, zero and the default, or Opponent.
/// </summary>
public enum eUnitType
{
	Player,
	Opponent
}
