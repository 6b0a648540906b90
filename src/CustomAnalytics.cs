using UnityEngine;
using System.Text;
using TapjoyUnity;
using GameAnalyticsSDK;

public class CustomAnalytics {
	// Name of events
	// Purchase reason events
	public const string SUBTYPE_FIRST_PURCHASE_REASON = "first_purchase_reason_v2";
	public const string SUBTYPE_REPEAT_PURCHASE_REASON = "repeat_purchase_reason_v2";
	public static string PURCHASE_REASON_ST1 = string.Empty;
	public static string PURCHASE_REASON_ST2 = string.Empty;
	public static string PURCHASE_REASON_ST3 = string.Empty;
	public static string PURCHASE_REASON_N = string.Empty;

	// Item tracking
	public const string SUBTYPE_ITEM_TRACKING = "item_tracking_v2";


	// Purchase time
	public const string SUBTYPE_FIRST_PURHCASE_TIME = "first_purchase_time_v2";
	public const string SUBTYPE_REPEAT_PURCHASE_TIME = "repeat_purchase_time_v2";

	// Fight stage
	public const string SUBTYPE_FIGHT_TYPE_LEAGUE = "fight_type_league_fight_v2";
	public const string SUBTYPE_FIGHT_TYPE_EVENT = "fight_type_event_fight_v2";
	public const string SUBTYPE_FIGHT_TYPE_RESTRICED = "fight_type_restricted_fight_v2";
	public const string SUBTYPE_FIGHT_TYPE_EXHIBITION = "fight_type_exhibition_fight_v2";

	// League node win/lose info
	public const string SUBTYPE_LEAGUE_NODE_INFO = "league_node_info_v2";
	public const string SUBTYPE_PROGRESSION_TIME = "progression_time_v2";

	// Gem/Gold spend/earned
	public const string SUBTYPE_GEM_SPEND = "gem_spend_v2";
	public const string SUBTYPE_GOLD_SPEND = "gold_spend_v2";
	public const string SUBTYPE_GEM_EARNED = "gem_earned_v2";
	public const string SUBTYPE_GOLD_EARNED = "gold_earned_v2";

	// FTUE
	public const string SUBTYPE_FTUE = "first_time_user_experience_v2";

	// Miscellaneous things 
	public const string SUBTYPE_MISCELLANEOUS_EVENTS = "miscellaneous_events_v2";

	// Different activity of user
	public const string SUBTYPE_USER_ACTIVITY_CLICKS = "user_activity_clicks_v2";
	
	// Describes the percentage distribution of various IAP transactions.
	public const string SUBTYPE_IAP_DISTRIBUTION = "iap_distribution_v2";
	
	// Describes the analysis of redeem_codes.
	public const string SUBTYPE_REDEEM_CODE_ANALYSIS= "redeem_code_analysis_v2";	
	
	// Describes the analysis of event rewards.
	public const string SUBTYPE_EVENT_REWARD_ANALYSIS= "event_reward_analysis_v2";	
	
	public const string SUBTYPE_FIRST_VG_PRCHASE_TIME = "first_vg_purchase_time_v2";
	//Subid for  advertisement tracking
	public const string SUBTYPE_AD_TRACKING = "ad_tracking_v2";
    public const string SUBTYPE_NON_INCENTIVE_AD = "non_incentive_ad_v2";
    public const string SUBTYPE_INCENTIVE_AD = "incentive_ad_v2";
    public const string SUBTYPE_INTERSTITIAL_AD = "interstitial_ad_v2";
	//Subid for Rate Us
    public const string SUBTYPE_RATE_US = "rate_us_v2";

    //subID for Daily login bonus
    public const string SUBTYPE_DAILY_LOGIN_BONUS = "daily_login_bonus_v2";
    public const string SUBTYPE_DAILY_ENGAGEMENT_BONUS = "daily_engagement_bonus_v2";

	// dynamic robot pack
	public const string SUBTYPE_DYNAMIC_ROBOT_PACK_IMP = "Dynamic_robotpack_impression_v2";
	public const string SUBTYPE_DYNAMIC_ROBOT_PACK_IAP = "Dynamic_robotpack_IAP_v2";

