// Stand-in for the Tapjoy SDK: it connects a frame after the game subscribes to OnConnectSuccess; no currency is ever earned
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		// The name of the app's virtual currency on the offer service.
		private const string CurrencyName = "Gems";

		private static Action s_onConnectSuccess;
		private static bool s_connecting;

		public static bool IsConnected { get; private set; }

		public static event Action OnConnectSuccess
		{
			add
			{
				s_onConnectSuccess += value;
				if (!s_connecting)
				{
					s_connecting = true;
					GameObject connection = new GameObject("TapjoyConnection");
					UnityEngine.Object.DontDestroyOnLoad(connection);
					connection.AddComponent<TapjoyConnection>();
				}
			}
			remove
			{
				s_onConnectSuccess -= value;
			}
		}

		public static Action<string, int> OnEarnedCurrency;
		public static Action<string, int> OnGetCurrencyBalanceResponse;
		public static Action<string> OnGetCurrencyBalanceResponseFailure;

		internal static void Connect()
		{
			IsConnected = true;
			if (s_onConnectSuccess != null)
				s_onConnectSuccess();
		}

		public static void GetCurrencyBalance()
		{
			if (OnGetCurrencyBalanceResponse != null)
				OnGetCurrencyBalanceResponse(CurrencyName, 0);
		}

		public static void SpendCurrency(int amount)
		{
			Debug.Log("Tapjoy: spend " + amount + " " + CurrencyName);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			Debug.Log("Tapjoy event: " + category + " " + name + " " + parameter1 + " " + parameter2 + " " + value);
		}
	}
}
