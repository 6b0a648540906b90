using System.Collections.Generic;

/// <summary>
/// The scores of the friends who play the game, as the graph request returns them.
/// </summary>
public class FacebookFriendsScoreResult
{
	public List<Prime31.FriendData> data = new List<Prime31.FriendData>();
}
