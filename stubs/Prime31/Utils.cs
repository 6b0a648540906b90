// Stand-in for the Prime31 plugins' utilities: logObject prints an object as JSON
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(JsonConvert.SerializeObject(obj, Formatting.Indented));
		}

		// The local user's name for the sign-in stand-ins: GAME_PLAYER_NAME, default "Player".
		internal static string LocalPlayerName()
		{
			string name = System.Environment.GetEnvironmentVariable("GAME_PLAYER_NAME");
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}
	}
}
