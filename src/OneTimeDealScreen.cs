/*
 * Shows a one-time discounted offer for the robot whose name UserData holds as ClickedRobotName,
 * and lets the player buy it for half its gem price. Awake looks up every widget once and wires
 * the button handlers. ShowScreen then builds a RobotInfo from the clicked name, fills in stats,
 * prices and ability icons, and spawns the 3D model under the shop's robot parent. A successful
 * deal charges gems, grants ownership and swaps the buy sections for a select button, whose
 * handler stores the robot as selected and returns to BackScreen. Backing out of an unowned robot
 * asks for confirmation first. That path and HideScreen both clear ClickedRobotName, so it must be
 * set again before the next ShowScreen.
 */
using System;
using System.Linq;
using UnityEngine;

public class OneTimeDealScreen : MenuBaseScreen, IMenuScreen
{
    /// <summary>
    /// Name of the menu screen to return to, passed to ShowMenuScreen by the select and back
    /// handlers. As a public field, Unity serializes it, so it can be set in the Inspector.
    /// </summary>
    public string BackScreen;

    Transform panel;
    /// <summary>
    /// Rebuilt from ClickedRobotName on every ShowScreen. The price, stat and ability handlers all
    /// read this instance, so they always reflect the robot shown last.
    /// </summary>
    RobotInfo m_robotInfo;
    UIButton robotLogo;
    UIButton selectButton;
    UIButton dealButton;
    UIButton m_factionImage;
    UIButton backButton;
    UIButton robotDescButton;
    UIButton robotImage;
    SpriteText robotGen;
    SpriteText robotGenOnBottom;
    SpriteText rating;

    SpriteText healthVal;
    SpriteText lightVal;
    SpriteText heavyVal;

    SpriteText gemsAmount;
    SpriteText robotDescription;

    SpriteText instantGemsAmount;
    SpriteText dealGemsAmount;
    SpriteText offerText;

    Transform dealBtnSection;
    Transform instantBuildBtnSection;

    /// <summary>
    /// Copied from m_robotInfo.Name in ShowRobotInfo. The select and deal handlers use it as the
    /// robot key for selection and ownership, while model loading and analytics use
    /// ClickedRobotName instead.
    /// </summary>
    string m_robotName;

    string text_id_robotName = "robot_name_";
    string text_id_gen = "generation_";
    string text_id_faction = "faction_";
    string text_id_owned = "robot_info_owned";
    string text_id_selected = "robot_info_selected";


    UIButton m_healthInfoButton;
    UIButton m_lightDamageInfoButton;
    UIButton m_heavyDamageInfoButton;
    Transform m_robotParent;
    UIProgressBar m_ratingBar;
    EnergyMeter m_energyMeter;
    RobotShopHologram m_robotDeliveryText;

    void Awake()
    {
        base.Awake();
        // Widget lookups run once here, before any ShowScreen, so later methods can assume the
        // cached references are already set.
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
    }

