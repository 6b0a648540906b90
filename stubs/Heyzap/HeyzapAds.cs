// Stand-in for the Heyzap ads SDK: starting it makes its ads available
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		internal static bool Started { get; private set; }

		public static void Start(string publisherId, int options)
		{
			Started = true;
			Debug.Log("Heyzap: started");
		}

		public static void ShowMediationTestSuite()
		{
			Debug.Log("Heyzap: mediation test suite (no ad networks here)");
		}
	}
}
