// Stand-in for the Tapjoy SDK: a named placement whose content is ready once requested; showing it is shown and dismissed at once
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public class TJPlacement
	{
		public static Action<TJPlacement> OnRequestSuccess;
		public static Action<TJPlacement, string> OnRequestFailure;
		public static Action<TJPlacement> OnContentReady;
		public static Action<TJPlacement> OnContentShow;
		public static Action<TJPlacement> OnContentDismiss;
		public static Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		private string m_name;
		private bool m_contentReady;

		public static TJPlacement CreatePlacement(string name)
		{
			TJPlacement placement = new TJPlacement();
			placement.m_name = name;
			return placement;
		}

		/// <summary>
		/// Content is ready at once, and both events fire before this returns, where the SDK
		/// answers from its servers later.
		/// </summary>
		public void RequestContent()
		{
			m_contentReady = true;
			if (OnRequestSuccess != null)
				OnRequestSuccess(this);
			if (OnContentReady != null)
				OnContentReady(this);
		}

		public bool IsContentReady()
		{
			return m_contentReady;
		}

		public void ShowContent()
		{
			m_contentReady = false;
			Debug.Log("Tapjoy: placement " + m_name + " shown");
			if (OnContentShow != null)
				OnContentShow(this);
			if (OnContentDismiss != null)
				OnContentDismiss(this);
		}
	}
}