	public static string PURCHASE_REASON_BUY_ROBOT_VIA_GOLD = "buy_robot_via_gold";
	public static string PURCHASE_REASON_BUY_ROBOT_VIA_GEMS = "buy_robot_via_gems";
	public static string PURCHASE_REASON_BUY_ROBOT_VIA_OneTimeDeal = "buy_robot_via_oneTimeDeal";
	public static string PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD = "buy_upgrade_via_gold";
	public static string PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS = "buy_upgrade_via_gems";
	public static string PURCHASE_REASON_BUY_SUPPORT_CARD_VIA_GOLD = "buy_support_card_via_gold";
	public static string PURCHASE_REASON_BUY_SUPPORT_CARD_VIA_GEMS = "buy_support_card_via_gems";
	public static string PURCHASE_REASON_SKIP_ROBOT_DELIVERY = "skip_robot_delivery";
	public static string PURCHASE_REASON_SKIP_UPGRADE_DELIVERY = "skip_upgrade_delivery";
	public static string PURCHASE_REASON_SKIP_SUPPORTCARD_DELIVERY = "skip_supportcard_delivery";
	public static string PURCHASE_REASON_SKIP_MISSION = "skip_mission";
	public static string PURCHASE_REASON_BUY_ENERGY = "buy_energy";
	public static string PURCHASE_REASON_BUY_BUFF = "buy_buff";
	public static string PURCHASE_REASON_BUY_STARTERPACK = "buy_starterpack";

	public static string HEALTH_UPGRADE = "health_upgrade";
	public static string LA_UPGRADE = "light_damage_upgrade";
	public static string HA_UPGRADE = "heavy_damage_upgrade";
	public static string BLOCK_UPGRADE = "block_defence_upgrade";
	public static string FULL_UPGRADE = "full_upgrade";

	public static string GET_BOSS_BONUS = string.Empty;
	/// <summary>
	/// Posts the custom event.
	/// </summary>
	/// <param name="event_st1">This equals to MAIN TYPE.</param>
	/// <param name="event_st2">This equals to SUB TYPE.</param>
	/// <param name="event_st3">This equal to SUB_SUB_TYPE1.</param>
	/// <param name="event_name">This equals to SUB_SUB_TYPE2.</param>
	/// <param name="event_value">This equals to Event value.</param>
	public static void PostCustomEvent_ST1_ST2_ST3_N_V(string event_st1, string event_st2, string event_st3 ,string event_name, int event_value = 0)
	{
		// The report should not done until. Making the app Genuine. This should not be here. But placed here for better handling it as a safety mechanism.
		if (!Globals.isAppGenuine) {
			return;
		}



		Tapjoy.TrackEvent (event_st1, event_st2, event_st3 ,event_name, (long)event_value); 

        StringBuilder newEventBuilder = new StringBuilder(event_st1);
        newEventBuilder.Append(":");
        newEventBuilder.Append(event_st2);
        newEventBuilder.Append(":");
        newEventBuilder.Append(event_st3);
        newEventBuilder.Append(":");
        newEventBuilder.Append(event_name);

		GameAnalytics.NewDesignEvent (newEventBuilder.ToString(), event_value);
	}

	public static void PostCustomEvent_ST1_ST2_N_V(string event_st1, string event_st2 ,string event_name, int event_value = 0)
	{
		// The report should not done until. Making the app Genuine. This should not be here. But placed here for better handling it as a safety mechanism.
		if (!Globals.isAppGenuine) {
			return;
		}
		Tapjoy.TrackEvent (event_st1, event_st2, event_name, (string)null, (long)event_value); 

		StringBuilder newEventBuilder = new StringBuilder(event_st1);
		newEventBuilder.Append(":");
		newEventBuilder.Append(event_st2);
		newEventBuilder.Append(":");
		newEventBuilder.Append(event_name);

		GameAnalytics.NewDesignEvent (newEventBuilder.ToString(), event_value);
	}
}
