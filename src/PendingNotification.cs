/// <summary>
/// An achievement toast waiting until the one on screen has gone.
/// </summary>
public class PendingNotification
{
	public string achievementName;
	public int starCount;

	public PendingNotification(string achievementName, int starCount)
	{
		this.achievementName = achievementName;
		this.starCount = starCount;
	}
}
