/*
 * The garage menu screen shows the selected robot's model, logo, rating, energy and notification
 * badges, and routes the player to other menus. Awake looks up child UI elements and scene objects
 * by path and attaches the button callbacks, so every field is ready before ShowScreen runs.
 * ShowScreen activates the screen, refreshes it, and defers CallFTUE. CallFTUE either steps
 * through the tutorial stages or, once the tutorial is done, queues one welcome popup. Update
 * redraws energy every frame and calls UpdateScreen about once a second, using the shared tempTime
 * throttle. UpdateScreen schedules LoadRobot, which rebuilds the garage robot only when the
 * selected robot has changed.
 */
using UnityEngine;

/// <summary>
/// Meets IMenuScreen through ShowScreen, HideScreen and BackScreenName. Screen switching and popups
/// go through MenuControllerObject, which the base class supplies.
/// </summary>
public class GarageScreen : MenuBaseScreen, IMenuScreen
{
    #region Local Members

    /// <summary>
    /// The SwiftShadow on the first child of the scene object "blob_shadow_garage". SetBlobshadow
    /// resizes it for each robot that LoadRobot builds.
    /// </summary>
    private SwiftShadow blobShadowGarage;
    /// <summary>
    /// Only assigned in SetBlobshadow, where it holds the selected robot while the shadow scale is
    /// read.
    /// </summary>
    private RobotInfo m_robotInfo;
    /// <summary>
    /// LoadRobot and DeleteRobot pair its calls. DeleteRobot calls Reset before the old model is
    /// destroyed. Activate(null) is called after a new model is placed, and also when no robot is
    /// selected.
    /// </summary>
    private GameNotificationEffect m_fadeOut;
    /// <summary>
    /// The garage robot model is kept as this transform's first child. LoadRobot compares that
    /// child's name with SelectedRobotName to decide whether a rebuild is needed.
    /// </summary>
    private Transform m_robotParent;
    /// <summary>
    /// The logo quad is renamed to the robot name and gets its main and "_AlphaTex" textures
    /// swapped in LoadRobot.
    /// </summary>
    private GameObject m_goRobotLogo;
    private SpriteText m_stRating;
    private SpriteText m_stGeneration;
    private UIProgressBar m_ratingBar;
    private UIButton m_robotButton;
    private UIButton m_upgradeButton;
    private UIButton m_gallaryButton;
    private UIButton m_supportCardButton;
    private UIButton m_playButton;
    private UIButton m_robotLogoButton;
    private UIButton m_cameraButton;
    /// <summary>
    /// The badges are switched on and off in UpdateScreen from the pending delivery, upgrade and
    /// card-activation flags.
    /// </summary>
    private GameObject m_robotBadge;
    private GameObject m_upgradeBadge;
    private GameObject m_supportCardBadge;

    //top buttons
    private UIButton m_settingsButton;
    private UIButton m_energyRefillButton;
    private UIButton m_rateUsButton;
    private UIButton m_giftButton;
    private UIButton m_dailyRewardButton;
    private GameObject m_energyGroup;
    private EnergyMeter m_energyMeter;
    private Color textColor = new Color(0.125f, 0.125f, 0.125f, 1f);
    /// <summary>
    /// Label texts inside the robot and support-card buttons. UpdateNewContentStatus writes the
    /// new-content marker into them.
    /// </summary>
    private SpriteText m_stRobots;
    private SpriteText m_stCards;

    /// <summary>
    /// Tutorial hint arrows. ShowScreen hides all three, and CallFTUE re-enables only the play
    /// arrow for the stages that need it.
    /// </summary>
    private GameObject m_buyRobotArrow;
    private GameObject m_playButtonArrow;
    private GameObject m_upgradeButtonArrow;

    /// <summary>
    /// The next Time.time at which Update may call UpdateScreen. UpdateScreen moves it one second
    /// ahead itself, so any explicit refresh also delays the next periodic one.
    /// </summary>
    private float tempTime;

    #endregion

    #region Main Methods

    /// <summary>
    /// Static, so it outlives this component and stays true for the rest of the run once ShowScreen
    /// has set it.
    /// </summary>
    static bool FirstTimeOnGarage = false;

