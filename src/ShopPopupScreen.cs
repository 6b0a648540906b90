/*
 * Fills three scroll lists with buy items: gem packs and gold packs from IAPManager, and robot
 * packs from RobotPacksManager. Each item is named after its product id, and BuyButtonDelegate
 * reads that name back to know what to buy. ShowScreen rebuilds the lists first and then turns on
 * the tab for DefaultTab; ChangeTabDelegate shows the matching list, and ShowOffer points the
 * countdown at that tab's offer. When the countdown runs out, it calls UpdateScreen on this
 * screen, which lists the packs again and re-checks the offers. A successful purchase refreshes
 * the user data screen and opens InAppSuccessPopUp.
 */
using System;
using UnityEngine;

/// <summary>
/// The store: gem packs, gold packs and robot packs on three tabs. DefaultTab picks the tab shown
/// on opening. Prices come from the store; on the days of a gem or gold offer the offer products
/// are sold instead. Buying goes through IAPManager; closing returns to the popup open before.
/// </summary>
public class ShopPopupScreen : PopupBase, IMenuScreen
{
    /// <summary>
    /// Set in Awake, so it holds the last shop that woke and stays null until one has.
    /// </summary>
    public static ShopPopupScreen Instance { get; private set; }

    /// <summary>
    /// Read only by ShowScreen; any value other than GOLD or ROBOTS opens the gems tab.
    /// </summary>
    public eShopScreenTab DefaultTab { get; set; }
    /// <summary>
    /// Null or empty makes closing hide the popup; otherwise closing shows the popup of this name.
    /// </summary>
    public string BackToPopupName { get; set; }

    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIRadioBtn m_gemsRadioBtn;
    private UIRadioBtn m_goldRadioBtn;
    private UIRadioBtn m_robotsRadioBtn;
    private UIScrollList m_gemsScrollList;
    private UIScrollList m_goldScrollList;
    private UIScrollList m_robotsScrollList;
    /// <summary>
    /// Active only while the tab that is on has an offer running today (see ShowOffer).
    /// </summary>
    private GameObject m_offerObject;
    private TimeCountDown m_offerCountDown;
    /// <summary>
    /// Loaded once and cloned by AddItem for every item of every list.
    /// </summary>
    private GameObject m_itemPrefab;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // Children are found by fixed paths, so a renamed child in the prefab gives null here and
        // fails on first use.
        GetAllHandler();
    }

    public override void GetAllHandler()
    {
        base.GetAllHandler();

        m_trans = transform.Find("shop/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("shop/bg/close_button").GetComponent<UIButton>();
        m_gemsRadioBtn = transform.Find("shop/tabs/gems_tab").GetComponent<UIRadioBtn>();
        m_goldRadioBtn = transform.Find("shop/tabs/gold_tab").GetComponent<UIRadioBtn>();
        m_robotsRadioBtn = transform.Find("shop/tabs/robots_tab").GetComponent<UIRadioBtn>();
        m_gemsScrollList = transform.Find("shop/gems_list").GetComponent<UIScrollList>();
        m_goldScrollList = transform.Find("shop/gold_list").GetComponent<UIScrollList>();
        m_robotsScrollList = transform.Find("shop/robots_list").GetComponent<UIScrollList>();
        m_offerObject = transform.Find("shop/offer").gameObject;
        m_offerCountDown = transform.Find("shop/offer/count_down_time").GetComponent<TimeCountDown>();
        // Gives the countdown a screen to call back: when its target time is reached, it calls
        // UpdateScreen once, so the lists are rebuilt with the product ids that are valid then.
        m_offerCountDown.UpdateScreen = this;
        m_itemPrefab = Resources.Load("menu_prefabs/ShopItemContainer") as GameObject;

        // Tapping the background and tapping the close button both close the shop.
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_gemsRadioBtn.SetValueChangedDelegate(ChangeTabDelegate);
        m_goldRadioBtn.SetValueChangedDelegate(ChangeTabDelegate);
        m_robotsRadioBtn.SetValueChangedDelegate(ChangeTabDelegate);
    }

    public override void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
        // The lists are rebuilt before a tab is chosen, so the list that gets shown is already
        // filled.
        UpdateScreen();

        UIRadioBtn tab = m_gemsRadioBtn;
        if (DefaultTab == eShopScreenTab.GOLD)
        {
            tab = m_goldRadioBtn;
        }
        else if (DefaultTab == eShopScreenTab.ROBOTS)
        {
            tab = m_robotsRadioBtn;
        }

        // If the tab is already on, ChangeTabDelegate is called directly so the lists and the
        // offer still match it; otherwise setting Value is left to reach it through the delegate
        // set in GetAllHandler.
        if (tab.Value)
        {
            ChangeTabDelegate(tab);
        }
        else
        {
            tab.Value = true;
        }
    }

    // Lists the packs again, with the current prices and offers.
    public override void UpdateScreen()
    {
        base.UpdateScreen();

        // Each list is emptied before it is filled, so repeated calls don't add the same packs
        // twice.
        m_gemsScrollList.ClearList(true);
        // Read once per list, so every item in a list uses the same choice. On a gem offer day an
        // item gets GemsOfferProductID and GemsOfferPercentageValue; on other days it gets
        // GemsProductID and GemsPercentageValue.
        bool gemOffer = IAPOfferManager.Instance.IsGemOfferValidToday;
        foreach (GemsData gems in IAPManager.Instance.GemsDataList)
        {
            AddItem(m_gemsScrollList, gemOffer ? gems.GemsOfferProductID : gems.GemsProductID, Globals.GEM_PREFIX + gems.TotalGems,
                gemOffer ? gems.GemsOfferPercentageValue : gems.GemsPercentageValue);
        }

        m_goldScrollList.ClearList(true);
        bool goldOffer = IAPOfferManager.Instance.IsGoldOfferValidToday;
        foreach (GoldData gold in IAPManager.Instance.GoldDataList)
        {
            AddItem(m_goldScrollList, goldOffer ? gold.GoldOfferProductID : gold.GoldProductID, Globals.GOLD_PREFIX + gold.TotalGold,
                goldOffer ? gold.GoldOfferPercentageValue : gold.GoldPercentageValue);
        }

        m_robotsScrollList.ClearList(true);
        bool robotOffer = IAPOfferManager.Instance.IsRobotOfferValidToday;
        foreach (RobotsPackData pack in RobotPacksManager.Instance.RobotPacks)
        {
            // Outside a robot offer the bonus is 0, and AddItem turns 0 into an empty bonus label.
            AddItem(m_robotsScrollList, robotOffer ? pack.RobotsOfferProductID : pack.RobotsProductID, RobotPackText(pack),
                robotOffer ? pack.OfferPercentage : 0);
        }

        // Runs last so the countdown follows the offers just read and the tab that is on.
        ShowOffer();
    }

    /// <summary>
    /// The product id decides both the price shown and the item's name, and BuyButtonDelegate
    /// recovers the id from that name. A bonus of 25 shows "+25%"; 0 or less shows nothing.
    /// </summary>
    private void AddItem(UIScrollList scrollList, string productId, string amount, int bonusPercentage)
    {
        GameObject item = Instantiate(m_itemPrefab);
        // buy_button sits at item/buy_button under this root, so the button's parent's parent is
        // this object.
        item.name = productId;
        item.transform.Find("item/amount").GetComponent<SpriteText>().Text = amount;
        item.transform.Find("item/bonus").GetComponent<SpriteText>().Text = bonusPercentage > 0 ? string.Format("+{0}%", bonusPercentage) : string.Empty;
        item.transform.Find("item/price").GetComponent<SpriteText>().Text = IAPManager.Instance.GetProductPrice(productId);
        item.transform.Find("item/buy_button").GetComponent<UIButton>().SetValueChangedDelegate(BuyButtonDelegate);
        scrollList.AddItem(item);
    }

    /// <summary>
    /// The first robot is always listed. The second and third are added only when their names are
    /// set, each on a new line. A pack of two robots gives two lines.
    /// </summary>
    private string RobotPackText(RobotsPackData pack)
    {
        string text = GetTextById("robot_name_" + pack.RobotName1);
        if (!string.IsNullOrEmpty(pack.RobotName2))
        {
            text += "\n" + GetTextById("robot_name_" + pack.RobotName2);
        }
        if (!string.IsNullOrEmpty(pack.RobotName3))
        {
            text += "\n" + GetTextById("robot_name_" + pack.RobotName3);
        }
        return text;
    }

    // The time left of the offer of the tab shown.
    private void ShowOffer()
    {
        // Checked in the order gems, gold, robots. Only a tab that is on and has an offer running
        // today sets the target time; otherwise the offer object is hidden.
        bool offer = false;
        if (m_gemsRadioBtn.Value && IAPOfferManager.Instance.IsGemOfferValidToday)
        {
            offer = true;
            // A target time that differs from the previous one restarts the countdown (see
            // TimeCountDown.TargetTime).
            m_offerCountDown.TargetTime = IAPOfferManager.Instance.GetGemOfferEndDateTime();
        }
        else if (m_goldRadioBtn.Value && IAPOfferManager.Instance.IsGoldOfferValidToday)
        {
            offer = true;
            m_offerCountDown.TargetTime = IAPOfferManager.Instance.GetGoldOfferEndDateTime();
        }
        else if (m_robotsRadioBtn.Value && IAPOfferManager.Instance.IsRobotOfferValidToday)
        {
            offer = true;
            m_offerCountDown.TargetTime = IAPOfferManager.Instance.GetRobotOfferEndDateTime();
        }
        m_offerObject.SetActive(offer);
    }

    private void ChangeTabDelegate(IUIObject obj)
    {
        // Calls from a radio button that holds false return early, so only the button that is on
        // drives the switch.
        if (obj.gameObject.GetComponent<UIRadioBtn>().Value == false)
        {
            return;
        }

        // Exactly the list whose radio button is on stays active.
        m_gemsScrollList.gameObject.SetActive(m_gemsRadioBtn.Value);
        m_goldScrollList.gameObject.SetActive(m_goldRadioBtn.Value);
        m_robotsScrollList.gameObject.SetActive(m_robotsRadioBtn.Value);
        ShowOffer();
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Null and empty both count as having no popup to go back to.
        if (string.IsNullOrEmpty(BackToPopupName))
        {
            MenuControllerObject.HidePopupScreen();
        }
        else
        {
            MenuControllerObject.ShowPopupScreen(BackToPopupName);
        }
    }

    private void BuyButtonDelegate(IUIObject obj)
    {
        // The button's parent's parent is the item root named in AddItem, so this yields the
        // product id of the item that was tapped.
        string productId = obj.transform.parent.parent.name;
        // The product id is captured here for the success callback; the amount comes from
        // BuyStoreProduct when it calls back.
        BuyStoreProduct(productId, (int amount) =>
        {
            PurchaseSuccessful(productId, amount);
        });
    }

    // Shows what was bought: gem and gold packs by bundle name, as InAppSuccessPopup knows them.
    private void PurchaseSuccessful(string productId, int amount)
    {
        // Refreshes the user data screen so the new balances show behind the success popup.
        MenuControllerObject.UserDataScreenObject.UpdateScreen();

        // Robot is the default. An id found in neither the gem list nor the gold list is shown as
        // a robot purchase with an empty bundle name.
        InAppSuccessPopup.ePurchaseType purchaseType = InAppSuccessPopup.ePurchaseType.Robot;
        string bundleName = string.Empty;
        GemsData gems = IAPManager.Instance.GemsDataList.Find(a => a.GemsProductID == productId || a.GemsOfferProductID == productId);
        GoldData gold = IAPManager.Instance.GoldDataList.Find(a => a.GoldProductID == productId || a.GoldOfferProductID == productId);
        // Gems are checked before gold, so an id present in both lists counts as gems.
        if (gems != null)
        {
            purchaseType = InAppSuccessPopup.ePurchaseType.Gems;
            bundleName = gems.GemsBundleName;
        }
        else if (gold != null)
        {
            purchaseType = InAppSuccessPopup.ePurchaseType.Gold;
            bundleName = gold.GoldBundleName;
        }

        MenuControllerObject.ShowMiniPopupScreen("InAppSuccessPopUp");
        MenuControllerObject.InAppSuccessPopUp.ShowPopup(GetTextById("iap_purchase_successful"), string.Empty, GetTextById("ok_text"),
            purchaseType, bundleName, amount, null);
    }
}
