// Stand-in for the Heyzap ads SDK: a rewarded video ad, shown, hidden and reported as watched to the end
namespace Heyzap
{
	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		private static AdDisplayListener s_listener;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			s_listener = listener;
		}

		public static bool IsAvailable()
		{
			return HeyzapAds.Started;
		}

		public static void Show()
		{
			if (s_listener != null)
			{
				s_listener("show", null);
				s_listener("hide", null);
				s_listener("incentivized_result_complete", null);
			}
		}
	}
}
