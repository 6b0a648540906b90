// Stand-in for the Prime31 cloud key-value store: nothing is kept in a cloud here, so removeAll clears the local store
using System.Collections.Generic;

namespace Prime31
{
	public static class P31Prefs
	{
		private static Dictionary<string, object> s_store = new Dictionary<string, object>();

		public static void removeAll()
		{
			s_store.Clear();
		}
	}
}
