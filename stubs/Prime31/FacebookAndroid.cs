// Stand-in for the Prime31 Facebook plugin: the session of a local user (login makes it valid, logout ends it) and the share and invite dialogs
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class FacebookAndroid
	{
		private static bool s_sessionValid;

		public static void init(bool printDebugLogs)
		{
		}

		public static bool isSessionValid()
		{
			return s_sessionValid;
		}

		public static void loginWithPublishPermissions(string[] permissions)
		{
			s_sessionValid = true;
			Debug.Log("Facebook: logged in with " + string.Join(", ", permissions));
			if (FacebookManager.sessionOpenedEvent != null)
				FacebookManager.sessionOpenedEvent();
		}

		public static void logout()
		{
			s_sessionValid = false;
			Debug.Log("Facebook: logged out");
		}

		public static void showAppInviteDialog(string appLinkUrl, string previewImageUrl)
		{
			Debug.Log("Facebook: invite dialog for " + appLinkUrl);
			if (FacebookManager.appInviteSucceededEvent != null)
				FacebookManager.appInviteSucceededEvent();
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			Debug.Log("Facebook: share dialog \"" + parameters["title"] + "\": " + parameters["description"]);
		}
	}
}