    protected override void Awake()
    {
        base.Awake();

        // Called in Awake rather than Start, so the references and delegates exist before the
        // first ShowScreen call.
        GetAllHandler();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

    }

    protected override void Update()
    {
        base.Update();

        // The energy bar is refreshed every frame, while the heavier UpdateScreen below runs at
        // most about once a second.
        if (UserData.Instance.SelectedRobot != null)
        {
            UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar();
        }

        // Example: with tempTime at 10.0 and Time.time at 10.3, the screen refreshes and tempTime
        // becomes 11.3. While no robot is selected, only the timer advances.
        if (Time.time > tempTime)
        {
            if (UserData.Instance.SelectedRobot != null)
            {
                UpdateScreen();
            }

            tempTime = Time.time + 1f;
        }
    }

    public void GetAllHandler()
    {
        // Every lookup here requires the named scene objects and child paths to exist when Awake
        // runs. Find or GetChild on a missing object fails here instead of later.
        blobShadowGarage = GameObject.Find("blob_shadow_garage").transform.GetChild(0).GetComponent<SwiftShadow>();

        m_cameraButton = transform.Find("BC/camera_button").GetComponent<UIButton>();
        m_fadeOut = transform.Find("CC/fadeout").GetComponent<GameNotificationEffect>();
        // The robot parent lives in the "garage" scene object, not under this UI hierarchy.
        m_robotParent = GameObject.Find("garage").transform.Find("robot");
        m_goRobotLogo = transform.Find("BR/logo/robot_logo").gameObject;

        m_stRating = transform.Find("BR/logo/stats/other/rating").GetComponent<SpriteText>();
        m_stGeneration = transform.Find("BR/logo/stats/other/gen").GetComponent<SpriteText>();
        m_ratingBar = transform.Find("BR/logo/stats/other/rating_bar").GetComponent<UIProgressBar>();

        m_robotLogoButton = transform.Find("BR/logo").GetComponent<UIButton>();

        m_robotButton = transform.Find("BC/bottom_bar/robot_button").GetComponent<UIButton>();
        m_upgradeButton = transform.Find("BC/bottom_bar/upgrade_button").GetComponent<UIButton>();
        m_gallaryButton = transform.Find("BC/bottom_bar/comingsoon_button").GetComponent<UIButton>();
        m_supportCardButton = transform.Find("BC/bottom_bar/support_card_button").GetComponent<UIButton>();
        m_playButton = transform.Find("BC/bottom_bar/play_button").GetComponent<UIButton>();

        m_robotBadge = transform.Find("BC/bottom_bar/robot_button/badge").gameObject;
        m_upgradeBadge = transform.Find("BC/bottom_bar/upgrade_button/badge").gameObject;
        m_supportCardBadge = transform.Find("BC/bottom_bar/support_card_button/badge").gameObject;

        // The first SpriteText found among the button's children is taken as the label that
        // UpdateNewContentStatus overwrites.
        m_stRobots = m_robotButton.gameObject.GetComponentInChildren<SpriteText>(); //robots
        m_stCards = m_supportCardButton.gameObject.GetComponentInChildren<SpriteText>();

        //top bar
        m_settingsButton = transform.Find("BL/settings_button").GetComponent<UIButton>();
        m_rateUsButton = transform.Find("BL/rateus_button").GetComponent<UIButton>();
        m_giftButton = transform.Find("BL/gift_button").GetComponent<UIButton>();
        m_dailyRewardButton = transform.Find("BL/daily_reward_button").GetComponent<UIButton>();

        m_energyGroup = transform.Find("BR/energy").gameObject;
        m_energyRefillButton = transform.Find("BR/energy/energy_bg").GetComponent<UIButton>();
        m_energyMeter = m_energyRefillButton.GetComponent<EnergyMeter>();

        // Registers this screen with the robot's energy object, only if a robot is already
        // selected at Awake. SetEnergyUpdateScreen does the same registration later for a newly
        // selected robot.
        if(UserData.Instance.SelectedRobot != null)
        {
            UserData.Instance.SelectedRobot.RobotEnergy.UpdateScreen = this;
        }

        m_buyRobotArrow = transform.Find("BC/bottom_bar/robot_button/arrow").gameObject;
        m_playButtonArrow = transform.Find("BC/bottom_bar/play_button/arrow").gameObject;
        m_upgradeButtonArrow = transform.Find("BC/bottom_bar/upgrade_button/arrow").gameObject;

        // Each button calls its handler through SetValueChangedDelegate. The handlers are in the
        // Event Handler region.
        m_cameraButton.SetValueChangedDelegate(PhotoModeBGDelegate);
        
        // The rate-us button starts hidden, and ButtonVisibility keeps it hidden whatever argument
        // it gets.
        m_rateUsButton.gameObject.SetActive(false);
        m_robotButton.SetValueChangedDelegate(RobotButtonDelegate);
        m_upgradeButton.SetValueChangedDelegate(UpgradeButtonDelegate);
        m_gallaryButton.SetValueChangedDelegate(GallaryButtonDelegate);
        m_supportCardButton.SetValueChangedDelegate(SupportCardButtonDelegate);
        m_playButton.SetValueChangedDelegate(PlayButtonDelegate);

        //top bar handlers
        m_settingsButton.SetValueChangedDelegate(SettingsButtonDelegate);
        m_rateUsButton.SetValueChangedDelegate(RateUsButtonDelegate);
        m_giftButton.SetValueChangedDelegate(GiftButtonDelegate);
        m_dailyRewardButton.SetValueChangedDelegate(DailyRewardDelegate);

        m_robotLogoButton.SetValueChangedDelegate(RobotInfoButtonDelegate);
        //energybar
        m_energyGroup.GetComponent<UIButton>().SetValueChangedDelegate(EnergyRefillButtonDelegate);

        // The gallery button is visible only when Globals.CheatEnabled is true.
        if(Globals.CheatEnabled==true)
        {
            m_gallaryButton.gameObject.SetActive(true);
        }
        else
        {
            m_gallaryButton.gameObject.SetActive(false);
        }
        
    } //GetAllHandler

