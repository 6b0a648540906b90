/*
 * Listens for Twitter plugin callbacks and turns a successful login into an in-game reward plus a
 * resumed share action. The static TwitterManager events are hooked while this component is
 * enabled and unhooked when it is disabled. On login success, a gem reward is granted while the
 * manager's Twitter flag is false, analytics are posted and the user data screen is refreshed.
 * Then whichever share screen or popup is showing is asked to post. The remaining callbacks do
 * nothing, except that finished requests with a result are logged.
 */
using UnityEngine.UI;


namespace Prime31
{
	public class TwitterEventListener : MenuBaseScreen
	{
		void OnEnable()
		{
			TwitterManager.twitterInitializedEvent += twitterInitializedEvent;
			TwitterManager.loginSucceededEvent += loginSucceeded;
			TwitterManager.loginFailedEvent += loginFailed;
			TwitterManager.requestDidFinishEvent += requestDidFinishEvent;
			TwitterManager.requestDidFailEvent += requestDidFailEvent;
			TwitterManager.tweetSheetCompletedEvent += tweetSheetCompletedEvent;
		}


		/// <summary>
		/// Removing every handler added in OnEnable stops the static events from calling into this
		/// object while it is disabled.
		/// </summary>
		void OnDisable()
		{
			TwitterManager.twitterInitializedEvent -= twitterInitializedEvent;
			TwitterManager.loginSucceededEvent -= loginSucceeded;
			TwitterManager.loginFailedEvent -= loginFailed;
			TwitterManager.requestDidFinishEvent -= requestDidFinishEvent;
			TwitterManager.requestDidFailEvent -= requestDidFailEvent;
			TwitterManager.tweetSheetCompletedEvent -= tweetSheetCompletedEvent;
		}

		void twitterInitializedEvent()
		{
		}

		void loginSucceeded( string username )
		{
			// The flag is set before the gems are added, so later logins skip the reward while the
			// flag stays true.
			if (!FreeGemsManager.Instance.PlayerLoginOnTwitter)
			{
				FreeGemsManager.Instance.PlayerLoginOnTwitter = true;
				int rewardAmount = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.TWITTER_LOGIN);
				UserData.Instance.BalanceCurrency.AddGems(rewardAmount);
				// The level is padded to three digits, so level 7 gives "league_node_007".
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "twitter_login", rewardAmount);
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", "twitter_login", rewardAmount);
				
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
			}
			
			// Only the first matching branch runs, so this order sets the priority when more than
			// one screen or popup matches. If none match, the login only grants the reward.
			if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.PhotoSharePopupScreen)
			{
				MenuControllerObject.PhotoSharePopupScreen.PostImageOnTwitter();
			}
			else if (MenuControllerObject.CurrentScreen == MenuControllerObject.LeagueFightResultPopUp)
			{
				MenuControllerObject.LeagueFightResultPopUp.TweetResultOnTwitter();
			}
			else if (MenuControllerObject.CurrentScreen == MenuControllerObject.EventFightResultPopup)
			{
				MenuControllerObject.EventFightResultPopup.TweetResultOnTwitter();
			}
			else if (MenuControllerObject.CurrentScreen == MenuControllerObject.SpecialEventFightResultPopup)
			{
				MenuControllerObject.SpecialEventFightResultPopup.TweetResultOnTwitter();
			}
			else if (MenuControllerObject.CurrentScreen == MenuControllerObject.RestrictedFightResultScreen)
			{
				MenuControllerObject.RestrictedFightResultScreen.TweetResultOnTwitter();
			}
			else if (MenuControllerObject.CurrentMiniPopUp == MenuControllerObject.LevelUpPopUp)
			{
				MenuControllerObject.LevelUpPopUp.TweetLevelUpOnTwitter();
			}
			else if (MenuControllerObject.CurrentMiniPopUp == MenuControllerObject.EnergyRefillPopup)
			{
				MenuControllerObject.EnergyRefillPopup.TweetResultOnTwitter();
			}
			else if (MenuControllerObject.CurrentPopUpScreen == MenuControllerObject.FriendTauntPopUp)
			{
				MenuControllerObject.FriendTauntPopUp.TweetFriendTauntOnTwitter();
			}
		}


		void loginFailed( string error )
		{
		}


		void requestDidFailEvent( string error )
		{
		}


		void requestDidFinishEvent( object result )
		{
			// Null results are skipped so only real payloads are logged.
			if( result != null )
			Utils.logObject( result );
		}


		void tweetSheetCompletedEvent( bool didSucceed )
		{
		}
	}
}
