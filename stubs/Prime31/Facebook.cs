// Stand-in for the Prime31 Facebook plugin: Graph requests for the local user (an empty friends list; score and image posts accepted)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class Facebook
	{
		public static Facebook instance = new Facebook();

		// The local user: id "local", first name from GAME_PLAYER_NAME (default "Player").
		public void getMe(Action<string, FacebookMeResult> completionHandler)
		{
			if (!FacebookAndroid.isSessionValid())
			{
				completionHandler("not logged in", null);
				return;
			}

			FacebookMeResult me = new FacebookMeResult();
			me.id = "local";
			me.first_name = Utils.LocalPlayerName();
			completionHandler(null, me);
		}

		// No picture can be downloaded here (no network), so the handler gets null.
		public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
		{
			completionHandler(null);
		}

		public void graphRequest(string graphPath, Action<string, object> completionHandler)
		{
			graphRequest(graphPath, HTTPVerb.GET, null, completionHandler);
		}

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler)
		{
			graphRequest(graphPath, httpMethod, null, completionHandler);
		}

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			if (!FacebookAndroid.isSessionValid())
				completionHandler("not logged in", null);
			else if (httpMethod == HTTPVerb.POST)
			{
				Debug.Log("Facebook: POST " + graphPath + " " + Newtonsoft.Json.JsonConvert.SerializeObject(parameters));
				completionHandler(null, new Dictionary<string, object> { { "success", true } });
			}
			else if (graphPath.Contains("/scores"))
				completionHandler(null, new Dictionary<string, object> { { "data", new List<object>() } });
			else
				completionHandler("unknown object: " + graphPath, null);
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			Debug.Log("Facebook: posted an image of " + image.Length + " bytes");
			completionHandler(null, new Dictionary<string, object> { { "success", true } });
		}
	}
}
