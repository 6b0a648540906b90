/*
 * Drives the robot shop popup for the robot the user clicked (UserData.Instance.ClickedRobotName).
 * It fills the stats, logo, faction and ability icons, spawns the 3D model with its shop
 * animations, and shows the action section that matches one of five stages. Awake caches every UI
 * reference and wires the button delegates. ShowScreen builds m_robotInfo, fills the panel, sets
 * m_robotStage and calls ActivateStage, which toggles the build, instant-build, deliver and select
 * sections. The purchase handlers check the gold or gem balance, update UserData, move the stage
 * forward and call ActivateStage again; when the player is short, they open a popup that leads to
 * the shop. SetTimer hands this popup to the delivery countdown as its UpdateScreen target, and
 * UpdateScreen marks the robot delivered and owned; while the tutorial (FTUE) is unfinished,
 * several steps use fixed timings and prices and show hint arrows.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;
using System;

public class RobotInfoPopUp : MenuBaseScreen, IMenuScreen
{

    private string text_id_robotName            = "robot_name_";
    private string text_id_gen                  = "generation_";
    private string text_id_faction              = "faction_";
    private string text_id_owned                = "owned_label";
    /// <summary>
    /// Localization keys resolved through GetTextById in ActivateStage. The locked text is a format
    /// string whose {0} receives the robot's UnlockLevel.
    /// </summary>
    private string text_id_selected             = "robot_info_selected";
    private string text_id_locked               = "robot_info_locked";
    /// <summary>
    /// Shadow under the shop robot, taken from the first child of the scene object
    /// blob_shadow_robotshop. SetBlobshadow sizes it to the displayed robot's BlobShadowScale.
    /// </summary>
    private SwiftShadow m_blobShadowRobotshop;

    #region Member Variable Declaration
    // references to all the components of the dynamic UI
    private Transform panel;

    //reference to robotinfo object 
    private RobotInfo m_robotInfo;

    // reference to all the UI Elements

    private UIButton robotLogo;
    /// <summary>
    /// Action buttons. GetHandler binds build to BuyRobotDelegate, deliver to
    /// DeliverButtonDelegate, select to SelectRobotDelegate and instant build to
    /// InstantBuyRobotDelegate.
    /// </summary>
    private UIButton buildButton;
    private UIButton deliverButton;
    private UIButton selectButton;
    private UIButton instantBuildButton;

    /// <summary>
    /// Text fields filled by ShowRobotInfo and ShowSelectedRobotInfo, and gem prices by
    /// ActivateStage.
    /// </summary>
    private SpriteText robotGen;
    private SpriteText rating;
    private SpriteText healthVal;
    private SpriteText lightVal;
    private SpriteText lightBonusVal;
    private SpriteText heavyVal;
    private SpriteText blockVal;
    private SpriteText goldAmount;
    private SpriteText gemsAmount;
    private SpriteText robotDeliveryTime;
    private SpriteText robotStatus;
    private SpriteText instantGemsAmount;

    /// <summary>
    /// Parent sections of each action. ActivateStage toggles these rather than the buttons, so each
    /// price and delivery-time text hides together with its button.
    /// </summary>
    private Transform buildBtnSection;
    private Transform deliverBtnSection;
    private Transform instantBuildBtnSection;
    private Transform selectBtnSection;

    /// <summary>
    /// Name of the robot on display, copied from m_robotInfo.Name when the panel is filled. Every
    /// purchase, delivery and selection call passes this name to UserData.
    /// </summary>
    private string m_robotName;

    /// <summary>
    /// Stage that ActivateStage renders. The Show methods set it, and the handlers advance it: a
    /// gold purchase moves BUILD to DELIVERY, a gem purchase moves BUILD to OWNED, and delivery
    /// moves DELIVERY to OWNED.
    /// </summary>
    private eRobotStage m_robotStage;

    /// <summary>
    /// Delivery countdown shown only in the DELIVERY stage. SetTimer sets its target time and
    /// points its UpdateScreen at this popup.
    /// </summary>
    private TimeCountDown countDownTime;

    private UIButton m_healthInfoButton;
    private UIButton m_lightDamageInfoButton;
    private UIButton m_heavyDamageInfoButton;
    /// <summary>
    /// Button for the free giveaway robot. ActivateStage always hides it, and only
    /// SetFacebookGetRobotButton can show it again.
    /// </summary>
    private UIButton m_facebook_get_robot_button;
    
    /// <summary>
    /// Cards drawer read from MenuControllerObject in Start. The purchase and select handlers mark
    /// its selected frame as bought and set AnyRobotPurchased, so they rely on Start having run.
    /// </summary>
    private RobotCardsScreen m_robotCardsDrawer;
    /// <summary>
    /// Model names whose garage animation event file has already been applied. This way
    /// LoadAndApplyAnimEvents reads and attaches each name's events only the first time that model
    /// loads during this component's lifetime.
    /// </summary>
    private List<string> m_animEventAddedRobotList = new List<string>();
    /// <summary>
    /// Tutorial hint arrows. ShowScreen hides both, then re-enables one according to the FTUE stage
    /// and m_robotStage, and ActivateStage can switch them too.
    /// </summary>
    private GameObject m_buildRobotArrow;
    private GameObject m_delieverRobotArrow;
    /// <summary>
    /// Special-event offer panel. Every ShowScreen hides it, and only CheckSpecialEventStatus turns
    /// it on.
    /// </summary>
    private GameObject m_offerPanel;
    #endregion


    /// <summary>
    /// Scene node that the shop model is instantiated under. LoadRobot destroys only its first
    /// child before adding a new one, so at most one model is expected there.
    /// </summary>
    private Transform m_robotParent;
    private UIProgressBar m_ratingBar;
    /// <summary>
    /// Energy gauge. ShowScreen copies m_robotInfo.CurrentEnergy into it and asks it to redraw.
    /// </summary>
    private EnergyMeter m_energyMeter;
    
    /// <summary>
    /// Hologram in the shop scene, driven by ActivateStage through the strings "SetActiveTrue",
    /// "SetActiveFalse" and "Completed".
    /// </summary>
    private RobotShopHologram m_robotDeliveryText;
    private UIButton m_factionImage;
    /// <summary>
    /// Last instantiated model, renamed to the clicked robot's name so that LoadRobot can skip
    /// reloading when the same robot is opened again.
    /// </summary>
    private Transform m_loadRobot;
    /// <summary>
    /// Name used to build animation paths. If the clicked name contains "_se", only the part before
    /// the first underscore is kept, so "abc_se" becomes "abc" and "a_b_se" becomes "a".
    /// </summary>
    private string m_modifiedRobotName;
    #region Public Functions

    public RobotInfoPopUp()
    {
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// base.Awake runs before the references are cached, and all of them must be in place before
    /// ShowScreen or any delegate runs.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        this.GetAllHandler();
    }

    private void Start()
    {
        base.Start();
        m_robotCardsDrawer = MenuControllerObject.RobotsCardsScreen;
    }
    private void Update()
    {
        base.Update();
    }
    // This function is used to get all the references of the UI component which the user will interact dynamically
    public void GetAllHandler()
    {
        // The panel has to be found before GetHandler, which looks up almost every child relative
        // to it.
        panel = transform.Find("RobotInfo");
        m_buildRobotArrow = transform.Find("RobotInfo/bg/build_arrow").gameObject;
        m_delieverRobotArrow = transform.Find("RobotInfo/bg/deliever_arrow").gameObject;

        GetHandler();
    }

    // This function gets the references to all the UI component
    public void GetHandler()
    {
        // Each lookup uses a fixed child path. If a child is missing, Find returns null and the
        // following GetComponent call throws, so the prefab hierarchy must match these names.
        robotLogo       = panel.Find("robot_logo").GetComponent<UIButton>();

        robotGen        = panel.Find("info_bar/gen").GetComponent<SpriteText>();
        rating          = panel.Find("info_bar/rating").GetComponent<SpriteText>();
        healthVal       = panel.Find("upgrade_panel/health/health_value").GetComponent<SpriteText>();
        lightVal        = panel.Find("upgrade_panel/light_damage/light_value").GetComponent<SpriteText>();
        heavyVal        = panel.Find("upgrade_panel/heavy_damage/heavy_value").GetComponent<SpriteText>();
        robotStatus     = panel.Find("upgrade_panel/status").GetComponent<SpriteText>();
        // The faction image is searched for from this object's root with Utility.FindTransform,
        // not under the panel. It also acts as the button that opens the faction info bubble.
        m_factionImage = Utility.FindTransform(transform, "faction_image").GetComponent<UIButton>();

        buildBtnSection = panel.Find("upgrade_panel/build");
        buildButton     = buildBtnSection.Find("build_button").GetComponent<UIButton>();
        goldAmount      = buildBtnSection.Find("build_button/gold_amount").GetComponent<SpriteText>();
        robotDeliveryTime = buildBtnSection.Find("deliverytime").GetComponent<SpriteText>();
        buildButton.SetValueChangedDelegate(BuyRobotDelegate);

        instantBuildBtnSection = panel.Find("upgrade_panel/instant_build");
        instantBuildButton = instantBuildBtnSection.Find("instant_build_button").GetComponent<UIButton>();
        instantGemsAmount = instantBuildBtnSection.Find("instant_build_button/gems_amount").GetComponent<SpriteText>();
        instantBuildButton.SetValueChangedDelegate(InstantBuyRobotDelegate);

        deliverBtnSection = panel.Find("upgrade_panel/deliver");
        deliverButton   = deliverBtnSection.Find("deliver_button").GetComponent<UIButton>();
        gemsAmount      = deliverBtnSection.Find("deliver_button/gems_amount").GetComponent<SpriteText>();
        deliverButton.SetValueChangedDelegate(DeliverButtonDelegate);

        selectBtnSection = panel.Find("upgrade_panel/select");
        selectButton    = selectBtnSection.Find("select_button").GetComponent<UIButton>();
        selectButton.SetValueChangedDelegate(SelectRobotDelegate);

        countDownTime   = panel.Find("upgrade_panel/count_down_time").GetComponent<TimeCountDown>();

        m_healthInfoButton = panel.Find("upgrade_panel/health/stats").GetComponent<UIButton>();
        m_lightDamageInfoButton = panel.Find("upgrade_panel/light_damage/stats").GetComponent<UIButton>();
        m_heavyDamageInfoButton = panel.Find("upgrade_panel/heavy_damage/stats").GetComponent<UIButton>();
        m_facebook_get_robot_button = panel.Find("upgrade_panel/facebook_get_robot_button").GetComponent<UIButton>();

        m_offerPanel = panel.Find("offer_panel").gameObject;
        m_ratingBar=panel.Find("info_bar/rating_bar").GetComponent<UIProgressBar>();
        m_energyMeter = panel.Find("info_bar/energy/energy_bg").GetComponent<EnergyMeter>();
        // These objects live in the shop scene outside this prefab and are found by global name,
        // so the scene must already be loaded when Awake runs.
        m_robotParent = GameObject.Find("shop/robot_shop/robot").transform;
        m_robotDeliveryText = GameObject.Find("RobotDeliveryText").GetComponent<RobotShopHologram>();
        m_blobShadowRobotshop = GameObject.Find("blob_shadow_robotshop").transform.GetChild(0).GetComponent<SwiftShadow>();

        m_factionImage.GetComponent<UIButton>().SetValueChangedDelegate(FactionInfoClick);
        m_healthInfoButton.SetValueChangedDelegate(HealthInfoClick);
        m_lightDamageInfoButton.SetValueChangedDelegate(LightDamageInfoClick);
        m_heavyDamageInfoButton.SetValueChangedDelegate(HeavyDamageInfoClick);
        m_facebook_get_robot_button.SetValueChangedDelegate(FacebookGetRobotButtonDelegate);

    }

    // iMenuScreen callback for ShowScreen effect
    public void ShowScreen(bool immidiate = false)
    {
        // The offer panel starts hidden each time the popup opens; CheckSpecialEventStatus is the
        // only method here that shows it.
        base.gameObject.SetActive(true);
        m_offerPanel.SetActive(false);
        // Picks the data source. The selected robot reuses UserData.SelectedRobot unchanged;
        // another owned robot is built as a PlayerRobot; an unowned robot is built as a plain
        // RobotInfo. Only the last two get ApplySupportCard called here.
        if (UserData.Instance.ClickedRobotName == UserData.Instance.SelectedRobotName)
        {
            m_robotInfo = UserData.Instance.SelectedRobot;
            ShowSelectedRobotInfo();
            // ProjectedXP with an empty name resets the projected XP bar. In the other two
            // branches, ActivateStage performs the same reset, and for BUILD it then projects this
            // robot's XP.
            MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(string.Empty));
        }
        else if(UserData.Instance.OwnedRobots.Contains(UserData.Instance.ClickedRobotName))
        {
            m_robotInfo = new PlayerRobot(UserData.Instance.ClickedRobotName,false);
            m_robotInfo.ApplySupportCard();
            ShowRobotInfo();
        }
        else
        {
            m_robotInfo = new RobotInfo(UserData.Instance.ClickedRobotName);
            m_robotInfo.ApplySupportCard();
            ShowRobotInfo();
        }
        ShowRobotAbilities();
        m_energyMeter.RobotCurrentEnergy = m_robotInfo.CurrentEnergy;
        m_energyMeter.UpdateRobotEnergy();
        // The model is loaded after m_robotInfo is set, but the model reads its name from
        // UserData.ClickedRobotName directly.
        LoadRobot();
        // Unity objects compare as false when missing or destroyed, so the shadow is resized only
        // if the scene lookup in GetHandler found it.
        if (m_blobShadowRobotshop)
        {
            SetBlobshadow();
        }
        // Both arrows start hidden, so outside the FTUE cases below no arrow is shown.
        m_buildRobotArrow.SetActive(false);
        m_delieverRobotArrow.SetActive(false);
        if (!FTUE.Instance.IsFTUEComplete)
        {

            // In BUY_ROBOT_STAGE, the deliver arrow is shown once the robot is already bought. The
            // build arrow is shown for a buildable robot unless its name contains "_se".
            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
            {
                if (m_robotStage == eRobotStage.DELIVERY)
                {
                    m_buildRobotArrow.SetActive(false);
                    m_delieverRobotArrow.SetActive(true);
                }
                else if (m_robotStage == eRobotStage.BUILD)
                {
                    if (m_robotInfo.Name.Contains("_se"))
                        m_buildRobotArrow.SetActive(false);
                    else
                        m_buildRobotArrow.SetActive(true);
                    m_delieverRobotArrow.SetActive(false);
                }
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE)
            {
                // In DELIEVERY_ROBOT_STAGE, the same deliver arrow is shown for both DELIVERY and
                // OWNED, even though only the select section is visible for an owned robot.
                if (m_robotStage == eRobotStage.DELIVERY)
                {
                    m_buildRobotArrow.SetActive(false);
                    m_delieverRobotArrow.SetActive(true);
                }
                else if (m_robotStage == eRobotStage.OWNED)
                {
                    m_buildRobotArrow.SetActive(false);
                    m_delieverRobotArrow.SetActive(true);
                }
            }
        }
        else
        {
            // This runs after ActivateStage has hidden the giveaway button, so it makes the final
            // decision on whether that button shows.
            SetFacebookGetRobotButton();
        }
        // A NEW robot becomes UNLOCKED on its first view in this popup.
        if (m_robotInfo.RobotStatus == eStatus.NEW)
        {
            m_robotInfo.RobotStatus = eStatus.UNLOCKED;
        }
    }

    /// <summary>
    /// Shows the offer panel only when a special event is running, is neither finished nor timed
    /// out, and its reward is the displayed robot that the user does not own yet.
    /// </summary>
    public void CheckSpecialEventStatus()
    {
        m_offerPanel.SetActive(false);
        if (SpecialEventManager.Instance.IsSpecialEventGoingOn)
        {
            if (SpecialEventManager.Instance.IsEventFinish || SpecialEventManager.Instance.IsTimeOver)
                return;

            string rewardRobotName = SpecialEventManager.Instance.SpecialEvent.Reward;
            if (m_robotInfo.Name == rewardRobotName && !UserData.Instance.OwnedRobots.Contains(rewardRobotName))
                m_offerPanel.SetActive(true);
        }
    }

    // This function is used to load the robot according to user's data from resource
    void LoadRobot()
    {
        // Opening the same robot again keeps the existing model, along with its rotation and
        // animation state.
        if (m_loadRobot != null && m_loadRobot.name == UserData.Instance.ClickedRobotName)
            return;

        if (m_robotParent.childCount > 0)
            Destroy(m_robotParent.GetChild(0).gameObject);

        // Stops every sound tagged amtag_SFX before the new model is created.
        AudioManager.StopAllInstancesWithTag("amtag_SFX");

        // Builds the path "robots/<name>/<name>", so "abc" gives "robots/abc/abc", or
        // "robots/abc/abc_lo" when Globals.IsLDDevice is set.
        string robotPath = "robots/" + UserData.Instance.ClickedRobotName + "/" + UserData.Instance.ClickedRobotName;
        
        
        if(Globals.IsLDDevice)
               robotPath +="_lo";

        m_loadRobot = (Transform)Instantiate(CustomResources.Load(robotPath, typeof(Transform),TorriMexAB.mainBundle));

        // Moves every node of the model onto the RobotShop layer, recursing through all children.
        ChangeLayersRecursively(m_loadRobot, "RobotShop");
        // The instance gets the clicked name so the early-return check at the top of this method
        // recognises it next time.
        m_loadRobot.name = UserData.Instance.ClickedRobotName;
        m_loadRobot.parent = m_robotParent;
        m_loadRobot.localPosition = Vector3.zero;
        m_loadRobot.localRotation = Quaternion.Euler(0, 180, 0);
        // The RobotRotation on or above the robot node is reset for the new model and is then
        // given the model's Animation component.
        RobotRotation rotation = m_robotParent.GetComponentInParent<RobotRotation>();
        rotation.ResetRotation();

        // The loaded clips are added to this component below, so one is created when the prefab
        // has none.
        Animation anim = m_loadRobot.GetComponent<Animation>();
        if (anim == null)
        {
            anim = m_loadRobot.gameObject.AddComponent<Animation>();
        }
        // Animation events call their functionName on components of the animated GameObject, and
        // that GameObject now also carries GarageAnimEventListner.
        m_loadRobot.gameObject.AddComponent<GarageAnimEventListner>();
        rotation.AnimComp = anim;

        m_modifiedRobotName = UserData.Instance.ClickedRobotName;
        if (m_modifiedRobotName.Contains("_se"))
        {
            string[] split_string = UserData.Instance.ClickedRobotName.Split('_');
            m_modifiedRobotName = split_string[0];
        }

        // shopanim1 is added and played at once. stylepose is added next and queued with
        // CompleteOthers, so it starts after shopanim1 finishes.
        string animState = "shopanim1";
        string animName = "robots/" + m_modifiedRobotName + "/animation/" + m_modifiedRobotName + "@" + animState;

        AnimationClip clip = (AnimationClip)CustomResources.Load(animName, typeof(AnimationClip),TorriMexAB.mainBundle);
        // Each clip is stored under its own asset name, which is also the state name that column 0
        // of the event file must match.
        anim.AddClip(clip, clip.name);
        anim.Play(clip.name);

        animState = "stylepose";
        animName = "robots/" + m_modifiedRobotName + "/animation/" + m_modifiedRobotName + "@" + animState;
        
        clip = (AnimationClip)CustomResources.Load(animName, typeof(AnimationClip),TorriMexAB.mainBundle);
        anim.AddClip(clip, clip.name);
        // The events are applied only after both clips are added, because LoadAndApplyAnimEvents
        // looks up states by name through anim[...].
        LoadAndApplyAnimEvents(anim, m_modifiedRobotName);
        anim.PlayQueued(clip.name, QueueMode.CompleteOthers);

        // Turns on light probes for every MeshRenderer in the model.
        MeshRenderer[] rend = m_loadRobot.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < rend.Length; i++)
            rend[i].useLightProbes = true;

        Utility.DisableObjectWithName(m_loadRobot, "boss");
    }

    /// <summary>
    /// Reads "data/garage_anim_events/&lt;name&gt;" from Resources, so a text asset must exist for
    /// every model name. The name is recorded before parsing. Lines are split on '\n', and blank
    /// lines are skipped; a line counts as a comment only if '#' is its very first character. Each
    /// other line must have at least four comma-separated columns: state, time, function, string
    /// parameter, plus an optional fifth.
    /// </summary>
    private void LoadAndApplyAnimEvents(Animation anim, string robotName)
    {
        if (m_animEventAddedRobotList.Contains(robotName))
            return;

        m_animEventAddedRobotList.Add(robotName);
        TextAsset asset = (TextAsset)Resources.Load("data/garage_anim_events/" + robotName, typeof(TextAsset));
        string[] events = asset.text.Split('\n');

        foreach (string str in events)
        {
            //Parse only if the string is not empty AND not starting with '#'
            if (!string.IsNullOrEmpty(str.Trim()) && !str.StartsWith("#"))
            {
                string[] arr = str.Split(',');

                AnimationEvent evt = new AnimationEvent();

                // A function of "NA" leaves the event unnamed, and such a line is not added to any
                // clip.
                if (arr[2].Trim() != "NA")
                    evt.functionName = arr[2].Trim();

                // The fifth column is appended after '~'. If column 3 was empty or "NA", the
                // parameter then ends up as just "~" plus that value, since concatenating a null
                // string adds nothing.
                if (!string.IsNullOrEmpty(arr[3].Trim()) && arr[3].Trim() != "NA")
                    evt.stringParameter = arr[3].Trim();
                //Add an optional parameter to animation event, used for scaling
                if (arr.Length >= 5)
                    evt.stringParameter += "~" + arr[4].Trim();
                // Time is column 1 multiplied by 0.033333335, using invariant-culture parsing. For
                // example, "abc@stylepose,45,Fx,spark,1.5" yields time 1.5, function Fx and
                // parameter "spark~1.5".
                if(arr[1].Trim() != "NA")
                    evt.time = 0.033333335f * Convert.ToSingle(arr[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                if (arr[2].Trim() != "NA")
                    anim[arr[0].Trim()].clip.AddEvent(evt);
            }
        }
    }

    // Recursive function to chaneg layers
    void ChangeLayersRecursively(Transform trans, string layerName)
    {
        // Assigns the named layer to this node, then visits each child depth-first, so the whole
        // hierarchy ends up on one layer.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    /// <summary>
    /// Coroutine that waits animTime seconds, then adds the stylepose clip under the state name
    /// "stylepose" and plays it immediately.
    /// </summary>
    IEnumerator PlayStylePoseAnimation(float animTime)
    {
        yield return new WaitForSeconds(animTime);

        string stylePose = "stylepose";
        string animName = "robots/" + m_modifiedRobotName + "/animation/" + m_modifiedRobotName + "@" + stylePose;
        
        m_loadRobot.GetComponent<Animation>().AddClip((AnimationClip)CustomResources.Load(animName, typeof(AnimationClip),TorriMexAB.mainBundle), stylePose);
        m_loadRobot.GetComponent<Animation>().Play(stylePose);

        
    }

    /// <summary>
    /// Fills the panel for a robot that is not the selected one, then derives m_robotStage and
    /// renders it. It does nothing when no robot was clicked.
    /// </summary>
    private void ShowRobotInfo()
    {
        if (string.IsNullOrEmpty(UserData.Instance.ClickedRobotName))
            return;

        m_robotName = m_robotInfo.Name;

        // The logo's main texture and its _AlphaTex come from "menu_prefabs/robot_logo/" plus
        // StateManagerDataName, the alpha texture with an "_Alpha" suffix.
        robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + m_robotInfo.StateManagerDataName) as Texture;
        robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex",(Texture)Resources.Load("menu_prefabs/robot_logo/" + m_robotInfo.StateManagerDataName + "_Alpha"));

        // for prorobot set the flag
        if (m_robotName.Contains("_se"))
            (robotLogo.transform.Find("pro_robot") as Transform).gameObject.SetActive(true);
        else
            (robotLogo.transform.Find("pro_robot") as Transform).gameObject.SetActive(false);

        // The Generation value itself is used as the localization key.
        robotGen.Text = GetTextById(m_robotInfo.Generation);
        EnableRobotFaction(m_robotInfo.Faction);
        rating.Text = "†" + m_robotInfo.Stats.Rating;
        // Bar fill is Rating divided by MaxRating.
        m_ratingBar.Value = m_robotInfo.Stats.Rating / m_robotInfo.Stats.MaxRating;
        // Card bonus shown next to each stat is the upgraded value times the summed card bonus,
        // truncated by the int cast. For example, 333 × 0.15 = 49.95 shows as 49.
        int healthCoins = (int)(m_robotInfo.Stats.Health.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEALTH));
        int heavyDamageCoins = (int)(m_robotInfo.Stats.HeavyDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEAVYDAMAGE));
        int lightDamageCoins = (int)(m_robotInfo.Stats.LightDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.LIGHTDAMAGE));

        // Each stat text is the upgraded value, then Globals.ResearchBonusColor, then " +~" and
        // the bonus, such as "500" + color + " +~50".
        healthVal.Text = m_robotInfo.Stats.Health.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + healthCoins;
        lightVal.Text = m_robotInfo.Stats.LightDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + lightDamageCoins;
        heavyVal.Text = m_robotInfo.Stats.HeavyDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + heavyDamageCoins;
      
        // The custom "###,###" format gives 12500 as "12,500", and a price of 0 as an empty string
        // because the format has no zero placeholder.
        goldAmount.Text = "∞ " + m_robotInfo.Price.Gold.ToString("###,###");
        instantGemsAmount.Text = "‰ " + m_robotInfo.Price.Gems.ToString("###,###");

        // During the tutorial, up to GO_TO_MAP_STAGE, the displayed build time is a fixed 10, the
        // same value SetTimer uses as seconds.
        int robotBuildTime = m_robotInfo.DeliveryDuration;
        if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.GO_TO_MAP_STAGE)
            robotBuildTime = 10;

        robotDeliveryTime.Text = Utility.FormatTimeEx(robotBuildTime);

        // Stage precedence: owned wins over everything and splits into SELECTED or OWNED; then the
        // unlock level, then the bought list for DELIVERY; anything else is BUILD.
        if (UserData.Instance.OwnedRobots.Contains(m_robotName))
        {
            if (UserData.Instance.SelectedRobotName == m_robotName)
                m_robotStage = eRobotStage.SELECTED;
            else
                m_robotStage = eRobotStage.OWNED;
        }
        else if (m_robotInfo.UnlockLevel > XPManager.Instance.CurrentLevel)
        {
            m_robotStage = eRobotStage.LOCKED;
            // The support NPC explains the unlock level only while
            // Globals.IsLevelRequiredWarningShown is false, and the flag is set right after.
            if (!Globals.IsLevelRequiredWarningShown)
            {
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), string.Format(GetTextById("how_to_unlock_content"),m_robotInfo.UnlockLevel));
                Globals.IsLevelRequiredWarningShown = true;
            }
        }
        else if (UserData.Instance.IsRobotInBoughtList(m_robotName))
        {
            m_robotStage = eRobotStage.DELIVERY;
        }
        else
        {
            m_robotStage = eRobotStage.BUILD;
        }

        ActivateStage();
    }

    /// <summary>
    /// Same panel fill as ShowRobotInfo for the currently selected robot, without prices or build
    /// time. The stage is forced to SELECTED.
    /// </summary>
    void ShowSelectedRobotInfo()
    {
        m_robotName = m_robotInfo.Name;

        robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + m_robotInfo.StateManagerDataName) as Texture;
        robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_logo/" + m_robotInfo.StateManagerDataName + "_Alpha"));
        if (m_robotName.Contains("_se"))
            (robotLogo.transform.Find("pro_robot") as Transform).gameObject.SetActive(true);
        else
            (robotLogo.transform.Find("pro_robot") as Transform).gameObject.SetActive(false);

        robotGen.Text = GetTextById(m_robotInfo.Generation);
        EnableRobotFaction(m_robotInfo.Faction);
        rating.Text = "†" + m_robotInfo.Stats.Rating;
        m_ratingBar.Value = m_robotInfo.Stats.Rating / m_robotInfo.Stats.MaxRating;
        int healthCoins = (int)(m_robotInfo.Stats.Health.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEALTH));
        int heavyDamageCoins = (int)(m_robotInfo.Stats.HeavyDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEAVYDAMAGE));
        int lightDamageCoins = (int)(m_robotInfo.Stats.LightDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.LIGHTDAMAGE));
        healthVal.Text = m_robotInfo.Stats.Health.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + healthCoins;
        lightVal.Text = m_robotInfo.Stats.LightDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + lightDamageCoins;
        heavyVal.Text = m_robotInfo.Stats.HeavyDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + heavyDamageCoins;

        // Calls DeliverRobot for the selected robot each time its info is shown, before rendering
        // the SELECTED stage.
        UserData.Instance.DeliverRobot(m_robotName);

        m_robotStage = eRobotStage.SELECTED;
        ActivateStage();
    }

    private void EnableRobotFaction(string strFaction)
    {
        // Enum.Parse is case-sensitive and throws for a string that is not an eFactionType member
        // name. The texture is then loaded from "events_images/" plus the lowercased member name,
        // so X gives "events_images/x".
        eFactionType eFaction = (eFactionType)System.Enum.Parse(typeof(eFactionType), strFaction);
        m_factionImage.SetTexture(Resources.Load("events_images/" + eFaction.ToString().ToLower()) as Texture2D);
    }

    /// <summary>
    /// Rebuilds two ability slots, common and unique. Each slot destroys its previous icon (child 0
    /// only) and instantiates "menu_prefabs/abilities/&lt;type in lowercase&gt;_button". The icon
    /// is placed at local z 1 with 0.8 scale and its collider turned off. The click delegate goes
    /// on the slot's own UIButton instead.
    /// </summary>
    private void ShowRobotAbilities()
    {
        Transform abilityType;

        // First Data Tab
        abilityType = panel.Find("upgrade_panel/abilities/common");
        if (abilityType.childCount > 0)
        {
            DestroyObject(abilityType.GetChild(0).gameObject);
        }

        string abilityTypeImageID = m_robotInfo.CommonAbility.AbilityType.ToString().ToLower();
        GameObject abilityImageTemplate = (GameObject)Instantiate(Resources.Load("menu_prefabs/abilities/" + abilityTypeImageID + "_button"));
        abilityImageTemplate.transform.parent = abilityType;
        abilityImageTemplate.transform.localPosition = new Vector3(0, 0, 1f);
        abilityImageTemplate.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        abilityImageTemplate.GetComponent<Collider>().enabled = false;

        UIButton abilityButton = abilityImageTemplate.GetComponent<UIButton>();
        // Setting delegate for info and step tutorial
        abilityType.GetComponent<UIButton>().SetValueChangedDelegate(CommonAbilityDelegate);

        // Second Data Tab
        abilityType = panel.Find("upgrade_panel/abilities/unique");
        if (abilityType.childCount > 0)
        {
            DestroyObject(abilityType.GetChild(0).gameObject);
        }

        abilityTypeImageID = m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower();
        abilityImageTemplate = (GameObject)Instantiate(Resources.Load("menu_prefabs/abilities/" + abilityTypeImageID + "_button"));
        abilityImageTemplate.transform.parent = abilityType;
        abilityImageTemplate.transform.localPosition = new Vector3(0, 0, 1f);
        abilityImageTemplate.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        abilityImageTemplate.GetComponent<Collider>().enabled = false;

        UIButton uniqueAbilityButton = abilityImageTemplate.GetComponent<UIButton>();
        // A suspended unique ability shows a disabled icon, and UniqueAbilityDelegate then shows
        // its unlock rating instead of the description.
        if(m_robotInfo.UniqueAbility.Status == eAbilityStatus.SUSPENDED)
            uniqueAbilityButton.controlIsEnabled = false;
        // Setting delegate for info and step tutorial
        abilityType.GetComponent<UIButton>().SetValueChangedDelegate(UniqueAbilityDelegate);

    }
    #endregion

    #region Delegate Functions

    /// <summary>
    /// Makes the displayed robot the selected one and returns to the garage. In the tutorial,
    /// BUY_ROBOT_STAGE jumps straight to GO_TO_MAP_STAGE. DELIEVERY_ROBOT_STAGE first delivers the
    /// robot, which UpdateScreen skips in that stage. Both tutorial branches save the stage and
    /// start the starter-pack offer timer.
    /// </summary>
    private void SelectRobotDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        if (!FTUE.Instance.IsFTUEComplete)
        {
            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
            {
                FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.GO_TO_MAP_STAGE;
                FTUE.Instance.SaveCurrentFTUEStage();
                StarterPackManager.Instance.StartOfferTiming();
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE)
            {
                UserData.Instance.DeliverRobot(m_robotName);
                FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.GO_TO_MAP_STAGE;
                FTUE.Instance.SaveCurrentFTUEStage();
                StarterPackManager.Instance.StartOfferTiming();
            }
        }
        m_robotCardsDrawer.AnyRobotPurchased = true;
        UserData.Instance.SelectedRobotName = m_robotName;
        // The garage drops its current model before the popup hides and GarageScreen, the name
        // from BackScreenName, is shown.
        MenuControllerObject.GarageScreenObject.DeleteRobot();

		MenuControllerObject.HidePopupScreen();
        MenuControllerObject.ShowMenuScreen(BackScreenName());


    }

    private void DeliverButtonDelegate(IUIObject obj)
    {
        // Skip cost is the remaining delivery time converted to gems by Utility.ConvertTimeToGems.
        // Up to INTERMEDIATE_UPGRADE_1_STAGE of the tutorial, it is fixed at 1 gem.
        int gemsToRemove = Utility.ConvertTimeToGems(UserData.Instance.GetRobotDeliveryDiffDuration(m_robotName));

        if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.INTERMEDIATE_UPGRADE_1_STAGE)
            gemsToRemove = 1;

        int totalGems = UserData.Instance.BalanceCurrency.Gems;

        if (totalGems >= gemsToRemove)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROBOT_DELIVER"], Globals.SFXVol, false, "amtag_SFX");
            }
            // Delivery and the OWNED stage are applied before the gems are subtracted and the
            // header is refreshed.
            UserData.Instance.DeliverRobot(m_robotName);

            m_robotStage = eRobotStage.OWNED;
            ActivateStage();
            m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();
            UserData.Instance.BalanceCurrency.SubtractGems(gemsToRemove);
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            // Level and league node are zero-padded to three digits, so level 7 is logged as
            // "player_level_007".
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "player_level_" + XPManager.Instance.CurrentLevel.ToString("000"), "skip", "robot", (int)gemsToRemove);
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "skip", "robot", (int)gemsToRemove);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "skip", "robot", (int)gemsToRemove);
            m_robotCardsDrawer.AnyRobotPurchased = true;

        }
        else
        {
            int missingGems = (int)gemsToRemove - totalGems;
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            }

            // When the balance is short, a confirm popup appears. Its callback does not read
            // status; it tags the purchase reason as a delivery skip for the clicked robot and
            // opens ShopPopupScreen on the gems tab.
            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),
                GetTextById("buy_missing_gems_msg"),
                string.Empty,
                GetTextById("enter_shop_text"),
                GenericPopup.PopupType.Confirm,
                (status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_ROBOT_DELIVERY;
                    CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.ClickedRobotName;
                    ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                    MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                },false);
        }
    }

    // This function will be called when the user clicked the build robot button
    public void BuyRobotDelegate(IUIObject obj)
    {
        // Any non-zero gold price goes through the timed gold build. Only robots whose gold price
        // is 0 are bought with gems, so Gold 0 and Gems 50 charges 50 gems.
        if (m_robotInfo.Price.Gold != 0)
        {
            BuyRobotUsingGold();
        }
        else
        {
            BuyRobotUsingGems();
        }
    }

    // This function will be called when the user clicked the instant build robot button
    private void InstantBuyRobotDelegate(IUIObject obj)
    {
        // Buys the robot outright for Price.Gems, skipping delivery and going to OWNED. It matches
        // BuyRobotUsingGems, except that gems are subtracted before the stage is rendered.
        int gems = m_robotInfo.Price.Gems;

        int totalGems = UserData.Instance.BalanceCurrency.Gems;

        if (totalGems >= gems)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
            }
            UserData.Instance.OwnRobotInRealMoney(m_robotName, false);
            UserData.Instance.BalanceCurrency.SubtractGems(gems);
            m_robotStage = eRobotStage.OWNED;
            ActivateStage();
            m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();
            // AddCurrentXP returns true when the purchase levels the player up, which opens the
            // LevelUpPopup mini screen.
            if (XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName,true))
            {
                MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
            }
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            // Unlike the delivery and gold handlers, the level and league node are logged without
            // zero padding here, so level 7 is "player_level_7".
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "player_level_" + XPManager.Instance.CurrentLevel.ToString(), "buy", "robot", gems);
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString(), "buy", "robot", gems);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "robot",gems);
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "bought_via_gems", 0);
            m_robotCardsDrawer.AnyRobotPurchased = true;
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX");
            }

            int missingGems = gems - totalGems;

            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),
                GetTextById("buy_missing_gems_msg"),
                string.Empty,
                GetTextById("enter_shop_text"),
                GenericPopup.PopupType.Confirm,
                (status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_ROBOT_VIA_GEMS;
                    CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.ClickedRobotName;
                    ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                    MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                },false);
        }
    }

    /// <summary>
    /// Reached from BuyRobotDelegate when the gold price is 0. Ownership is granted at once through
    /// OwnRobotInRealMoney, then XP is added, the header refreshed and analytics posted. A short
    /// balance opens the gem shop popup.
    /// </summary>
    public void BuyRobotUsingGems()
    {
        int gems = m_robotInfo.Price.Gems;

        int totalGems = UserData.Instance.BalanceCurrency.Gems;

        if (totalGems >= gems)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
            }
            UserData.Instance.OwnRobotInRealMoney(m_robotName, false);
            m_robotStage = eRobotStage.OWNED;
            ActivateStage();
            m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();
            UserData.Instance.BalanceCurrency.SubtractGems(gems);
            if (XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName, true))
            {
                MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
            }
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "player_level_" + XPManager.Instance.CurrentLevel.ToString(), "buy", "robot", gems);
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString(), "buy", "robot", gems);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "robot", gems);
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "bought_via_gems", 0);
            m_robotCardsDrawer.AnyRobotPurchased = true;
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX");
            }

            int missingGems = gems - totalGems;

            GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),
                GetTextById("buy_missing_gems_msg"),
                string.Empty,
                GetTextById("enter_shop_text"),
                GenericPopup.PopupType.Confirm,
                (status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    CustomAnalytics.PURCHASE_REASON_ST2=CustomAnalytics.PURCHASE_REASON_BUY_ROBOT_VIA_GEMS;
                    CustomAnalytics.PURCHASE_REASON_ST3= UserData.Instance.ClickedRobotName;
                    ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
                    MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                },false);
        }
    }
    
    /// <summary>
    /// Starts a timed build. UserData.BuyRobot returns the delivery time, gold is subtracted, and
    /// the stage becomes DELIVERY; ActivateStage then starts the countdown and, in BUY_ROBOT_STAGE,
    /// advances the tutorial.
    /// </summary>
    public void BuyRobotUsingGold()
    {
        int gold = m_robotInfo.Price.Gold;
        
        int totalGold = UserData.Instance.BalanceCurrency.Gold;
        if (totalGold >= gold)
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
            }           
            DateTime deliveryTime = UserData.Instance.BuyRobot(m_robotName);
            // A local notification is scheduled only for a delivery time in the future. Its text
            // formats robo_finished_building with the robot's localized "robot_name_<name>" text.
            if (deliveryTime > DateTime.Now)
            {
                string bodyText = string.Format(GetTextByTextID("robo_finished_building"),GetTextByTextID("robot_name_" + m_robotName));
                CustomLocalNotificationManager.ScheduleLocalNotification("robot_delivering", bodyText, deliveryTime, "ironkill_notification_sound", 1, "noimage", true);
            }
            UserData.Instance.BalanceCurrency.SubtractGold(gold);
            m_robotStage = eRobotStage.DELIVERY;
            ActivateStage();
            if (XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName, true))
            {
                MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
            }
            MenuControllerObject.UserDataScreenObject.UpdateScreen();
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gold_spend_v2", "player_level_" + XPManager.Instance.CurrentLevel.ToString("000"), "buy", "robot", gold);
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gold_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "buy", "robot", gold);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_spend_v2", "buy", "robot", gold);
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "bought_via_gold", 0);
			m_robotCardsDrawer.AnyRobotPurchased = true;	
        }
        else
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX");
            }

            // A short balance opens a confirm popup leading to the gold tab of the shop, with the
            // purchase reason tagged as a gold robot buy.
            int missingGold = gold - totalGold;

            GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"),
                GetTextById("buy_missing_gold_msg"),
                string.Empty,
                GetTextById("enter_shop_text"),
                GenericPopup.PopupType.Confirm,
                (status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_ROBOT_VIA_GOLD;
                    CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.ClickedRobotName;
                    ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GOLD;
                    MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
                }, false);          
        }
    }

    /// <summary>
    /// The giveaway button appears only when the feature is available, the clicked robot is the
    /// giveaway robot and the stage is BUILD. It then replaces the instant-build section, leaving
    /// the gold build section visible.
    /// </summary>
    private void SetFacebookGetRobotButton()
    {
        if (FreeRobotGiveAway.Instance.IsFreeRobotGiveAwayFeatureAvailable)
        {
            if (UserData.Instance.ClickedRobotName == FreeRobotGiveAway.Instance.GiveAwayRobotName && m_robotStage == eRobotStage.BUILD)
            {
                m_facebook_get_robot_button.gameObject.SetActive(true);
                instantBuildBtnSection.gameObject.SetActive(false);
            }
            else
            {
                m_facebook_get_robot_button.gameObject.SetActive(false);
            }
        }
        else
        {
            m_facebook_get_robot_button.gameObject.SetActive(false);
        }   
    }

    private void FacebookGetRobotButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // A login is attempted only over LAN or carrier data. With no network, an "OK" popup
        // appears whose callback only plays the tap sound.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            FacebookScript.Instance.FacebookLogin();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"),
                GetTextById("no_internet_msg"),
                string.Empty,
                "OK",
                GenericPopup.PopupType.Confirm,
                (status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    return;
                }, false);
        }
    }

    /// <summary>
    /// Grants the robot named by FreeRobotGiveAway, awards XP for the displayed robot's
    /// StateManagerDataName, and marks it owned. The giveaway name is then cleared, so
    /// SetFacebookGetRobotButton no longer matches any named robot.
    /// </summary>
    public void OwnedRobotUsingFacebook()
    {
        string giveAwayRobotName = FreeRobotGiveAway.Instance.GiveAwayRobotName;
        UserData.Instance.OwnRobotInRealMoney(giveAwayRobotName, false);
        m_robotStage = eRobotStage.OWNED;
        ActivateStage();
        if (XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName, true))
        {
            MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
        }
        FreeRobotGiveAway.Instance.GiveAwayRobotName = string.Empty;
        FreeGemsManager.Instance.FacebookFirstTimeLoginDone = true;
        m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();
        m_robotCardsDrawer.AnyRobotPurchased = true;
    }

    /// <summary>
    /// Public entry to switch the popup to OWNED and re-render it.
    /// </summary>
    public void SetRobotOwnedState()
    {
        m_robotStage = eRobotStage.OWNED;
        ActivateStage();
    }

    // This function will be called if the user clicked the robot info button
    private void RatingInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("rating_info"), 4.0f);

    }
    
    // This function will be called if the user clicked the robot info button
    private void GenerationInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("generation_info"), 4.0f);
    }
    
    // This function will be called if the user clicked the robot info button
    private void FactionInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // The title key is "faction_" plus the raw faction string from m_robotInfo.
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, GetTextById("faction_" + m_robotInfo.Faction), GetTextById("faction_info"), 4.0f);
    }

    //This function will be called if user clicked HealthInfo Info button
    private void HealthInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("health_info"), 4.2f);
    }

    //This function will be called if user clicked Light Damage Info button
    private void LightDamageInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("light_damage_info"), 4.2f);
    }

    //This function will be called if user clicked Heavy Damage Info button
    private void HeavyDamageInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("heavy_damage_info"), 4.2f);
    }

    //This function will be called if user clicked Block Defence Info button
    private void BlockDefenceInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("block_defence_info"), 4.0f);
    }

    //This function will be called if user clicked Robot Abilities Info button
    private void AbilitiesInfoClick(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("abilities_info"), 4.0f);
    }

    //This function will be called if user clicked Common Ability
    private void CommonAbilityDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Keys come from the lowercased ability type: type X reads "x_name" for the title and "x"
        // for the body.
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, GetTextById(m_robotInfo.CommonAbility.AbilityType.ToString().ToLower() + "_name"),  GetTextById(m_robotInfo.CommonAbility.AbilityType.ToString().ToLower()), 4.0f);
    }

    //This function will be called if user clicked Unique Ability
    private void UniqueAbilityDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        // A suspended ability keeps its title but formats locked_ability_text with
        // RatingToUnlcokUniqueAbility. Unique-ability bubbles align BottomRight instead of
        // BottomCenter.
        if (m_robotInfo.UniqueAbility.Status == eAbilityStatus.SUSPENDED)
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight, GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower() + "_name"), string.Format(GetTextById("locked_ability_text"), m_robotInfo.RatingToUnlcokUniqueAbility), 4.0f);
        else
            HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight, GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower() + "_name"), GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower()), 4.0f);
    }

    #endregion

    /// <summary>
    /// Renders m_robotStage. It hides the giveaway button, resets the projected XP bar, then sets
    /// the status text, the four action sections, the countdown and the hologram for the stage.
    /// Each case sets every section it needs, so calling it again after a stage change is enough to
    /// redraw.
    /// </summary>
    private void ActivateStage()
    {
        m_facebook_get_robot_button.gameObject.SetActive(false);
        MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(string.Empty));
        switch (m_robotStage)
        {
            case eRobotStage.LOCKED:
                robotStatus.Text = string.Format(GetTextById(text_id_locked), m_robotInfo.UnlockLevel);
                buildBtnSection.gameObject.SetActive(false);
                deliverBtnSection.gameObject.SetActive(false);
                selectBtnSection.gameObject.SetActive(false);
                countDownTime.gameObject.SetActive(false);
                instantBuildBtnSection.gameObject.SetActive(false);
                m_robotDeliveryText.Status("SetActiveFalse");
                break;          

            case eRobotStage.BUILD:
                robotStatus.Text = string.Empty;
                buildBtnSection.gameObject.SetActive(true);
                deliverBtnSection.gameObject.SetActive(false);
                selectBtnSection.gameObject.SetActive(false);
                countDownTime.gameObject.SetActive(false);
                m_robotDeliveryText.Status("SetActiveFalse");
                instantBuildBtnSection.gameObject.SetActive(true);
                // A robot with a gold price of 0 shows only the instant-build section.
                if (m_robotInfo.Price.Gold == 0)
                {
                    buildBtnSection.gameObject.SetActive(false);
                }
                // Overrides the reset above so the XP bar previews what buying this robot would
                // give.
                MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(m_robotInfo.StateManagerDataName));
                break;

            case eRobotStage.DELIVERY:
                robotStatus.Text = string.Empty;

                
                // The tutorial price text uses ConvertTimeToGems(10), matching the 10-second timer
                // SetTimer starts in the same stages.
                if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.INTERMEDIATE_UPGRADE_1_STAGE)
                   gemsAmount.Text = "‰ " + Utility.ConvertTimeToGems(10);
                else
                    gemsAmount.Text = "‰ " + Utility.ConvertTimeToGems(UserData.Instance.GetRobotDeliveryDiffDuration(m_robotName));
                buildBtnSection.gameObject.SetActive(false);
                deliverBtnSection.gameObject.SetActive(true);
                SetTimer();
                countDownTime.gameObject.SetActive(true);
                selectBtnSection.gameObject.SetActive(false);
                instantBuildBtnSection.gameObject.SetActive(false);
                m_robotDeliveryText.Status("SetActiveTrue");
                // Rendering DELIVERY during BUY_ROBOT_STAGE advances and saves the tutorial to
                // DELIEVERY_ROBOT_STAGE, whether this happens right after buying or on reopening.
                if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
                {
                    m_buildRobotArrow.SetActive(false);
                    m_delieverRobotArrow.SetActive(true);
                    FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.DELIEVERY_ROBOT_STAGE;
                    FTUE.Instance.SaveCurrentFTUEStage();
                }
                break;

            case eRobotStage.OWNED:
                if (!FTUE.Instance.IsFTUEComplete)
                {
                    m_buildRobotArrow.SetActive(false);
                    m_delieverRobotArrow.SetActive(true);
                }
                robotStatus.Text = string.Empty;
                buildBtnSection.gameObject.SetActive(false);
                deliverBtnSection.gameObject.SetActive(false);
                countDownTime.gameObject.SetActive(false);
                selectBtnSection.gameObject.SetActive(true);
                instantBuildBtnSection.gameObject.SetActive(false);
                // The hologram shows "Completed" only for the robot that UserData reports as the
                // delivered one.
                if (UserData.Instance.GetDeliveredRobotName() == m_robotInfo.Name)
                    m_robotDeliveryText.Status("Completed");
                else
                    m_robotDeliveryText.Status("SetActiveFalse");

                //if the robot is recently owned then remove it from delivered list and set badge count
                if (UserData.Instance.DeliveredRobotList.Contains(m_robotInfo.Name))
                {
                    // Removes the clicked name, which ShowScreen used to build m_robotInfo, and
                    // refreshes the drawer badge, so this runs once per delivery.
                    UserData.Instance.RemoveRobotFromDeliveredList(UserData.Instance.ClickedRobotName);
                    m_robotCardsDrawer.ShowBadge();
                }
                break;

            case eRobotStage.SELECTED:
                robotStatus.Text = GetTextById(text_id_selected);
                buildBtnSection.gameObject.SetActive(false);
                deliverBtnSection.gameObject.SetActive(false);
                selectBtnSection.gameObject.SetActive(false);
                countDownTime.gameObject.SetActive(false);
                instantBuildBtnSection.gameObject.SetActive(false);
                m_robotDeliveryText.Status("SetActiveFalse");
                // In BUY_ROBOT_STAGE, the selected robot also gets the deliver arrow pointing at
                // the next step.
                if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
                {
                    m_buildRobotArrow.SetActive(false);
                    m_delieverRobotArrow.SetActive(true);
                }
                break;
        }
    }

    private void SetTimer()
    {
        // Tutorial stages up to INTERMEDIATE_UPGRADE_1_STAGE ignore the stored delivery time and
        // count 10 seconds from now, so MaxDuration 10 and target now + 10 s. Otherwise the target
        // is UserData.RobotDeliveryTime with MaxDuration set to DeliveryDuration.
        int countDownDuration = m_robotInfo.DeliveryDuration;
        if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.INTERMEDIATE_UPGRADE_1_STAGE)
        {
            countDownDuration = 10;
            countDownTime.MaxDuration = countDownDuration;
            countDownTime.TargetTime = DateTime.Now.AddSeconds(countDownDuration);
        }
        else
        {
            countDownTime.MaxDuration = m_robotInfo.DeliveryDuration;
            countDownTime.TargetTime = UserData.Instance.RobotDeliveryTime(m_robotName);
        }
        // The countdown keeps a reference to this popup as its UpdateScreen target.
        countDownTime.UpdateScreen = this;
    }

    // This function is used to hide the screen
    public bool HideScreen(bool immidiate = false)
    {
        // Hiding also stops every amtag_SFX sound and resets the projected XP bar, and it always
        // reports success.
        base.gameObject.SetActive(false);
		AudioManager.StopAllInstancesWithTag("amtag_SFX");
        MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(string.Empty));
        return true;
    }

    // This function is used to update the screen
    public void UpdateScreen()
    {

        if (!FTUE.Instance.IsFTUEComplete)
        {
            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE)
            {
            }
            else
            {
                UserData.Instance.DeliverRobot(m_robotName);
            }
        }
        else
        {
            UserData.Instance.DeliverRobot(m_robotName);
        }
        m_robotStage = eRobotStage.OWNED;
        ActivateStage();
        m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();
    }

    // This function is used to get the Name of the back screen
    public string BackScreenName()
    {
        // The screen SelectRobotDelegate returns to after selecting a robot.
        return "GarageScreen";
    }

    private void SetBlobshadow(){
        // Scales the shop shadow to the displayed robot's BlobShadowScale.
        m_blobShadowRobotshop.ShadowSize = m_robotInfo.BlobShadowScale;
    }
}
