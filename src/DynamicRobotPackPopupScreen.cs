/*
 * Shows a two-robot limited-time offer popup and handles its purchase. Awake resolves the UI
 * widgets and the 3D robot anchors by hierarchy path and wires the two buttons. ShowScreen fills
 * both robot panels, the price and the offer percentage from DynamicRobotPackManager, then
 * rebuilds the robot models under the scene anchors; HideScreen removes those models again. Update
 * refreshes the countdown text every frame while the popup is active. Buying checks the network
 * and ownership, starts the store purchase, and the purchase callback grants XP for both robots,
 * closes the popup and marks the pack unavailable.
 */
using System;
using UnityEngine;

public class DynamicRobotPackPopupScreen : PopupBase, IMenuScreen
{
    private UIButton m_buyButton;
    private UIButton m_cancelButton;
    private RobotHolder m_robotOneInfo;
    private RobotHolder m_robotTwoInfo;
    private SpriteText m_offerPercentageSpriteText;
    private SpriteText m_offerTimeSpriteText;
    private SpriteText m_sellingPriceSpriteText;
    private Transform m_myRobotCamera;
    /// <summary>
    /// Scene anchor for the first robot's model; LoadRobots parents the instance here and
    /// DeleteRobots clears its children.
    /// </summary>
    private Transform m_robotOneObj;
    private Transform m_robotTwoObj;

    private void Awake()
    {
        // Lookups happen in Awake so every field is set before ShowScreen or Update can use it.
        base.Awake();
        GetAllHandler();
    }
    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();

