// Stand-in for the Prime31 Twitter plugin: login state of a local user and status posts that are logged
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class TwitterAndroid
	{
		private static bool s_loggedIn;

		public static void init(string consumerKey, string consumerSecret, string callbackScheme)
		{
			if (TwitterManager.twitterInitializedEvent != null)
				TwitterManager.twitterInitializedEvent();
		}

		public static bool isLoggedIn()
		{
			return s_loggedIn;
		}

		// The local user's name comes from GAME_PLAYER_NAME (default "Player").
		public static void showLoginDialog(bool useExternalBrowserForAuthentication)
		{
			s_loggedIn = true;
			if (TwitterManager.loginSucceededEvent != null)
				TwitterManager.loginSucceededEvent(Utils.LocalPlayerName());
		}

		public static void logout()
		{
			s_loggedIn = false;
		}

		public static void postStatusUpdate(string status)
		{
			postStatusUpdate(status, null);
		}

		public static void postStatusUpdate(string status, byte[] image)
		{
			Debug.Log("Twitter: posted \"" + status + "\"" + (image != null ? " with an image of " + image.Length + " bytes" : string.Empty));
			if (TwitterManager.requestDidFinishEvent != null)
				TwitterManager.requestDidFinishEvent(new Dictionary<string, object> { { "text", status } });
		}
	}
}
