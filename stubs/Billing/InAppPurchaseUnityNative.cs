// Stand-in for the store's billing bridge: it answers unpaid (no purchase completes, nothing is restored); prices come from the game's IAPDetails table
using System.Globalization;
using UnityEngine;

public class InAppPurchaseUnityNative
{
	private static InAppPurchaseUnityNative m_instance;

	public static InAppPurchaseUnityNative Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new InAppPurchaseUnityNative();
			return m_instance;
		}
	}

	public void Init()
	{
		Debug.Log("Billing: no store on this machine; purchases do not complete");
	}

	// An id the table doesn't hold is a product the store doesn't list: no price.
	public string GetProductPrice(string productId)
	{
		double price = IAPDetails.GetPriceinUSD(productId);
		return price > 0 ? "$" + price.ToString("0.00", CultureInfo.InvariantCulture) : string.Empty;
	}

	public string GetCurrencyCode()
	{
		return "USD";
	}

	public void BuyProduct(string productId)
	{
		Debug.Log("Billing: purchase of " + productId + " not completed (unpaid)");
		GenericPopup.HidePopup();
	}

	public void RestorePurchases()
	{
		Debug.Log("Billing: nothing to restore");
		GenericPopup.HidePopup();
	}
}
