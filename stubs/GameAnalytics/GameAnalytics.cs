// Stand-in for the GameAnalytics SDK: events are logged, nothing is sent
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			GA_Resource.NewEvent(flowType, currency, amount, itemType, itemId);
		}

		/// <summary>
		/// The real SDK queues the event for upload; this only logs it.
		/// </summary>
		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Debug.Log("GameAnalytics design: " + eventName + " " + eventValue);
		}

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
		{
			Debug.Log("GameAnalytics progression: " + progressionStatus + " " + progression01 + ":" + progression02 + ":" + progression03 + " " + score);
		}
	}
}
