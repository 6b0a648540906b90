// Stand-in for the Prime31 cloud key-value store: nothing is kept in a cloud here, so removeAll has nothing to clear
namespace Prime31
{
	public static class P31Prefs
	{
		public static void removeAll()
		{
		}
	}
}
