/*
 * Forwards resource-flow events (whether currency was gained or spent, the amount, item type and
 * item id) unchanged to GA_Wrapper.AddResourceEvent.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GA_Resource
	{
		public enum GAResourceFlowType
		{
			GAResourceFlowTypeSource = 0x1,
			GAResourceFlowTypeSink
		}

		public static void NewEvent( GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId )
		{
			GA_Wrapper.AddResourceEvent( flowType, currency, amount, itemType, itemId );
		}		
	}
}
