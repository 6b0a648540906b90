/// <summary>
/// AI of the next fight: the settings file under data/ai/ and the smartness points that move the
/// AI's smart level up or down (Globals.AIParameters, read by SquadManager).
/// </summary>
public class AIParam
{
	public string AIFile;
	public int SmartLevelUpPoints;
	public int SmartLevelDownPoints;
}
