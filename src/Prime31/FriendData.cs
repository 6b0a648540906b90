namespace Prime31
{
	/// <summary>
	/// One entry of the friends' scores: the score is the map node the friend has reached.
	/// </summary>
	public class FriendData
	{
		public class User
		{
			public string id;
			public string name;
			public FacebookFriendData.Picture picture;
		}

		public string score;
		public User user;
	}
}