    /// <summary>
    /// The immidiate argument is not read. UpdateScreen also schedules LoadRobot, so the model
    /// appears 0.1 seconds after the screen is shown.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        this.gameObject.SetActive(true);

        UpdateScreen();
        UpdateEnergyMeter();

        // Clears hints left over from an earlier visit before CallFTUE decides which arrow the
        // current tutorial stage needs.
        m_buyRobotArrow.SetActive(false);
        m_playButtonArrow.SetActive(false);
        m_upgradeButtonArrow.SetActive(false);

        // Runs CallFTUE through Unity's Invoke scheduler instead of inline, so it executes after
        // ShowScreen has returned.
        Invoke("CallFTUE", 0f);

        // ShowAppStart is invoked one second later, and only on the first ShowScreen of the run,
        // because the static flag is set right after.
        if(!FirstTimeOnGarage)
        {
            CustomTapjoy.Instance.Invoke("ShowAppStart",1f);
            FirstTimeOnGarage = true;
        }
    } //ShowScreen

    #region Save to cloud
    private void SaveToCloud()
    {
        FileSystem.Instance.AutoSaveToCloud();
    }
    #endregion // Save to cloud

    #region FTUE Calls
    /// <summary>
    /// During the tutorial this branches on the current stage. Afterwards it queues at most one of
    /// four popups in priority order: daily reward, then build update info, then event reward, then
    /// cross promotion.
    /// </summary>
    public void CallFTUE()
    {
        if (!FTUE.Instance.IsFTUEComplete)
        {
            // The top buttons are made visible, and ButtonControl(false) below makes them
            // non-interactive, so they show but cannot be tapped during the tutorial.
            ButtonVisibility(true);
            MenuControllerObject.UserDataScreenObject.ButtonsControl(false);

            // This comparison depends on the declared order of eFTUE_STAGE: the payout button
            // stays disabled for every stage before SUPPORT_CARD_ACTIVATED.
            if (FTUE.Instance.CurrentStageFTUE < eFTUE_STAGE.SUPPORT_CARD_ACTIVATED)
            {
                MenuControllerObject.UserDataScreenObject.EnablePlayerPayoutButton(false);
            }

            ButtonControl(false);

            // Before a robot is owned, the top buttons are hidden and the NPC is shown. The NPC's
            // callback sends the player to RobotCardsScreen.
            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE || FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE)
            {
                ButtonVisibility(false);
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("npc_buy_robot_taunt"), InfoBubble.eCallOfAction.None, () =>
                {
                    MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
                });
            }
            else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.GO_TO_MAP_STAGE)
            {
                // RobotBoughtGoToMap moves the stage on to INTRODUCE_FIRST_FIGHT_STAGE, saves it,
                // and shows the play arrow.
                Invoke("RobotBoughtGoToMap", 0f);
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_FIRST_FIGHT_STAGE || FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE)
            {
                m_playButtonArrow.SetActive(true);
            }
            else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND)
            {
                // These later stages show the play arrow after 0.5 seconds and tell the map screen
                // the player arrived from the garage. INTRO_BOSS_BONUS below shows the arrow but
                // does not set that flag.
                Invoke("JustGoToMap", 0.5f);
                MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            }
            else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE)
            {
                Invoke("JustGoToMap", 0.5f);
                MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            }
            else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT)
            {
                Invoke("JustGoToMap", 0.5f);
                MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            }
            else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE || FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE || FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE)
            {
                Invoke("JustGoToMap", 0.5f);
                MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            }
            else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST)
            {
                Invoke("JustGoToMap", 0.5f);
                MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            }
            else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_BOSS_BONUS)
            {
                Invoke("JustGoToMap", 0.5f);
            }

            // Applied after ButtonVisibility(true) at the top, so the gift button stays hidden for
            // every tutorial stage.
            m_giftButton.gameObject.SetActive(false);
        }
        else
        {
            // The check runs first so that RewardGivenStatus is current. NO schedules the daily
            // reward popup one second later, and every later branch is skipped.
            DailyRewardManager.Instance.CheckForDailyLoginReward();
            if (DailyRewardManager.Instance.RewardGivenStatus == eRewardGivenStatus.NO)
            {
                Invoke("DailyBonusReward", 1f);
            }
            else
            {
                // Because TierUpdate is written at the end of every CallFTUE, including tutorial
                // calls, this branch is taken only when the key is absent as CallFTUE runs.
                if (!CustomPlayerPref.HasKey("TierUpdate"))
                {
                    Invoke("TierUpdateBonus", 1f);
                }
                else
                {
                    // The reward type picks how the gift text is built. A type not listed leaves
                    // gift empty, but the popup is still shown. Collecting calls GrantReward with
                    // the stored type and value.
                    if (CustomPlayerPref.HasKey("EventRewardType"))
                    {
                        string rewardType = CustomPlayerPref.GetString("EventRewardType", string.Empty);
                        string rewardValue = CustomPlayerPref.GetString("EventRewardValue", string.Empty);
                        string gift = string.Empty;
                        switch (rewardType)
                        {
                            case "gems":
                                // Currency rewards show a fixed prefix glyph followed by the
                                // stored amount. Card and robot rewards use their localised names
                                // instead.
                                gift = "‰ " + rewardValue;
                                break;
                            case "gold":
                                gift = "∞ " + rewardValue;
                                break;
                            case "supportcard":
                                gift = GetTextById("supportcard_name_" + rewardValue);
                                break;
                            case "robot":
                                gift = GetTextById("robot_name_" + rewardValue);
                                break;
                        }
                        GenericPopup.ShowPopup(GetTextById("event_reward_title"), string.Format(GetTextById("event_reward_txt"), gift), string.Empty, GetTextById("collect_text"), GenericPopup.PopupType.Ok, 
                            (string empty) => {
                            MenuControllerObject.EventRewardPopUp.GrantReward(rewardType, rewardValue);
                        }, false);
                    }
                    else
                    {
                        // The cross-promotion check is deferred by one second, and
                        // ShowCrossPromotion re-checks its conditions when it fires.
                        Invoke("ShowCrossPromotion", 1f);
                    }
                }
            }
            
            // Outside the tutorial, the gift button's visibility follows
            // OnlineFeatures.IsRedeemCodeEnabled alone.
            m_giftButton.gameObject.SetActive(OnlineFeatures.IsRedeemCodeEnabled);
        }

        // Written on every call, in both the tutorial and post-tutorial branches.
        CustomPlayerPref.SetInt("TierUpdate", 1);
    }

    /// <summary>
    /// Called one second after being scheduled. It shows the promotion only if this screen is still
    /// active, no popup is open, the tutorial is complete and a CrossPromotion instance exists.
    /// </summary>
    private void ShowCrossPromotion()
    {
        if (gameObject.activeSelf == true && MenuControllerObject.IsAnyPopUpVisible == false && FTUE.Instance.IsFTUEComplete == true && CrossPromotion.Instance != null)
        {
            CrossPromotion.Instance.ShowPromotion();
        }
    }

    /// <summary>
    /// Starts the background music coroutine on this component with the garage fade-in duration
    /// from Globals.
    /// </summary>
    void startBgMusic_afterNPCDoneDisplaying_itsFirstMessage()
    {
        StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, 1f));
    }
    #endregion // FTUE Calls

    /// <summary>
    /// Toggles the top and side buttons as a group. The rate-us button is always set inactive,
    /// whatever isVisible is.
    /// </summary>
    public void ButtonVisibility(bool isVisible)
    {
        m_settingsButton.gameObject.SetActive(isVisible);
        m_rateUsButton.gameObject.SetActive(false);
        m_giftButton.gameObject.SetActive(isVisible);
        m_robotLogoButton.gameObject.SetActive(isVisible);
        m_energyGroup.SetActive(isVisible);
        m_cameraButton.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Runs for GO_TO_MAP_STAGE. It saves the stage change before showing the arrow, so the new
    /// stage is stored even if the player leaves immediately.
    /// </summary>
    void RobotBoughtGoToMap()
    {
        FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRODUCE_FIRST_FIGHT_STAGE;
        FTUE.Instance.SaveCurrentFTUEStage();

        m_playButtonArrow.SetActive(true);
    }

    void JustGoToMap()
    {
        m_playButtonArrow.SetActive(true);
    }

    /// <summary>
    /// The play arrow appears only from the NPC's completion callback, that is, after the message
    /// has been dealt with.
    /// </summary>
    void RobotUpgradedGoToMap()
    {
        NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("npc_robot_upgraded_goto_map_taunt"), InfoBubble.eCallOfAction.None, () => 
        {
            m_playButtonArrow.SetActive(true);
        });
    }

    /// <summary>
    /// Locks or unlocks input without changing visibility. m_playButton is not in this list, so it
    /// stays usable while the other buttons are locked.
    /// </summary>
    public void ButtonControl(bool enable)
    {
        m_cameraButton.controlIsEnabled = enable;
        m_settingsButton.controlIsEnabled = enable;
        m_rateUsButton.controlIsEnabled = enable;
        m_giftButton.controlIsEnabled = enable;
        m_robotLogoButton.controlIsEnabled = enable;
        m_energyGroup.GetComponent<UIButton>().controlIsEnabled = enable;
        m_supportCardButton.controlIsEnabled = enable;
        m_gallaryButton.controlIsEnabled = enable;
        m_robotButton.controlIsEnabled = enable;
        m_upgradeButton.controlIsEnabled = enable;
        m_dailyRewardButton.controlIsEnabled = enable;        
    }

    /// <summary>
    /// Only deactivates the object and always reports success. The immidiate argument is not read.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        this.gameObject.SetActive(false);
        return true;
    }

    /// <summary>
    /// Moves the Update throttle on by one second, redraws energy, and schedules LoadRobot 0.1
    /// seconds later. With no robot selected, all three badges are cleared.
    /// </summary>
    public void UpdateScreen()
    {
        tempTime = Time.time + 1f;
        UpdateEnergyMeter();
        Invoke("LoadRobot", 0.1f);

        if (UserData.Instance.SelectedRobot != null)
        {
            if (UserData.Instance.IsAnyRobotInDeliveredList == true)
            {
                m_robotBadge.SetActive(true);
            }
            else
            {
                m_robotBadge.SetActive(false);
            }

            if (UserData.Instance.SelectedRobot.IsAnyUpgradeInstallPending == true)
            {
                m_upgradeBadge.SetActive(true);
            }
            else
            {
                m_upgradeBadge.SetActive(false);
            }

            if (SupportCardManager.Instance.IsAnyCardActivationPending == true)
            {
                m_supportCardBadge.SetActive(true);
            }
            else
            {
                m_supportCardBadge.SetActive(false);
            }
        }
        else
        {
            m_robotBadge.SetActive(false);
            m_upgradeBadge.SetActive(false);
            m_supportCardBadge.SetActive(false);
        }        
    }

    /// <summary>
    /// An empty name means this screen has no screen to go back to.
    /// </summary>
    public string BackScreenName()
    {
        return string.Empty;
    }
    #endregion // Main Methods

    #region Methods

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame. The model LoadRobot adds in the same
    /// call therefore becomes child 0 only after the old one is gone.
    /// </summary>
    public void DeleteRobot()
    {
        m_fadeOut.Reset();

        if (m_robotParent.childCount > 0)
            Destroy(m_robotParent.GetChild(0).gameObject);
    }

    /// <summary>
    /// Registers this screen with the selected robot's energy object and redraws the meter. It does
    /// nothing when no robot is selected.
    /// </summary>
    public void SetEnergyUpdateScreen()
    {
        if (UserData.Instance.SelectedRobot != null)
        {
            UserData.Instance.SelectedRobot.RobotEnergy.UpdateScreen = this;
            UpdateEnergyMeter();
        }
    }

    /// <summary>
    /// Refreshes only the rating text and bar, without reloading the model.
    /// </summary>
    public void SetRatingUpdateScreen()
    {
        UpdateStats();     
    }

    /// <summary>
    /// The marker is shown only on the button that matches XPManager.Instance.NewContentUnlock. Any
    /// other value, including an empty one, clears both labels.
    /// </summary>
    public void UpdateNewContentStatus()
    {
        if(XPManager.Instance.NewContentUnlock=="robots")
        {
            m_stRobots.Text = "‡ ";
        }
        else
        {
            m_stRobots.Text = string.Empty;
        }

       if(XPManager.Instance.NewContentUnlock == "supportcard")
        {
            m_stCards.Text = "‡ ";
        }
        else
        {
            m_stCards.Text = string.Empty;
        }
    }

    /// <summary>
    /// This has two paths. A full rebuild runs when the model under m_robotParent does not match
    /// the selected robot. Otherwise only the rating text and bar are refreshed.
    /// </summary>
    public void LoadRobot()
    {
        if (UserData.Instance.SelectedRobot != null)
        {
            // Example: if child 0 is named "A" and SelectedRobotName is "B", or if there is no
            // child at all, the old model is removed and "B" is built.
            if (m_robotParent.childCount == 0 || m_robotParent.GetChild(0).name != UserData.Instance.SelectedRobotName)
            {
                DeleteRobot();

                m_goRobotLogo.name = UserData.Instance.SelectedRobotName;

                // The logo textures are loaded from Resources by StateManagerDataName, not by
                // SelectedRobotName. The alpha texture uses the same name with "_Alpha" appended.
                m_goRobotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + UserData.Instance.SelectedRobot.StateManagerDataName) as Texture2D;

                m_goRobotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/" + UserData.Instance.SelectedRobot.StateManagerDataName + "_Alpha") as Texture2D); 
                
                // A selected robot name containing "_se" turns on the logo's "pro_robot" child.
                // Any other name turns it off.
                if (UserData.Instance.SelectedRobotName.Contains("_se") == true)
                {
                    m_goRobotLogo.transform.Find("pro_robot").gameObject.SetActive(true);
                }
                else
                {
                    m_goRobotLogo.transform.Find("pro_robot").gameObject.SetActive(false);
                }

                m_stRating.Text = "†" + UserData.Instance.SelectedRobot.Stats.Rating.ToString();
                m_stGeneration.Text = GetTextById(UserData.Instance.SelectedRobot.Generation);
                // The bar value is the rating divided by MaxRating.
                m_ratingBar.Value = UserData.Instance.SelectedRobot.Stats.Rating / UserData.Instance.SelectedRobot.Stats.MaxRating;
                
                EnableRobotFaction();

                // Example: the robot "X" loads "robots/X/X", or "robots/X/X_lo" when
                // Globals.IsLDDevice is true.
                string objectPath = "robots/" + UserData.Instance.SelectedRobotName + "/" + UserData.Instance.SelectedRobotName;

                if (Globals.IsLDDevice)
                {
                    objectPath += "_lo";
                }

                // The instance is renamed to SelectedRobotName so that the check above matches on
                // the next LoadRobot and skips the rebuild.
                Transform tr = (Transform)Instantiate((Transform)CustomResources.Load(objectPath, typeof(Transform), TorriMexAB.mainBundle));
                tr.name = UserData.Instance.SelectedRobotName;
                tr.parent = m_robotParent;
                tr.localPosition = Vector3.zero;
                tr.localRotation = Quaternion.identity;

                // An Animation component is added if the prefab has none. The clip is loaded from
                // "<StateManagerDataName>@stylepose", then registered and played under the name
                // "stylepose".
                string clip_name = "stylepose";
                Animation anim = tr.GetComponent<Animation>();
                if (anim == null)
                {
                    tr.gameObject.AddComponent<Animation>();
                }

                string animPath = "robots/" + UserData.Instance.SelectedRobot.StateManagerDataName + "/animation/" + UserData.Instance.SelectedRobot.StateManagerDataName + "@" + clip_name;

                tr.GetComponent<Animation>().AddClip((AnimationClip)CustomResources.Load(animPath, typeof(AnimationClip), TorriMexAB.mainBundle), clip_name);

                tr.GetComponent<Animation>().Play(clip_name);
                // Light probes are switched on for every MeshRenderer in the model.
                MeshRenderer[] arrMesh = tr.GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < arrMesh.Length; i++)
                {
                    arrMesh[i].useLightProbes = true;
                }

                // Turns off the part of the model named "boss".
                Utility.DisableObjectWithName(tr, "boss");

                // Relies on Unity's object-to-bool check, so the shadow is only resized if it was
                // found in GetAllHandler.
                if (blobShadowGarage)
                SetBlobshadow();

                // The fade is reset in DeleteRobot, and this reactivates it once the new model is
                // in place.
                m_fadeOut.Activate(null);
            }
            else
            {
                // Same robot as before: the model, logo and generation label are kept, and only
                // the rating text and bar are refreshed.
                m_stRating.Text = "†" + UserData.Instance.SelectedRobot.Stats.Rating.ToString();
                m_ratingBar.Value = UserData.Instance.SelectedRobot.Stats.Rating / UserData.Instance.SelectedRobot.Stats.MaxRating;
            }
        }
        else
        {
            // With no robot selected, the fade still runs, so the garage shows without a model.
            m_fadeOut.Activate(null);
        }
    }

    /// <summary>
    /// Copies the selected robot's BlobShadowScale into the garage shadow's size.
    /// </summary>
    private void SetBlobshadow()
    {
        m_robotInfo = UserData.Instance.SelectedRobot;
        blobShadowGarage.ShadowSize = m_robotInfo.BlobShadowScale;
    }

    private void PhotoModeBGDelegate(IUIObject obj)
    {
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "photo_mode_screen", 0);
        // The tap sound plays only if the shared UI sound dictionary has entries. The other
        // handlers use the same guard.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShowMenuScreen("PhotoMode");
    }

    /// <summary>
    /// Copies the selected robot's current energy into the meter, then asks the meter to redraw.
    /// </summary>
    private void UpdateEnergyMeter()
    {
        if (UserData.Instance.SelectedRobot != null)
        {
            m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
            m_energyMeter.UpdateRobotEnergy();
        }
    }

    private void UpdateStats()
    {
        if (UserData.Instance.SelectedRobot != null)
        {
            m_stRating.Text = "†" + UserData.Instance.SelectedRobot.Stats.Rating.ToString();
            m_ratingBar.Value = UserData.Instance.SelectedRobot.Stats.Rating / UserData.Instance.SelectedRobot.Stats.MaxRating;
        }
    }

    #endregion // Methods

    #region Event Handler

    /// <summary>
    /// Hides both the buy-robot and play arrows before opening the robot cards screen.
    /// </summary>
    private void RobotButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "robots_drawer_screen", 0);
        m_buyRobotArrow.SetActive(false);
        m_playButtonArrow.SetActive(false);
        MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Hides the upgrade arrow before opening the upgrade screen.
    /// </summary>
    private void UpgradeButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "upgrade_screen", 0);
        m_upgradeButtonArrow.SetActive(false);
        MenuControllerObject.ShowMenuScreen("UpgradeScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Plays the error sound instead of the menu sound, then opens the fight mode popup.
    /// </summary>
    private void GallaryButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "comingsoon_screen", 0);
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ERROR"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShowPopupScreen("FightModePopup");
    }

    /// <summary>
    /// Sets the shop's default tab to ROBOTS before showing the shop popup, so the popup opens on
    /// that tab.
    /// </summary>
    private void RobotPackButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "robotpack_store_screen", 0);
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.ROBOTS;
        MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
    }

    /// <summary>
    /// Hides the play arrow before opening the support cards screen.
    /// </summary>
    private void SupportCardButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "research_card_screen", 0);
        m_playButtonArrow.SetActive(false);
        MenuControllerObject.ShowMenuScreen("SupportCardsScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Hides the play arrow, then opens the map screen.
    /// </summary>
    private void PlayButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "map_screen", 0);
        m_playButtonArrow.SetActive(false);
        MenuControllerObject.ShowMenuScreen("MapScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    private void SettingsButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "settings_screen", 0);
        MenuControllerObject.ShowPopupScreen("SettingsPopupScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    private void RateUsButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "rateus_screen", 0);
        MenuControllerObject.ShowPopupScreen("RateUsPopup");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Opens the redeem-code mini popup. Unlike most handlers here, it posts no analytics event.
    /// </summary>
    private void GiftButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.ShowMiniPopupScreen("RedeemCodePopUp");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    private void DailyRewardDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShowPopupScreen("DailyRewardPopUp");
    }

    /// <summary>
    /// Sets ClickedRobotName to the robot currently shown before opening RobotCardsScreen. It posts
    /// no analytics event and leaves the arrows unchanged.
    /// </summary>
    private void RobotInfoButtonDelegate(IUIObject obj)
    {
        UserData.Instance.ClickedRobotName = UserData.Instance.SelectedRobotName;
        MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Opens the energy refill mini popup.
    /// </summary>
    private void EnergyRefillButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "energy_refill_screen", 0);
        MenuControllerObject.ShowMiniPopupScreen("EnergyRefillPopUp");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// System.Enum.Parse is case-sensitive by default and throws if Faction names no eFactionType
    /// member. The texture path uses the enum name in lower case under "events_images/". The
    /// faction image is searched for by name on every call.
    /// </summary>
    private void EnableRobotFaction()
    {
        string factionName = UserData.Instance.SelectedRobot.Faction;
        eFactionType faction = (eFactionType)System.Enum.Parse(typeof(eFactionType), factionName);
        UIButton factionImage = Utility.FindTransform(transform, "faction_image").GetComponent<UIButton>();

        factionImage.SetTexture(Resources.Load("events_images/" + faction.ToString().ToLower()) as Texture2D);
    }

    /// <summary>
    /// Scheduled by CallFTUE when the TierUpdate key is missing.
    /// </summary>
    private void TierUpdateBonus()
    {
        MenuControllerObject.ShowPopupScreen("BuildUpdateInfo");
    }

    /// <summary>
    /// Scheduled by CallFTUE when DailyRewardManager reports no reward given yet.
    /// </summary>
    private void DailyBonusReward()
    {
        MenuControllerObject.ShowPopupScreen("DailyRewardPopUp");
    }

    #endregion // Event Handler
}
