namespace Prime31
{
	public class FacebookEventListener
	{
		public static bool openSession = false;
	}
}