    public void GetAllHandler()
    {
        // Must be resolved before GetHandler runs, because GetHandler finds most widgets relative
        // to this panel.
        panel = transform.Find("CR/RobotInfo");
        GetHandler();
    }
    public void GetHandler()
    {
        robotLogo = panel.Find("robot_logo").GetComponent<UIButton>();        
        backButton = transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
        robotDescButton = transform.Find("CL/info_button").GetComponent<UIButton>();
        robotImage = transform.Find("BC/card/robot_image").GetComponent<UIButton>();        

        robotGen = panel.Find("info_bar/gen").GetComponent<SpriteText>();
        robotGenOnBottom = transform.Find("BC/bottom_bar/gen").GetComponent<SpriteText>();
        rating = panel.Find("info_bar/rating").GetComponent<SpriteText>();

        healthVal = panel.Find("upgrade_panel/health/health_value").GetComponent<SpriteText>();
        lightVal = panel.Find("upgrade_panel/light_damage/light_value").GetComponent<SpriteText>();
        heavyVal = panel.Find("upgrade_panel/heavy_damage/heavy_value").GetComponent<SpriteText>();

        
        offerText = panel.Find("deal/offer/offer_text").GetComponent<SpriteText>();

        instantBuildBtnSection = panel.Find("upgrade_panel/instant_build");
        instantGemsAmount = instantBuildBtnSection.Find("instant_build_button/gems_amount").GetComponent<SpriteText>();
        dealBtnSection = panel.Find("deal");
        dealButton = dealBtnSection.Find("deal_button").GetComponent<UIButton>();
        dealGemsAmount = dealBtnSection.Find("deal_button/gems_amount").GetComponent<SpriteText>();
        // These handlers are registered once here, while the ability slot handlers are registered
        // again each time ShowRobotAbilities rebuilds the icons.
        dealButton.SetValueChangedDelegate(DealOnInstantBuyRobotDelegate);

        selectButton = panel.Find("upgrade_panel/select_button").GetComponent<UIButton>();
        selectButton.SetValueChangedDelegate(SelectRobotDelegate);

        m_healthInfoButton = panel.Find("upgrade_panel/health/stats").GetComponent<UIButton>();
        m_lightDamageInfoButton = panel.Find("upgrade_panel/light_damage/stats").GetComponent<UIButton>();
        m_heavyDamageInfoButton = panel.Find("upgrade_panel/heavy_damage/stats").GetComponent<UIButton>();
        m_ratingBar = panel.Find("info_bar/rating_bar").GetComponent<UIProgressBar>();
        m_energyMeter = panel.Find("info_bar/energy/energy_bg").GetComponent<EnergyMeter>();
        m_factionImage = panel.Find("info_bar/faction_image").GetComponent<UIButton>();
        // GameObject.Find searches only active objects, so the shop robot parent and the delivery
        // hologram must be active in the scene when Awake runs, or these lookups fail.
        m_robotParent = GameObject.Find("shop/robot_shop/robot").transform;
        m_robotDeliveryText = GameObject.Find("RobotDeliveryText").GetComponent<RobotShopHologram>();

        backButton.SetValueChangedDelegate(BackButtonDelegate);
        robotDescButton.SetValueChangedDelegate(RobotDescriptionDelegate);
        m_healthInfoButton.SetValueChangedDelegate(HealthInfoClick);
        m_lightDamageInfoButton.SetValueChangedDelegate(LightDamageInfoClick);
        m_heavyDamageInfoButton.SetValueChangedDelegate(HeavyDamageInfoClick);

        // The description button starts hidden, even though its tap handler is wired above.
        robotDescButton.gameObject.SetActive(false);
    }

    public void ShowScreen(bool immidiate = false)
    {
        gameObject.SetActive(true);
        // The discount figure shown here is a literal, separate from the halving in ShowRobotInfo
        // and DealOnInstantBuyRobotDelegate. Changing the discount therefore means changing all
        // three places.
        offerText.Text = String.Format(GetTextById("offer_text"), "50");
        // Order matters here. m_robotInfo must exist before the info, ability and energy steps
        // below read it, and ShowRobotInfo sets m_robotName, which the select and deal handlers
        // rely on.
        m_robotInfo = new RobotInfo(UserData.Instance.ClickedRobotName);        
        m_robotInfo.ApplySupportCard();
        ShowRobotInfo();        
        ShowRobotAbilities();

        m_energyMeter.RobotCurrentEnergy = m_robotInfo.CurrentEnergy;
        m_energyMeter.UpdateRobotEnergy();

        LoadRobot();
        // The screen is reset to the purchase state on every show, because a previous successful
        // deal may have left only the select button visible.
        dealBtnSection.gameObject.SetActive(true);
        instantBuildBtnSection.gameObject.SetActive(true);
        selectButton.gameObject.SetActive(false);
    }