        if (gameObject.activeSelf)
        {
            // The remaining TimeSpan is truncated to whole seconds, so 90.7 seconds shows as 90; a
            // negative value means the offer has expired and the text is cleared.
            int time = (int)DynamicRobotPackManager.Instance.UpdateTime().TotalSeconds;
            if (time >= 0)
            {
                m_offerTimeSpriteText.Text = string.Format(GetTextById("offer_time_text"), Utility.FormatTime(time));
            }
            else
            {
                m_offerTimeSpriteText.Text = string.Empty;
            }    
        }
    }

    public void GetAllHandler()
    {
        Transform robotOneInfoTransform;
        Transform robotTwoInfoTransform;

        // Paths are relative to this popup, and a missing child makes GetComponent throw, so these
        // paths must match the prefab hierarchy.
        m_buyButton = transform.Find("dynamicpack/buy_button").GetComponent<UIButton>();
        m_cancelButton = transform.Find("dynamicpack/bg/close_button").GetComponent<UIButton>();
        m_offerPercentageSpriteText = transform.Find("dynamicpack/offer/offer_percentage").GetComponent<SpriteText>();
        m_offerTimeSpriteText = transform.Find("dynamicpack/offer/offer_time_text").GetComponent<SpriteText>();
        m_sellingPriceSpriteText = transform.Find("dynamicpack/selling_price").GetComponent<SpriteText>();
        robotOneInfoTransform = transform.Find("dynamicpack/robot_one_info");
        robotTwoInfoTransform = transform.Find("dynamicpack/robot_two_info");

        m_robotOneInfo = new RobotHolder(robotOneInfoTransform);
        m_robotTwoInfo = new RobotHolder(robotTwoInfoTransform);

        // GameObject.Find searches the whole loaded scene, so these objects must exist and be
        // active when Awake runs, not only inside this popup.
        Transform robots3DParent = GameObject.Find("3DDynamicRobots").transform;
        m_myRobotCamera = GameObject.Find("DynamicRobotCam/MyRobotCamera").transform;
        m_robotOneObj = robots3DParent.Find("robot_one");
        m_robotTwoObj = robots3DParent.Find("robot_two");

        m_cancelButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_buyButton.SetValueChangedDelegate(BuyButtonDelegate);
    }

    /// <summary>
    /// Declared with new, so a call through a PopupBase-typed reference runs the base method
    /// instead of this one.
    /// </summary>
    public new void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
        SetDynamicPackRobots(DynamicRobotPackManager.Instance.RobotOne, m_robotOneInfo);
        SetDynamicPackRobots(DynamicRobotPackManager.Instance.RobotTwo, m_robotTwoInfo);
        SetDynamicRobotPackPrice();
        m_offerPercentageSpriteText.Text = string.Format(GetTextById("starter_pack_offer_percentage"), DynamicRobotPackManager.Instance.OfferPercentage.ToString());

        // Existing models are cleared first so that showing the popup again does not stack a
        // second copy under each anchor.
        DeleteRobots();
        LoadRobots(DynamicRobotPackManager.Instance.RobotOne, m_robotOneObj);
        LoadRobots(DynamicRobotPackManager.Instance.RobotTwo, m_robotTwoObj);

        // Logs that the screen was opened, tagged with both robot ids.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "dynamic_robot_pack_screen", DynamicRobotPackManager.Instance.RobotOne, DynamicRobotPackManager.Instance.RobotTwo, 0);
    }

    public new bool HideScreen(bool immidiate = false)
    {  
        base.HideScreen(immidiate);
        DeleteRobots();

        return true;
    }

    public new void UpdateScreen()
    {
        base.UpdateScreen();
    }

    public new string BackScreenName()
    {
        // The base result is discarded and an empty name is returned.
        base.BackScreenName();
        return string.Empty;
    }

    private void BuyDynamicRobotPack()
    {
        bool bLevelIncreased = false;
        string robotName = DynamicRobotPackManager.Instance.RobotOne;

        // The XP key is the id up to the first underscore; for example "abc_2" becomes "abc",
        // while an id with no underscore is used whole.
        if (robotName.Contains("_"))
        {
            robotName = DynamicRobotPackManager.Instance.RobotOne.Substring(0, robotName.IndexOf('_'));
        }

        // A true result is treated as a level-up; the second robot still receives XP even when the
        // first one already levelled.
        if (XPManager.Instance.AddCurrentXP(robotName, true))
        {
            bLevelIncreased = true;
        }

        robotName = DynamicRobotPackManager.Instance.RobotTwo;

        if (robotName.Contains("_"))
        {
            robotName = DynamicRobotPackManager.Instance.RobotTwo.Substring(0, robotName.IndexOf('_'));
        }

        if (XPManager.Instance.AddCurrentXP(robotName, true))
        {
            bLevelIncreased = true;
        }

        if (bLevelIncreased)
        {
            MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
        }

        // Hides only when this popup is still the current one, so a different popup that is now on
        // top is not closed.
        if (MenuControllerObject.CurrentPopUpScreen == this)
        {
            MenuControllerObject.HidePopupScreen();
        }

        // Clearing availability and the user-data entry keeps the offer from being shown again
        // after purchase.
        DynamicRobotPackManager.Instance.IsPackAvailable = false;
        MenuControllerObject.UserDataScreenObject.DisableDynamicRobotPack();
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("Dynamic_robotpack_IAP_v2", DynamicRobotPackManager.Instance.RobotOne, DynamicRobotPackManager.Instance.RobotTwo, 0);
    }

    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        // Recursion applies the layer to every descendant, so rendering that filters by layer
        // includes the whole model.
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    private void DeleteRobots()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and each index reaches a different child.
        for (var i = 0; i < m_robotOneObj.childCount; i++)
        {
            Destroy(m_robotOneObj.GetChild(i).gameObject);
        }

        for (var i = 0; i < m_robotTwoObj.childCount; i++)
        {
            Destroy(m_robotTwoObj.GetChild(i).gameObject);
        }
    }

    private void LoadRobots(string robotName, Transform parent)
    {
        RobotInfo robotInfo = new RobotInfo(robotName);

        // Builds the prefab path "robots/<Name>/<Name>"; low-detail devices load the "_lo" variant
        // of the same model.
        string robotPath = "robots/" + robotInfo.Name + "/" + robotInfo.Name;

        if (Globals.IsLDDevice)
        {
            robotPath += "_lo";
        }

        Transform playerControllerPrefab = Instantiate((Transform)CustomResources.Load(robotPath, typeof(Transform), TorriMexAB.mainBundle));
        ChangeLayersRecursively(playerControllerPrefab, "DynamicRobot");
        playerControllerPrefab.name = robotInfo.Name;
        playerControllerPrefab.parent = parent;
        // Resetting the local transform puts the model exactly on its anchor, scaled uniformly by
        // the robot's multiplier.
        playerControllerPrefab.localPosition = Vector3.zero;
        playerControllerPrefab.localRotation = Quaternion.Euler(0f, 0f, 0f);
        playerControllerPrefab.localScale = robotInfo.ScaleMultipler * Vector3.one;

        string animationName = "stylepose";

        Animation animationComp = playerControllerPrefab.GetComponent<Animation>();

        // Prefabs without an Animation component get one, so the GetComponent calls below find a
        // component to add the clip to.
        if (animationComp == null)
        {
            playerControllerPrefab.gameObject.AddComponent<Animation>();
        }

        // The pose clip is keyed by StateManagerDataName rather than Name, for example
        // "robots/X/animation/X@stylepose".
        string firstSpinePath = "robots/" + robotInfo.StateManagerDataName + "/animation/" + robotInfo.StateManagerDataName + "@" + animationName;
        playerControllerPrefab.GetComponent<Animation>().AddClip((AnimationClip)CustomResources.Load(firstSpinePath, typeof(AnimationClip), TorriMexAB.mainBundle), animationName);
        playerControllerPrefab.GetComponent<Animation>().Play(animationName);

        MeshRenderer[] playerMeshRenderer = playerControllerPrefab.GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < playerMeshRenderer.Length; i++)
        {
            // Light probes are turned on for each mesh renderer in the model.
            playerMeshRenderer[i].useLightProbes = true;
        }

        Utility.DisableObjectWithName(playerControllerPrefab, "boss");
    }

    private void SetDynamicPackRobots(string robotName, RobotHolder robotHolder)
    {
        RobotInfo robotInfo = new RobotInfo(robotName);

        robotHolder.m_robotName.Text = GetTextById("robot_name_" + robotInfo.Name);
        robotHolder.m_robotGen.Text = GetTextById(robotInfo.Generation);
        // The rating text is the prefixed glyph followed by the numeric rating.
        robotHolder.m_robotRating.Text = "†" + robotInfo.Stats.Rating.ToString();
        robotHolder.m_robotTier.Text = string.Empty;
        ((Renderer)robotHolder.m_robotLogo.GetComponent<Renderer>()).material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_logo/" + robotInfo.StateManagerDataName);
        ((Renderer)robotHolder.m_robotLogo.GetComponent<Renderer>()).material.SetTexture("_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_logo/" + robotInfo.StateManagerDataName + "_Alpha"));
        // Enum.Parse throws if the Faction text matches no eFactionType name; the lowercased name
        // selects the event image.
        eFactionType faction = (eFactionType)System.Enum.Parse(typeof(eFactionType), robotInfo.Faction);
        robotHolder.m_eventImage.SetTexture(Resources.Load("events_images/" + faction.ToString().ToLower()) as Texture2D);
    }

    private void SetDynamicRobotPackPrice()
    {
        string strPrice = string.Empty;

        // The displayed price is the store's string for the pack product id, shown as returned.
        strPrice = IAPManager.Instance.GetProductPrice("ironkill.dynamicrobotpack");

        m_sellingPriceSpriteText.Text = strPrice;
    }

    #region ========DELEGATE METHOD FOR EVENT=========
    void CloseButtonDelegate(IUIObject obj)
    {
        // The sound is skipped when the UI effects dictionary has not been filled.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }

        MenuControllerObject.HidePopupScreen();
    }

    void BuyButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Without a network connection only a notice is shown and no purchase starts.
        if (Utility.NetworkAvailability == false)
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty,
                 GetTextById("ok_text"), GenericPopup.PopupType.Confirm, status =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                }, false);
            return;
        }
        else
        {
            // The price label is refreshed from the store before the purchase starts.
            SetDynamicRobotPackPrice();

            // The purchase is blocked only when both robots are already owned; owning just one
            // still lets it go ahead.
            if ((UserData.Instance.OwnedRobots.Contains(DynamicRobotPackManager.Instance.RobotOne) == true) && 
                        (UserData.Instance.OwnedRobots.Contains(DynamicRobotPackManager.Instance.RobotTwo) == true))
            {

                GenericPopup.ShowPopup(string.Empty, GetTextById("dynamic_bought_msg"), string.Empty,
                          GetTextById("ok_text"), GenericPopup.PopupType.Confirm, status =>
                          {
                          }, false);

                return;
            }

            // A button-less processing popup is shown while the store request runs.
            GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), string.Empty,
                     string.Empty, GenericPopup.PopupType.None, status =>
                     {
                     }, false);

            // When the store callback runs, BuyDynamicRobotPack grants the XP, closes this popup
            // and retires the offer.
            IAPManager.Instance.BuyProduct("ironkill.dynamicrobotpack", (int result) =>
            {
                BuyDynamicRobotPack();
            });
        }
    }
    #endregion =========================================
}

/// <summary>
/// Groups one robot panel's widgets; the constructor finds each one by a fixed child name under the
/// given transform, and every name must exist or it throws.
/// </summary>
public class RobotHolder {
    public UIButton m_robotLogo;
    public SpriteText m_robotGen;
    public SpriteText m_robotName;
    public SpriteText m_robotRating;
    public SpriteText m_robotTier;
    public UIButton m_eventImage;

    public RobotHolder(Transform trans) {
        m_eventImage = trans.Find("event_img").GetComponent<UIButton>();
        m_robotLogo = trans.Find("robot_logo").GetComponent<UIButton>();
        m_robotGen = trans.Find("generation_val").GetComponent<SpriteText>();
        m_robotName =trans.Find("robot_name").GetComponent<SpriteText>();
        m_robotRating = trans.Find("rating_val").GetComponent<SpriteText>();
        m_robotTier = trans.Find("robot_tier").GetComponent<SpriteText>();
    }

}
