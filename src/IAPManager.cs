/*
 * Turns completed in-app purchases into in-game rewards and wraps the native store for init,
 * prices, buying and restoring, through a lazily created singleton. The gem and gold bundle tables
 * load once from two text resources at construction. BuyProduct stores the caller's callback and a
 * popup flag, then calls the native store. PurchaseSuccessful routes the product id by substring
 * to one grant method, shows a popup if the flag is set, hands the granted amount to the callback,
 * saves to the cloud and posts analytics. Callback, flag and amount are single fields, so a second
 * BuyProduct overwrites the first one's callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IAPManager
{
    static IAPManager m_instance = null;

    public static IAPManager Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new IAPManager();

            return m_instance;
        }
    }

    List<GemsData> m_gemsDataList;
    List<GoldData> m_goldDataList;

    /// <summary>
    /// Set by BuyProduct or PurchaseSuccessfulEditor and cleared after it runs. While it is null,
    /// the starter and Christmas packs grant robot XP and its combined gem reward directly.
    /// </summary>
    Action<int> m_buyCallback;
    /// <summary>
    /// Amount granted by the last gem or gold bundle, handed to m_buyCallback. Only those two grant
    /// methods set it, and it is reset to 0 after the callback runs.
    /// </summary>
    int m_valToReturn;
    Action m_restoreCallback;

    /// <summary>
    /// Marks a purchase started from this class, so PurchaseSuccessful shows the success popup once
    /// and then clears the flag.
    /// </summary>
    bool m_isProductBuyCalled = false;

    bool m_isRestoreStart;
    List<string> m_restoringProductList;

    private IAPManager()
    {
        ReadDataFromFile();
    }

    public List<GemsData> GemsDataList
    {
        get
        {
            return m_gemsDataList;
        }
    }

    public List<GoldData> GoldDataList
    {
        get
        {
            return m_goldDataList;
        }
    }

    /// <summary>
    /// Builds both tables from text resources, one bundle per line with seven comma-separated
    /// fields: name, product id, base, percentage and bonus integers, offer product id, and offer
    /// percentage. A line containing '#' anywhere, or an empty line, is skipped. A row with fewer
    /// than seven fields throws IndexOutOfRangeException, and a non-integer number field throws
    /// FormatException.
    /// </summary>
    void ReadDataFromFile()
    {
        m_gemsDataList = new List<GemsData>();
        TextAsset data = (TextAsset)Resources.Load("data/GemsShop");
        string[] lines = data.text.Split('\n');

        foreach (string str in lines)
        {
            if (str.Contains("#") || string.IsNullOrEmpty(str))
                continue;

            string[] attributes = str.Split(',');

            GemsData gemsData = new GemsData(attributes[0].ToString().Trim(),
                attributes[1].ToString().Trim(), int.Parse(attributes[2].Trim()),
                int.Parse(attributes[3].Trim()), int.Parse(attributes[4].Trim()),
                attributes[5].ToString().Trim(), int.Parse(attributes[6].Trim()));

            m_gemsDataList.Add(gemsData);

        }

        m_goldDataList = new List<GoldData>();
        data = (TextAsset)Resources.Load("data/GoldShop");
        lines = data.text.Split('\n');

        foreach (string str in lines)
        {
            if (str.Contains("#") || string.IsNullOrEmpty(str))
                continue;

            string[] attributes = str.Split(',');

            GoldData goldData = new GoldData(attributes[0].ToString().Trim(),
                attributes[1].ToString().Trim(), int.Parse(attributes[2].Trim()),
                int.Parse(attributes[3].Trim()), int.Parse(attributes[4].Trim()),
                attributes[5].ToString().Trim(), int.Parse(attributes[6].Trim()));

            m_goldDataList.Add(goldData);
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes 101, so num runs from 1 to 100. That gives a 60%
    /// chance of 1.5x, 20% of 1x, 12% of 2x, 6% of 5x and 2% of 10x.
    /// </summary>
    float GetRewardAmount()
    {
        int num = UnityEngine.Random.Range(1, 101);
        
        if (num <= 60)
        {
            return 1.5f;
        }
        else if (num <= 80)
        {
            return 1f;
        }
        else if (num <= 92)
        {
            return 2f;
        }
        else if (num <= 98)
        {
            return 5f;
        }
        else
        {
            return 10f;
        }
    }

    void BuyGemsBundle(string productId)
    {
        // Looks up the regular product id first, then the offer product id, so both ids of a
        // bundle grant the same gems.
        GemsData gemsBundle = m_gemsDataList.Find(a => a.GemsProductID == productId);

        if (gemsBundle == null)
            gemsBundle = m_gemsDataList.Find(a => a.GemsOfferProductID == productId);

         m_valToReturn = gemsBundle.TotalGems;

        // Only these two bundle names get the random multiplier. The result is cast back to int,
        // truncating: 45 gems at 1.5x give 67.
        if (gemsBundle.GemsBundleName == "gemspack0" || gemsBundle.GemsBundleName == "gemspack8")
            m_valToReturn = (int)((float)m_valToReturn * GetRewardAmount());

        UserData.Instance.BalanceCurrency.AddGems(m_valToReturn);
    }

    /// <summary>
    /// Mirrors BuyGemsBundle for gold: regular id, then offer id, TotalGold as the amount, and the
    /// multiplier only for the two named bundles.
    /// </summary>
    void BuyGoldBundle(string productId)
    {
        GoldData goldBundle = m_goldDataList.Find(a => a.GoldProductID == productId);

        if (goldBundle == null)
            goldBundle = m_goldDataList.Find(a => a.GoldOfferProductID == productId);

        m_valToReturn = goldBundle.TotalGold;

        if (goldBundle.GoldBundleName == "goldpack0" || goldBundle.GoldBundleName == "goldpack8")
            m_valToReturn = (int)((float)m_valToReturn * GetRewardAmount());

        UserData.Instance.BalanceCurrency.AddGold(m_valToReturn);
    }

    void BuyRobotPack()
    {
        
    }

    void BuyStarterPack()
    {
        // A repeated success report for the starter pack grants nothing twice, because both flags
        // are set before any reward.
        if (StarterPackManager.Instance.IsStarterPackGiven)
            return;

        StarterPackManager.Instance.IsStarterPackBought = true;
        StarterPackManager.Instance.IsStarterPackGiven = true;

        string robotName = StarterPackManager.Instance.STARTERPACK.RobotName;
        UserData.Instance.OwnRobotInRealMoney(robotName, false);  //parameter not much used and unwanted here

        // XP is keyed by the part of the name before the first underscore, so "name_b" gives
        // "name". A name without an underscore is used whole.
        string robName = robotName;

        if (robName.Contains("_"))
            robName = robotName.Substring(0, robName.IndexOf('_'));
        
        if (m_buyCallback == null)//xppopup
        {
            XPManager.Instance.AddCurrentXP(robName, true);
            UserData.Instance.BalanceCurrency.AddGems(XPManager.Instance.CombineReward);
            XPManager.Instance.CombineReward = 0;
        }

        // The pack's gold and gems are granted whether or not a callback is waiting.
        UserData.Instance.BalanceCurrency.AddGold(StarterPackManager.Instance.STARTERPACK.Gold);
        UserData.Instance.BalanceCurrency.AddGems(StarterPackManager.Instance.STARTERPACK.Gems);
    }

    /// <summary>
    /// Each robot is granted only if it is not already owned, so an owned one yields neither a
    /// duplicate nor XP.
    /// </summary>
    void BuyChristmasPack()
    {
        if (!UserData.Instance.OwnedRobots.Contains(ChristmasPackManager.Instance.r1))
        {
            UserData.Instance.OwnRobotInRealMoney(ChristmasPackManager.Instance.r1, false);

            if (m_buyCallback == null)//xppopup
                XPManager.Instance.AddCurrentXP(ChristmasPackManager.Instance.r1, true);
        }

        if (!UserData.Instance.OwnedRobots.Contains(ChristmasPackManager.Instance.r2))
        {
            UserData.Instance.OwnRobotInRealMoney(ChristmasPackManager.Instance.r2, false);

            if (m_buyCallback == null)//xppopup
                XPManager.Instance.AddCurrentXP(ChristmasPackManager.Instance.r2, true);
        }

        // The combined XP reward is paid once after both robots, then zeroed so it is not paid
        // again.
        if (m_buyCallback == null)//xppopup
        {
            UserData.Instance.BalanceCurrency.AddGems(XPManager.Instance.CombineReward);
            XPManager.Instance.CombineReward = 0;
        }

    }

    /// <summary>
    /// Grants the current pack's two robots, skipping any already owned; no XP or currency is added
    /// here.
    /// </summary>
    void BuyDynamicRobotPack()
    {
        if (!UserData.Instance.OwnedRobots.Contains(DynamicRobotPackManager.Instance.RobotOne))
        {
            UserData.Instance.OwnRobotInRealMoney(DynamicRobotPackManager.Instance.RobotOne, false);
        }

        if (!UserData.Instance.OwnedRobots.Contains(DynamicRobotPackManager.Instance.RobotTwo))
        {
            UserData.Instance.OwnRobotInRealMoney(DynamicRobotPackManager.Instance.RobotTwo, false);
        }
    }

    public void Init()
    { 
        InAppPurchaseUnityNative.Instance.Init();
    }

    public string GetProductPrice(string productID)
    {
        string str = InAppPurchaseUnityNative.Instance.GetProductPrice(productID);

        return str;
    }

    public void BuyProduct(string productID, Action<int> callabck)
    {
        m_buyCallback = callabck;
        m_isProductBuyCalled = true;
        InAppPurchaseUnityNative.Instance.BuyProduct(productID);
    }

    public void RestorePurchases(Action callback)
    {
        m_restoreCallback = callback;
        InAppPurchaseUnityNative.Instance.RestorePurchases();
    }

    public string GetCurrencyCode()
    {
        string str = InAppPurchaseUnityNative.Instance.GetCurrencyCode();
        return str;
    }

	/// <summary>
	/// Takes the same success path without the native store, after setting the callback and flag as
	/// BuyProduct does.
	/// </summary>
	public void PurchaseSuccessfulEditor(string productId, Action<int> callabck)
	{
		m_buyCallback = callabck;
		m_isProductBuyCalled = true;
		PurchaseSuccessful(productId);
	}
	
	public void PurchaseSuccessful(string productId)
	{
        // The substring tests run in this order, so an id matching several goes to the first
        // match. An id matching none is passed to RobotPacksManager as a robot pack.
        if (productId.Contains("gempack"))
        {
			string newproductId = productId;
			// For ids containing "vgp", the last four characters are removed, and that shortened
			// id is what the gems table is searched for.
			if(newproductId.Contains("vgp"))
				newproductId = newproductId.Remove(newproductId.Length - 4,4);

            BuyGemsBundle(newproductId);
        }
        else if (productId.Contains("goldpack"))
        {
            BuyGoldBundle(productId);
        }
        else if (productId.Contains("starterpack"))
        {
            BuyStarterPack();
        }
        else if (productId.Contains("christmaspack"))
        {
            BuyChristmasPack();
        }
        else if (productId.Contains("dynamicrobotpack"))
        {
            BuyDynamicRobotPack();
        }
        else
        {
            RobotPacksManager.Instance.RestoreRobotPack(productId);
        }

		// The popup appears only for purchases begun through BuyProduct or
		// PurchaseSuccessfulEditor. Its handler only plays a tap sound, and only when sounds are
		// loaded.
		if (m_isProductBuyCalled)
		{
            GenericPopup.ShowPopup(MenuBaseScreen.GetTextByTextID("iap_purchase_successful"), MenuBaseScreen.GetTextByTextID("iap_purchase_successful"), string.Empty, MenuBaseScreen.GetTextByTextID("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            }
            , false);
            m_isProductBuyCalled = false;
		}

		// The callback gets m_valToReturn, then both are reset so that a later purchase cannot
		// reuse them.
		if (m_buyCallback!=null)
		{
			m_buyCallback (m_valToReturn);
            m_valToReturn = 0;
			m_buyCallback = null;
		}
        FileSystem.Instance.ManualSaveToCloud();
		// This pref key records whether any purchase has been seen, which picks the first or
		// repeat time event. The level is zero-padded to three digits, so level 7 posts
		// "league_node_007".
		if (!CustomPlayerPref.HasKey("_kFirstPurchaseDone_timeEvent"))
		{
			CustomPlayerPref.SetInt("_kFirstPurchaseDone_timeEvent", 1);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_purchase_time_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), productId,0);
		}
		else
		{
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("repeat_purchase_time_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), productId,0);
		}

		// The reason event is posted only when both reason strings are set. The first-purchase
		// reason key is written only then, so the first reason event goes out with the first
		// purchase that has a reason. The strings are cleared after posting so that each reason is
		// reported once.
		if (!CustomPlayerPref.HasKey("_kFirstPurchaseDone_reasonEvent"))
		{
			if (CustomAnalytics.PURCHASE_REASON_ST2 == string.Empty || CustomAnalytics.PURCHASE_REASON_ST3 == string.Empty)
			{
			}
			else
			{

				CustomPlayerPref.SetInt("_kFirstPurchaseDone_reasonEvent", 1);
				CustomAnalytics.PURCHASE_REASON_ST1 = "first_purchase_reason_v2";
				CustomAnalytics.PURCHASE_REASON_N = productId;
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(CustomAnalytics.PURCHASE_REASON_ST1, CustomAnalytics.PURCHASE_REASON_ST2, CustomAnalytics.PURCHASE_REASON_ST3, CustomAnalytics.PURCHASE_REASON_N,0);
				CustomAnalytics.PURCHASE_REASON_ST2 = string.Empty;
				CustomAnalytics.PURCHASE_REASON_ST3 = string.Empty;
			}
		}
		else
		{
			if (CustomAnalytics.PURCHASE_REASON_ST2 == string.Empty || CustomAnalytics.PURCHASE_REASON_ST3 == string.Empty)
			{

			}
			else
			{
				CustomAnalytics.PURCHASE_REASON_ST1 = "repeat_purchase_reason_v2";
				CustomAnalytics.PURCHASE_REASON_N = productId;
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V(CustomAnalytics.PURCHASE_REASON_ST1, CustomAnalytics.PURCHASE_REASON_ST2, CustomAnalytics.PURCHASE_REASON_ST3, CustomAnalytics.PURCHASE_REASON_N,0);
				CustomAnalytics.PURCHASE_REASON_ST2 = string.Empty;
				CustomAnalytics.PURCHASE_REASON_ST3 = string.Empty;
			}
		}


        // Distribution events cover only gem, gold and starter pack purchases, checked in the same
        // order as the routing above.
        if (productId.Contains("gempack"))
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "gempacks_click_distribution", "gempack_bought", productId, 0);
        }
        else if (productId.Contains("goldpack"))
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "goldpacks_click_distribution", "goldpack_bought", productId, 0);
        }
        else if (productId.Contains("starterpack"))
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "starterpack_click_distribution", "starterpack_bought", productId, 0);
        }
    }



    /// <summary>
    /// Runs the callback given to RestorePurchases once and drops it, so later calls do nothing
    /// until the next RestorePurchases.
    /// </summary>
    public void RestoreSuccessful()
    {
        if (m_restoreCallback != null)
        {
            m_restoreCallback();
            m_restoreCallback = null;
        }
    }
}

/// <summary>
/// One row of the gems shop table; no setters exist, so it does not change after construction.
/// </summary>
public class GemsData
{
    string m_sGemsBundleName;
    string m_sGemsProductID;
    int m_iGemsBaseValue;
    int m_iGemsPercentageValue;
    int m_iGemsBonusValue;
    string m_sGemOfferProductID;
    int m_iGemsOfferPercentageValue;

    public GemsData(string name, string productID, int baseValue, int percentageValue, int bonusValue, string offerProductID, int offerPercentageValue)
    {
        m_sGemsBundleName = name;
        m_sGemsProductID = productID;
        m_iGemsBaseValue = baseValue;
        m_iGemsPercentageValue = percentageValue;
        m_iGemsBonusValue = bonusValue;
        m_sGemOfferProductID = offerProductID;
        m_iGemsOfferPercentageValue = offerPercentageValue;
    }

    /// <summary>
    /// The total is base plus bonus, and the percentage fields do not enter it: base 100 with bonus
    /// 20 gives 120.
    /// </summary>
    public int TotalGems
    {
        get
        {
            return GemsBaseValue + GemsBonusValue;
        }
    }

    public string GemsBundleName
    {
        get
        {
            return m_sGemsBundleName;
        }
    }

    public string GemsProductID
    {
        get
        {
            return m_sGemsProductID;
        }
    }

    public int GemsBaseValue
    {
        get
        {
            return m_iGemsBaseValue;
        }
    }

    public int GemsPercentageValue
    {
        get
        {
            return m_iGemsPercentageValue;
        }
    }

    public int GemsBonusValue
    {
        get
        {
            return m_iGemsBonusValue;
        }
    }

    public string GemsOfferProductID
    {
        get
        {
            return m_sGemOfferProductID;
        }
    }

    public int GemsOfferPercentageValue
    {
        get
        {
            return m_iGemsOfferPercentageValue;
        }
    }
}

/// <summary>
/// Gold counterpart of GemsData, with the same seven fields and the same total rule.
/// </summary>
public class GoldData
{
    string m_sGoldBundleName;
    string m_sGoldProductID;
    int m_iGoldBaseValue;
    int m_iGoldPercentageValue;
    int m_iGoldBonusValue;
    string m_sGoldOfferProductID;
    int m_iGoldOfferPercentageValue;

    public GoldData(string name, string productID, int baseValue, int percentageValue, int bonusValue, string offerProductID, int offerPercentageValue)
    {
        m_sGoldBundleName = name;
        m_sGoldProductID = productID;
        m_iGoldBaseValue = baseValue;
        m_iGoldPercentageValue = percentageValue;
        m_iGoldBonusValue = bonusValue;
        m_sGoldOfferProductID = offerProductID;
        m_iGoldOfferPercentageValue = offerPercentageValue;
    }

    public int TotalGold
    {
        get
        {
            return GoldBaseValue + GoldBonusValue;
        }
    }

    public string GoldBundleName
    {
        get
        {
            return m_sGoldBundleName;
        }
    }

    public string GoldProductID
    {
        get
        {
            return m_sGoldProductID;
        }
    }

    public int GoldBaseValue
    {
        get
        {
            return m_iGoldBaseValue;
        }
    }

    public int GoldPercentageValue
    {
        get
        {
            return m_iGoldPercentageValue;
        }
    }

    public int GoldBonusValue
    {
        get
        {
            return m_iGoldBonusValue;
        }
    }

    public string GoldOfferProductID
    {
        get
        {
            return m_sGoldOfferProductID;
        }
    }

    public int GoldOfferPercentageValue
    {
        get
        {
            return m_iGoldOfferPercentageValue;
        }
    }
}
