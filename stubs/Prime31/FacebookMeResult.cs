// Stand-in for the Prime31 Facebook plugin: the answer to getMe
namespace Prime31
{
	public class FacebookMeResult
	{
		public string id;
		public string first_name;
	}
}
