// Stand-in for the Prime31 Facebook plugin: Graph requests for the local user, whose posted score is kept in the save folder, and for the friends GAME_FB_FRIENDS names
using System;
using System.Collections.Generic;
using System.IO;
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
				if (graphPath == "me/scores")
					File.WriteAllText(ScorePath, Convert.ToString(parameters["score"]));
				completionHandler(null, new Dictionary<string, object> { { "success", true } });
			}
			else if (graphPath.Contains("/scores"))
				completionHandler(null, new Dictionary<string, object> { { "data", Scores() } });
			else
			{
				// A user's details: "<id>?fields=first_name,picture…".
				string id = graphPath.Split('?')[0];
				Dictionary<string, object> user = Scores().ConvertAll(score => (Dictionary<string, object>)score["user"]).Find(u => (string)u["id"] == id);
				if (user == null)
					completionHandler("unknown object: " + graphPath, null);
				else
					completionHandler(null, new Dictionary<string, object> { { "first_name", ((string)user["name"]).Split(' ')[0] }, { "picture", user["picture"] } });
			}
		}

		private static string ScorePath
		{
			get { return Path.Combine(Engine.SaveFolder, "facebook-score.txt"); }
		}

		// The scores edge: the local user's score once the game has posted one, and each friend of
		// GAME_FB_FRIENDS ("Name:score,…", ids friend1, friend2, …).
		private static List<Dictionary<string, object>> Scores()
		{
			List<Dictionary<string, object>> scores = new List<Dictionary<string, object>>();
			if (File.Exists(ScorePath))
				scores.Add(Score("local", Utils.LocalPlayerName(), File.ReadAllText(ScorePath)));
			string friends = Environment.GetEnvironmentVariable("GAME_FB_FRIENDS");
			string[] list = string.IsNullOrEmpty(friends) ? new string[0] : friends.Split(',');
			for (int i = 0; i < list.Length; i++)
			{
				string[] friend = list[i].Split(':');
				scores.Add(Score("friend" + (i + 1), friend[0].Trim(), friend[1].Trim()));
			}
			return scores;
		}

		// One entry as the Graph API answers it: { score, user: { id, name, picture: { data: { url } } } }.
		private static Dictionary<string, object> Score(string id, string name, string score)
		{
			Dictionary<string, object> picture = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", id + "/picture" } } } };
			Dictionary<string, object> user = new Dictionary<string, object> { { "id", id }, { "name", name }, { "picture", picture } };
			return new Dictionary<string, object> { { "score", score }, { "user", user } };
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			Debug.Log("Facebook: posted an image of " + image.Length + " bytes");
			completionHandler(null, new Dictionary<string, object> { { "success", true } });
		}
	}
}
