/*
 * Starts the Heyzap ad SDK and tracks interstitial and rewarded video ad state in static fields,
 * so any screen can check or show ads without a reference to this component. The object survives
 * scene loads, and OnEnable registers both display listeners. ShowRewardedAd records which reward
 * to give; the rewarded listener grants it only when the SDK reports a completed view, then resets
 * that choice.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Heyzap;
using UnityEngine.SocialPlatforms;

public class CustomHeyzap : MonoBehaviour {
		static HZBannerShowOptions showOptions = new HZBannerShowOptions();
		/// <summary>
		/// Pending reward for the rewarded video being shown; while it is None, a completion event
		/// grants nothing.
		/// </summary>
		static eAdRewardType m_rewardType = eAdRewardType.None;
		void OnEnable()
		{
				DontDestroyOnLoad(gameObject);
				showOptions.Position = "top";
				HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

				HZInterstitialAd.SetDisplayListener(CallBackInterstitialAd);
				HZIncentivizedAd.SetDisplayListener(CallBackRewardedVideoAd);
		}

		public static bool isInterstitialVisible = false;
		public static bool isAvaiableInterstitial = false;
		public static bool isAvaiableRewardedVideo = false;

		/// <summary>
		/// The availability flag becomes true only on an "available" event and false on show, hide,
		/// failed or fetch_failed, so it tracks whether a fetched ad is still ready to show.
		/// </summary>
		HZInterstitialAd.AdDisplayListener CallBackInterstitialAd = (string adState, string adTag /* optional */) =>
		{
				if (adState.Equals("show")){
						isInterstitialVisible = true;
						isAvaiableInterstitial = false;
				}

				if (adState.Equals("hide")){
						isInterstitialVisible = false;
						isAvaiableInterstitial = false;
				}

				if (adState.Equals("click")){
				}

				if (adState.Equals("failed")){
						isAvaiableInterstitial = false;
				}

				if (adState.Equals("available")){
						isAvaiableInterstitial = true;
				}
				if (adState.Equals("fetch_failed")){
						isAvaiableInterstitial = false;
				}

				if (adState.Equals("audio_starting")){

				}

				if (adState.Equals("audio_finished")){

				}
		};

		HZIncentivizedAd.AdDisplayListener CallBackRewardedVideoAd = (string adState, string adTag) =>
		{
				if (adState.Equals("show"))
				{
				}

				if (adState.Equals("hide"))
				{

				}

				if (adState.Equals("click"))
				{
				}

				if (adState.Equals("failed"))
				{

				}

				if (adState.Equals("available"))
				{

				}
				if (adState.Equals("fetch_failed"))
				{

				}

				if (adState.Equals("audio_starting"))
				{

				}

				if (adState.Equals("audio_finished"))
				{

				}

				if (adState.Equals("incentivized_result_complete")){
						
						// Energy refills the battery, and Gems grants the fixed watch-video gem
						// amount.
						if (m_rewardType == eAdRewardType.Energy)
						{
								EnergyRefillPopUp.GrantBatteryEnergy();
						}
						else if (m_rewardType == eAdRewardType.Gems){
								MenuController.GrantGems(Globals.WatchVideoGemReward);
						}

						// Resetting after the payout keeps a repeated completion event from
						// granting the same reward again.
						m_rewardType = eAdRewardType.None;
				}

				if (adState.Equals("incentivized_result_incomplete")){
						// An unfinished view grants nothing and clears the pending reward.
						m_rewardType = eAdRewardType.None;
				}
		};

		public static bool InterstitialAdAvailable(){
				// Each check also posts an analytics event with the current network status, so
				// every poll adds one event.
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("interstitial_ad_v2","global", "requested", Utility.NetworkStatus,0);
				return HZInterstitialAd.IsAvailable();
		}

		public static bool RewardedVideoAdAvailable() {
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2","global", "requested", Utility.NetworkStatus,0);
				return HZIncentivizedAd.IsAvailable();
		}

		public static void ShowInterstitialAd() {
				HZInterstitialAd.Show();
		}

		public static void ShowRewardedAd(eAdRewardType rewardType) {
				// The reward type is stored before Show because the completion event read by the
				// listener does not carry it.
				m_rewardType = rewardType;
				HZIncentivizedAd.Show();
		}
}
