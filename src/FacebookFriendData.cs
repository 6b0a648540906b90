/// <summary>
/// A friend's first name and picture, as the graph request returns them.
/// </summary>
public class FacebookFriendData
{
	public class PictureData
	{
		public string url;
	}

	public class Picture
	{
		public PictureData data;
	}

	public string first_name;
	public Picture picture;
}
