// Stand-in for the GameAnalytics SDK: the layer that would send an event; here it logs it
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GA_Wrapper
	{
		public static void AddResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log("GameAnalytics resource: " + flowType + " " + amount + " " + currency + " " + itemType + ":" + itemId);
		}
	}
}
