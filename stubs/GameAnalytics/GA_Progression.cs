// Stand-in for the GameAnalytics SDK: the status of a progression event
namespace GameAnalyticsSDK
{
	public static class GA_Progression
	{
		public enum GAProgressionStatus
		{
			GAProgressionStatusComplete
		}
	}
}