    public bool HideScreen(bool immidiate = false)
    {
        gameObject.SetActive(false);
        MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(string.Empty));
        // Once this is cleared, ShowScreen should not be called again until a caller sets
        // ClickedRobotName.
        UserData.Instance.ClickedRobotName = string.Empty;
        return true;
    }

    public void UpdateScreen()
    {
        
    }

    public string BackScreenName()
    {
        return BackScreen;
    }

    void LoadRobot()
    {
        // Only the first child is removed. Destroy takes effect at the end of the frame, so the
        // old model briefly stays in the hierarchy next to the new one.
        if (m_robotParent.childCount > 0)
        {
            GameObject.Destroy(m_robotParent.GetChild(0).gameObject);
        }

        // For a robot named alpha this gives robots/alpha/alpha, or robots/alpha/alpha_lo when
        // Globals.IsLDDevice is set.
        String robot_base_bundle_path = "robots/" + UserData.Instance.ClickedRobotName + "/" + UserData.Instance.ClickedRobotName;

        if (Globals.IsLDDevice)
        {
            robot_base_bundle_path += "_lo";
        }

        Transform robot = GameObject.Instantiate((Transform)CustomResources.Load(robot_base_bundle_path, typeof(Transform), TorriMexAB.mainBundle)) as Transform;
        // Every descendant is moved to the RobotShop layer, not just the root, because Unity
        // stores a layer on each GameObject separately.
        ChangeLayersRecursively(robot, "RobotShop");
        robot.name = UserData.Instance.ClickedRobotName;
        robot.parent = m_robotParent;
        robot.localPosition = Vector3.zero;
        // The model sits at the parent's origin, turned 220 degrees about the Y axis. The
        // RobotRotation found by GetComponentInParent, which also checks the parent itself, is
        // then reset.
        robot.localRotation = Quaternion.Euler(0, 220f, 0);

        m_robotParent.GetComponentInParent<RobotRotation>().ResetRotation();

        string animationName = "stylepose";

        Animation anim = robot.GetComponent<Animation>();
        // The clip is added below through GetComponent, so the model needs an Animation component,
        // either from its prefab or from this AddComponent.
        if (anim == null)
        {
            robot.gameObject.AddComponent<Animation>();
        }

        string animRobotName = UserData.Instance.ClickedRobotName;
        // Names containing _se reuse the animation of the part before the first underscore. For
        // example, alpha_se splits into alpha and se, and only alpha is kept.
        if (animRobotName.Contains("_se"))
        {
            string[] components = UserData.Instance.ClickedRobotName.Split('_');
            animRobotName = components[0];
        }

        // For alpha this resolves to robots/alpha/animation/alpha@stylepose, and the clip is
        // registered and played under the name stylepose.
        String robot_animation_bundle_path = "robots/" + animRobotName + "/animation/" + animRobotName + "@" + animationName;

        robot.GetComponent<Animation>().AddClip((AnimationClip)CustomResources.Load(robot_animation_bundle_path, typeof(AnimationClip), TorriMexAB.mainBundle), animationName);
        robot.GetComponent<Animation>().Play(animationName);

        MeshRenderer[] renderers = robot.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            // Every mesh renderer in the model, children included, is switched to use light
            // probes.
            renderers[i].useLightProbes = true;
        }
        
        Utility.DisableObjectWithName(robot, "boss");
    }

    void ShowRobotInfo()
    {
        // When ClickedRobotName is empty, this guard leaves the logo, card, stats and prices as
        // they were, and m_robotName is not updated.
        if (String.IsNullOrEmpty(UserData.Instance.ClickedRobotName)) return;

        m_robotName = m_robotInfo.Name;

        // Logo textures are keyed by StateManagerDataName, while the card image below is keyed by
        // Name. Each main texture needs a matching _Alpha texture for the _AlphaTex slot.
        robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + m_robotInfo.StateManagerDataName) as Texture;
        robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/" + m_robotInfo.StateManagerDataName + "_Alpha") as Texture);

        robotImage.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_card/" + m_robotName) as Texture;
        robotImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_card/" + m_robotName + "_Alpha") as Texture);
        
        // The pro_robot marker on the logo is shown for names containing _se and hidden for all
        // others, which also resets it after a previous robot.
        if (m_robotName.Contains("_se"))
        {
            robotLogo.transform.Find("pro_robot").gameObject.SetActive(true);
        }
        else
        {
            robotLogo.transform.Find("pro_robot").gameObject.SetActive(false);
        }

        robotGen.Text = GetTextById(m_robotInfo.Generation);
        robotGenOnBottom.Text = robotGen.Text;
        EnableRobotFaction(m_robotInfo.Faction);
        // The rating is shown after a fixed prefix glyph, and the bar fill is Rating divided by
        // MaxRating.
        rating.Text = "†" + m_robotInfo.Stats.Rating.ToString();
        m_ratingBar.Value = m_robotInfo.Stats.Rating / m_robotInfo.Stats.MaxRating;

        float healthBonus = SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEALTH);
        float heavyBonus = SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEAVYDAMAGE);
        float lightBonus = SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.LIGHTDAMAGE);

        // Each stat reads as the upgraded value, then the research bonus color code, then +~ and
        // the summed support card bonus. For example, health 1200 with a bonus of 50 becomes 1200,
        // the color code, then +~50.
        healthVal.Text = m_robotInfo.Stats.Health.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + healthBonus.ToString();
        lightVal.Text = m_robotInfo.Stats.LightDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + lightBonus.ToString();
        heavyVal.Text = m_robotInfo.Stats.HeavyDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + heavyBonus.ToString();

        instantGemsAmount.Text = "‰ " + m_robotInfo.Price.Gems.ToString("###,###");
        // The deal price is halved with integer division, so a 1001-gem robot shows 500. That is
        // the same amount DealOnInstantBuyRobotDelegate charges.
        dealGemsAmount.Text = "‰ " + (m_robotInfo.Price.Gems / 2).ToString("###,###");
    }
    private void EnableRobotFaction(string strFaction)
    {
        // Enum.Parse throws if the faction string matches no eFactionType member. The lowercase
        // enum name then selects the texture under events_images.
        eFactionType faction = (eFactionType)Enum.Parse(typeof(eFactionType), strFaction);
        m_factionImage.SetTexture(Resources.Load("events_images/" + faction.ToString().ToLower()) as Texture2D);
    }

    void ShowRobotAbilities()
    {
        Transform commonSlot = panel.Find("upgrade_panel/abilities/common");
        // The previous robot's icon is destroyed before the new one is parented into the slot.
        if (commonSlot.childCount > 0)
        {
            GameObject.DestroyObject(commonSlot.GetChild(0).gameObject);
        }

        // The prefab path is built from the ability type in lowercase followed by _button, under
        // menu_prefabs/abilities.
        String btnName = m_robotInfo.CommonAbility.AbilityType.ToString().ToLower();
        GameObject btn = GameObject.Instantiate(Resources.Load("menu_prefabs/abilities/" + btnName + "_button")) as GameObject;
        btn.transform.parent = commonSlot;
        btn.transform.localPosition = new Vector3(0f, 0f, 1.0f);
        btn.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        // The icon's collider is turned off, and the slot's own UIButton, wired below, carries the
        // tap handler.
        btn.GetComponent<Collider>().enabled = false;
        UIButton commonBtn = btn.GetComponent<UIButton>();

        commonSlot.GetComponent<UIButton>().SetValueChangedDelegate(CommonAbilityDelegate);

        Transform uniqueSlot = panel.Find("upgrade_panel/abilities/unique");
        if (uniqueSlot.childCount > 0)
        {
            GameObject.DestroyObject(uniqueSlot.GetChild(0).gameObject);
        }

        btnName = m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower();
        btn = GameObject.Instantiate(Resources.Load("menu_prefabs/abilities/" + btnName + "_button")) as GameObject;
        btn.transform.parent = uniqueSlot;
        btn.transform.localPosition = new Vector3(0f, 0f, 1.0f);
        btn.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        btn.GetComponent<Collider>().enabled = false;
        UIButton uniqueBtn = btn.GetComponent<UIButton>();

        // A locked unique ability shows its icon as disabled, and UniqueAbilityDelegate then shows
        // the unlock requirement instead of the description.
        if (m_robotInfo.UniqueAbility.Status == eAbilityStatus.LOCK)
        {
            uniqueBtn.controlIsEnabled = false;
        }
        uniqueSlot.GetComponent<UIButton>().SetValueChangedDelegate(UniqueAbilityDelegate);        
    }

    private void SetSelectRobotState()
    {
        // After a purchase, the deal and instant build sections are hidden and only the select
        // button remains. The delivery hologram is also sent SetActiveFalse.
        selectButton.gameObject.SetActive(true);
        dealBtnSection.gameObject.SetActive(false);
        instantBuildBtnSection.gameObject.SetActive(false);
        m_robotDeliveryText.Status("SetActiveFalse");
    }
    
    void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);

        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
    void SelectRobotDelegate(IUIObject obj)
    {
        // Sounds play only when the UI sound dictionary has entries, and each handler in this
        // class uses the same guard before indexing it.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Stores the bought robot as selected, removes the current garage model and closes any
        // popup before returning to BackScreen.
        UserData.Instance.SelectedRobotName = m_robotName;
        MenuControllerObject.GarageScreenObject.DeleteRobot();
        MenuControllerObject.HidePopupScreen();
        MenuControllerObject.ShowMenuScreen(BackScreenName());
    }

    void DealOnInstantBuyRobotDelegate(IUIObject obj)
    {
        // Charges half the listed gem price using integer division, matching the deal text set in
        // ShowRobotInfo.
        int gemPrice = m_robotInfo.Price.Gems / 2;
        int balance = UserData.Instance.BalanceCurrency.Gems;

        // The purchase goes ahead when the balance is exactly equal to the price as well as when
        // it is higher.
        if (balance >= gemPrice)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
            }

            // Ownership is granted before the gems are subtracted. The screen then switches to the
            // select state, which hides the deal button so it cannot be pressed twice.
            UserData.Instance.OwnRobotInRealMoney(m_robotName, false);
            UserData.Instance.BalanceCurrency.SubtractGems(gemPrice);                        
            SetSelectRobotState();

            // Analytics use ClickedRobotName and the charged amount. The gem spend is posted three
            // times: grouped by player level, grouped by league node, and with no grouping.
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "bought_via_oneTimeDeal", 0);

            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "player_level_" + XPManager.Instance.CurrentLevel, "buy", "robot_via_oneTimeDeal", gemPrice);
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel, "buy", "robot_via_oneTimeDeal", gemPrice);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "robot_via_oneTimeDeal", gemPrice);

            // A true result from AddCurrentXP opens the level-up mini popup. The user data screen
            // is refreshed either way.
            if (XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName, true))
            {                
                MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
            }

            MenuControllerObject.UserDataScreenObject.UpdateScreen();
                    
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX");
            }
            int missingGems = gemPrice - balance;

            // Confirming the popup records the purchase reason and the robot name for analytics,
            // then opens the shop on its gems tab.
            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"), string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, (status) =>
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                }
                CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_ROBOT_VIA_OneTimeDeal;
                CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.ClickedRobotName;

                ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
            }, false);
        }
    }
    void BackButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Owned robots return to BackScreen right away, while an unowned one first asks the player
        // to confirm leaving the offer.
        if (UserData.Instance.OwnedRobots.Contains(UserData.Instance.ClickedRobotName))
        {
            MenuControllerObject.ShowMenuScreen(BackScreenName());
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("one_time_deal_warning_heading"), GetTextById("one_time_deal_warning"), string.Empty, GetTextById("leave_text"), GenericPopup.PopupType.Confirm, (status) => 
            {
                MenuControllerObject.ShowMenuScreen(BackScreenName());

                // Leaving also clears a pending robots new-content flag and refreshes the garage's
                // new-content status.
                if (XPManager.Instance.NewContentUnlock == "robots")
                {
                    XPManager.Instance.NewContentUnlock = string.Empty;
                    MenuControllerObject.GarageScreenObject.UpdateNewContentStatus();
                }

                UserData.Instance.ClickedRobotName = String.Empty;
            }, false);
        }        
    }

    void RobotDescriptionDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The bubble's text key is the clicked robot name followed by _description.
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomLeft, string.Empty,
                             GetTextById(UserData.Instance.ClickedRobotName + "_description"), 7.0f);
    }

    void FactionInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty,
                              GetTextById("faction_info"), 4.0f);
    }

    void HealthInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // The health, light damage and heavy damage bubbles share one layout and duration and
        // differ only in their text key.
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty,
                              GetTextById("health_info"), 4.2f);
    }
    void LightDamageInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty,
                              GetTextById("light_damage_info"), 4.2f);
    }
    void HeavyDamageInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty,
                             GetTextById("heavy_damage_info"), 4.2f);
    }
    void AbilitiesInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty,
                                GetTextById("abilities_info"), 4.0f);
    }

    void CommonAbilityDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // The lowercase ability type supplies both text keys: the type plus _name for the title,
        // and the bare type for the body.
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, GetTextById(m_robotInfo.CommonAbility.AbilityType.ToString().ToLower() + "_name"),
                               GetTextById(m_robotInfo.CommonAbility.AbilityType.ToString().ToLower()), 4.0f);
    }
    void UniqueAbilityDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // A locked ability formats the locked_ability_text template with the rating needed to
        // unlock it, instead of showing the ability description.
        if (m_robotInfo.UniqueAbility.Status == eAbilityStatus.LOCK)
        {
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight, GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower() + "_name"),
                                  String.Format(GetTextById("locked_ability_text"), m_robotInfo.RatingToUnlcokUniqueAbility), 4.0f);
        }
        else
        {
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight, GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower() + "_name"),
                                   GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower()), 4.0f);
        }
    }
}
