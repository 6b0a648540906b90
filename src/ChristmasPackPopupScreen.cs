/*
 * Fills two robot cards, the offer percentage and two store prices each time the popup is shown,
 * and sells the offer product through BuyStoreProduct. When the purchase calls back, both robots
 * get XP, a level-up popup may open, this popup closes if it is still current, and the user-data
 * bar is refreshed.
 */
using UnityEngine;

/// <summary>
/// The Christmas pack offer: the two robots of ChristmasPackManager at a discount, bought through
/// the store.
/// </summary>
public class ChristmasPackPopupScreen : PopupBase, IMenuScreen
{
    private const string ProductID = "christmaspack2015";
    private const string OfferProductID = "christmaspack2015offer";

    private UIButton m_buyButton;
    private UIButton m_cancelButton;
    private RobotHolder m_robotOneInfo;
    private RobotHolder m_robotTwoInfo;
    private SpriteText m_offerPercentageSpriteText;
    private SpriteText m_sellingPriceSpriteText;
    private SpriteText m_oldPriceSpriteText;

    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    public override void GetAllHandler()
    {
        base.GetAllHandler();

        m_buyButton = transform.Find("christmaspack/buy_button").GetComponent<UIButton>();
        m_cancelButton = transform.Find("christmaspack/bg/close_button").GetComponent<UIButton>();
        m_offerPercentageSpriteText = transform.Find("christmaspack/offer/offer_percentage").GetComponent<SpriteText>();
        m_sellingPriceSpriteText = transform.Find("christmaspack/selling_price").GetComponent<SpriteText>();
        m_oldPriceSpriteText = transform.Find("christmaspack/offer/old_selling_price").GetComponent<SpriteText>();
        // Each RobotHolder wraps one robot card under its own child of the prefab.
        m_robotOneInfo = new RobotHolder(transform.Find("christmaspack/robot_one_info"));
        m_robotTwoInfo = new RobotHolder(transform.Find("christmaspack/robot_two_info"));

        m_cancelButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_buyButton.SetValueChangedDelegate(BuyButtonDelegate);
    }

    public override void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
        SetRobotInfo(ChristmasPackManager.Instance.r1, m_robotOneInfo);
        SetRobotInfo(ChristmasPackManager.Instance.r2, m_robotTwoInfo);
        SetPrice();
        m_offerPercentageSpriteText.Text = string.Format(GetTextById("starter_pack_offer_percentage"), ChristmasPackManager.Instance.OfferPercentage);
    }

    private void SetRobotInfo(string robotName, RobotHolder robotHolder)
    {
        // Every shown value comes from a RobotInfo built from the robot name. The tier text is
        // left empty.
        RobotInfo robotInfo = new RobotInfo(robotName);

        robotHolder.m_robotName.Text = GetTextById("robot_name_" + robotInfo.Name);
        robotHolder.m_robotGen.Text = GetTextById(robotInfo.Generation);
        robotHolder.m_robotRating.Text = Globals.RatingSymbol + robotInfo.Stats.Rating.ToString();
        robotHolder.m_robotTier.Text = string.Empty;
        // The logo texture and its "_Alpha" companion are both looked up under
        // menu_prefabs/robot_logo by the robot's StateManagerDataName.
        robotHolder.m_robotLogo.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_logo/" + robotInfo.StateManagerDataName);
        robotHolder.m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_logo/" + robotInfo.StateManagerDataName + "_Alpha"));
        // The event image is chosen by the robot's faction name in lower case.
        robotHolder.m_eventImage.SetTexture(Resources.Load("events_images/" + robotInfo.Faction.ToLower()) as Texture2D);
    }

    private void SetPrice()
    {
        // The selling price is the offer product's store price, and the old price is the full
        // product's; both are used as the text the IAP manager returns.
        m_sellingPriceSpriteText.Text = IAPManager.Instance.GetProductPrice(OfferProductID);
        m_oldPriceSpriteText.Text = IAPManager.Instance.GetProductPrice(ProductID);
    }

    private void BuyChristmasPack()
    {
        // The second AddCurrentXP call stands before the ||, so it runs even when the first robot
        // already levelled up. One level-up popup covers either robot.
        bool levelIncreased = XPManager.Instance.AddCurrentXP(ChristmasPackManager.Instance.r1, true);
        levelIncreased = XPManager.Instance.AddCurrentXP(ChristmasPackManager.Instance.r2, true) || levelIncreased;
        if (levelIncreased)
        {
            MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
        }

        // Hides only when this popup is still the current one, so a popup opened since the
        // purchase began is left open.
        if (MenuControllerObject.CurrentPopUpScreen == this)
        {
            MenuControllerObject.HidePopupScreen();
        }
        MenuControllerObject.UserDataScreenObject.UpdateScreen();
    }

    private void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.HidePopupScreen();
    }

    private void BuyButtonDelegate(IUIObject obj)
    {
        // Prices are read again just before buying. When the store purchase calls back, the pack
        // is granted through BuyChristmasPack.
        SetPrice();
        BuyStoreProduct(OfferProductID, (int result) =>
        {
            BuyChristmasPack();
        });
    }
}
