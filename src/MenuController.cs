/*
 * Drives the menu scene's interface: when the scene wakes it finds every menu screen, popup and
 * camera by object name, and then lets the rest of the game show one full screen at a time. Over
 * that screen it can layer one drawer, one popup and one mini popup. Start hides everything, picks
 * the first screen from the category and result of the fight just played, and fades over the
 * splash image on a plain menu load. The back key closes these layers from the top down or offers
 * to quit, and m_bAnyPopupVisible records whether a layer is open so camera input can be blocked.
 * It also decides when the support character suggests a robot deal, an upgrade or a research card,
 * and two static methods credit currency and refresh the visible screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Menu controller.
/// Shows and hides the menu screens, drawers and popups, and switches between the menu cameras.
/// </summary>

public class MenuController : MenuBaseScreen
{
    /// <summary>
    /// Orbit camera for the garage view; ShowMenuScreen turns it on and off and changes its zoom
    /// limit for photo mode.
    /// </summary>
    private UltimateOrbitCamera m_garageCamera;
    private GameObject m_robotShopCamera;
    private GameObject m_cardCamera;
    /// <summary>
    /// The garage camera's maxDistance as read in Awake, kept so the GarageScreen case can restore
    /// it after photo mode has clamped maxDistance down to minDistance.
    /// </summary>
    private float m_maxCamDistance;

    private const int SHOW_RATEUS_FIGHT_COUNT = 2;
    private const int SHOW_RATEUS_FIGHT_HRS = 12;
    /// <summary>
    /// Fight count that the session must exceed before a robot deal is offered: with 2, the check
    /// first passes when Globals.FightCountInSession reaches 3.
    /// </summary>
    private const int SHOW_DEAL_FIGHT_COUNT = 2;

    /// <summary>
    /// Static so the static GrantGold and GrantGems can refresh the currency bar; Awake sets it
    /// back to null before looking it up again, because a static field keeps its value across scene
    /// loads.
    /// </summary>
    private static UserDataScreen m_userDataScreen;
    private GarageScreen m_garageScreen;
    private MapScreen m_map_Screen;
    private PhotoMode m_photoModeScreen;
    private UpgradeScreen m_upgradeScreen;
    private OneTimeDealScreen m_oneTimeDealScreen;
    private RobotCardsScreen m_robotCardsScreen;
    private SupportCardsScreen m_supportCardsScreen;
    private SettingsPopupScreen m_settingsPopupScreen;
    private AchievementsPopupScreen m_achievementsPopupScreen;
    private StarterPackPopupScreen m_starterPackPopupScreen;
    private DynamicRobotPackPopupScreen m_dynamicRobotPopupScreen;
    private ChristmasPackPopupScreen m_christmasPackPopupScreen;
    private PayoutPopupScreen m_payoutPopupScreen;
    private ShopPopupScreen m_ShopPopupScreen;
    private LanguagePopUp m_languagePopUp;
    private EnergyRefillPopUp m_energyRifillPopUp;
    private CreditsPopUp m_creditsPopUp;
    private HelpPopUp m_helpPopUp;
    private BuffPopupScreen m_buffPopupScreen;
    private PhotoSharePopUp m_photoSharePopupScreen;
    private LevelUpPopup m_levelUpPopupScreen;
    private RateUsPopUp m_rateusPopupScreen;
    private FriendTaunt m_friendTauntPopupScreen;
    private BuildUpdateInfo m_buildUpdatePopupScreen;
    private InAppSuccessPopup m_inAppSuccessPopupScreen;
    private DailyRewardCollectionPopUp m_dailyRewardCollectPopUp;
    private IntermediatePopup m_intermediatePopup;
    private EventRewardScreen m_eventRewardScreen;
    private string m_resultScreenToOpen = string.Empty;

    private LeagueFightInfoPopupScreen m_leagueFightInfoPopupScreen;
    private LeagueFightResultScreen m_leagueFightResultScreen;
    private ExhibitionFightPopupScreen m_exhibitionFightPopupScreen;
    private ExhibitionFightResultScreen m_exhibitionFightResultScreen;
    private QuickFightResultScreen m_quickFightResultScreen;
    private EventFightInfoPopupScreen m_eventFightPopupScreen;
    private EventFightResultScreen m_eventFightResultScreen;
    private RestrictionFightInfoPopupScreen m_restrictionFightPopupScreen;
    private RestrictedFightResultScreen m_restrictionFightResultScreen;
    private SpecialEventFightInfoPopupScreen m_specialEventFightPopupScreen;
    private SpecialEventFightResultScreen m_specialEventFightResultScreen;
    private ChampionshipFeedback m_leagueChampionShipFeedback;

    private DailyRewardPopUp m_dailyRewardPopupScreen;
    private FightModePopupScreen m_fightModePopup;
    private RedeemCodePopUp m_redeemCodePopup;
    private GameStopFeedback m_gameStopFeedback;
    /// <summary>
    /// Name passed to the last ShowPopupScreen call, or empty after HidePopupScreen; the shop popup
    /// reads it to learn which popup it returns to.
    /// </summary>
    private string m_popupVisible = string.Empty;
    /// <summary>
    /// These four fields are the layers, from bottom to top: one full screen, a drawer, a popup and
    /// a mini popup. Each holds at most one screen, and showing a new one in a layer hides the one
    /// it replaces first. m_currentScreen is static for the same reason as m_userDataScreen.
    /// </summary>
    private static IMenuScreen m_currentScreen;
    private IMenuScreen m_currentDrawer;
    private IMenuScreen m_currentPopupScreen;
    private IMenuScreen m_currentMiniPopupScreen;

    /// <summary>
    /// Full-screen fade effects found among this object's children named fadein and fadeout; Start
    /// chains them over the splash image.
    /// </summary>
    private GameNotificationEffect m_fadeOut;
    private GameNotificationEffect m_fadeIn;

    /// <summary>
    /// Read-only accessors that hand out the screen components found in Awake so other scripts can
    /// call a specific screen directly; they are null until Awake has run.
    /// </summary>
    public PayoutPopupScreen PayoutScreen { get { return m_payoutPopupScreen;} }

    public FriendTaunt FriendTauntPopUp { get { return m_friendTauntPopupScreen; } }
    public BuildUpdateInfo BuildUpdateInfPopUp { get { return m_buildUpdatePopupScreen; } }
    public IntermediatePopup IntermediateScreen { get { return m_intermediatePopup; } }

    public RobotCardsScreen RobotsCardsScreen { get { return m_robotCardsScreen; } }
    public OneTimeDealScreen OneTimeDealScreen { get { return m_oneTimeDealScreen; } }
    public ChampionshipFeedback LeagueChampionShipFeedback { get { return m_leagueChampionShipFeedback; } } 
    public SupportCardsScreen ReserachCardsScreen { get { return m_supportCardsScreen; } }
    public UpgradeScreen UpgradePopUp { get { return m_upgradeScreen; } }

    public UserDataScreen UserDataScreenObject { get { return m_userDataScreen; } }
    /// <summary>
    /// Set when a drawer, popup or mini popup is shown, and while the opening splash fades. Each
    /// hide method clears it only when the layer it checks is also closed.
    /// IsCameraInteractionPossible reads it to block camera input.
    /// </summary>
    private bool m_bAnyPopupVisible;
    public bool IsAnyPopUpVisible { get { return m_bAnyPopupVisible; } }
    public GarageScreen GarageScreenObject { get { return m_garageScreen; } }
    public LeagueFightInfoPopupScreen LeagueFightInfoPopUp { get { return m_leagueFightInfoPopupScreen; } }
    public LeagueFightResultScreen LeagueFightResultPopUp { get { return m_leagueFightResultScreen; } }
    public EventFightInfoPopupScreen EventFightInfoPopUp { get { return m_eventFightPopupScreen; } }
    public SpecialEventFightInfoPopupScreen SpecialEventPopUp { get { return m_specialEventFightPopupScreen; } }
    public RestrictionFightInfoPopupScreen RestrictionFightInfoPopUp { get { return m_restrictionFightPopupScreen; } }
    public RestrictedFightResultScreen RestrictedFightResultScreen { get { return m_restrictionFightResultScreen; } }
    public EventFightResultScreen EventFightResultPopup { get { return m_eventFightResultScreen; } }
    public SpecialEventFightResultScreen SpecialEventFightResultPopup { get { return m_specialEventFightResultScreen; } }

    public StarterPackPopupScreen StarterPackPopUp { get { return m_starterPackPopupScreen; } }
    public DynamicRobotPackPopupScreen DynamicRobotPopUp { get { return m_dynamicRobotPopupScreen; } }
    public ChristmasPackPopupScreen ChristmasPackPopUp { get { return m_christmasPackPopupScreen; } }
    public ExhibitionFightPopupScreen ExhibitionFightInfoPopup { get { return m_exhibitionFightPopupScreen; } }
    public ExhibitionFightResultScreen ExhibitionFightResultPopup { get { return m_exhibitionFightResultScreen; } }

    public LevelUpPopup LevelUpPopUp { get { return m_levelUpPopupScreen; } }
    public IMenuScreen CurrentScreen { get { return m_currentScreen; } }

    public IMenuScreen CurrentPopUpScreen { get { return m_currentPopupScreen; } }
    public IMenuScreen CurrentMiniPopUp { get { return m_currentMiniPopupScreen; } }
    public EnergyRefillPopUp EnergyRefillPopup { get { return m_energyRifillPopUp; } }
    public RedeemCodePopUp RedeemPopUp { get { return m_redeemCodePopup; } }
    public IMenuScreen CurrentDrawer { get { return m_currentDrawer; } }
    public MapScreen MapScreenObject { get { return m_map_Screen; } }
    public ShopPopupScreen ShopScreen { get { return m_ShopPopupScreen; } }
    public SettingsPopupScreen SettingScreen { get { return m_settingsPopupScreen; } }
    public PhotoSharePopUp PhotoSharePopupScreen { get { return m_photoSharePopupScreen; } }
    public PhotoMode PhotoModeScreen { get { return m_photoModeScreen; } }
    public BuffPopupScreen BuffPopUp { get { return m_buffPopupScreen; } }
    public InAppSuccessPopup InAppSuccessPopUp { get { return m_inAppSuccessPopupScreen; } }
    public DailyRewardCollectionPopUp DailyRewardCollectPopUp { get { return m_dailyRewardCollectPopUp; } }
    public EventRewardScreen EventRewardPopUp { get { return m_eventRewardScreen; } }

    /// <summary>
    /// Static, so it keeps its value across scene loads. It starts true, Start sets it true again
    /// on a NONE load, and it is cleared once the splash fade is scheduled. A return from a fight
    /// therefore finds it false and removes the splash without a fade.
    /// </summary>
    private static bool m_isMenuLoadedOnStart = true;
    /// <summary>
    /// Mirrors the pause state passed to OnApplicationPause; while it is true, Update stops forcing
    /// Time.timeScale back to 1.
    /// </summary>
    private bool m_isGamePause = false;
    /// <summary>
    /// Starts true only for the garage, photo mode and map screens, and each later check can only
    /// turn it off: an open menu layer, the buy-robot tutorial stage, a visible support character,
    /// the hit list or a generic popup. On a result or shop screen it is false whatever else holds.
    /// </summary>
    public bool IsCameraInteractionPossible
    {
        get
        {
            bool isCameraPossible = false;
            if (m_currentScreen == m_garageScreen ||
                 m_currentScreen == m_photoModeScreen ||
                 m_currentScreen == m_map_Screen)
            {
                isCameraPossible = true;
            }


            if (m_bAnyPopupVisible)
            {
                isCameraPossible = false;
            }

            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
            {
                isCameraPossible = false;
            }

            if (NPCManager.IsNPCVisible)
            {
                isCameraPossible = false;
            }

            if (HitList.IsVisible)
            {
                isCameraPossible = false;
            }

            if (GenericPopup.IsAnyPopupVisible)
            {
                isCameraPossible = false;
            }

            return isCameraPossible;
        }
    }

    /// <summary>
    /// Light for the map view, left null when Awake finds no object of that name; ShowMenuScreen
    /// enables it only for the map screen, and HideAllScreens turns it off.
    /// </summary>
    private Light m_mapDirectionalLight;
    #region Mono
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        IAPManager.Instance.Init();
        // Both static references are cleared before the lookups below, so nothing keeps pointing
        // at a screen from a previously loaded scene.
        m_userDataScreen = null;
        m_currentScreen = null;

        m_isGamePause = false;

        transform.parent.position = Vector3.zero;

        // GameObject.Find returns only active objects, so every object named in these lookups has
        // to be active when the scene wakes; Start hides them all afterwards through
        // HideAllScreens. If a name is not found, the chained GetComponent call throws a
        // NullReferenceException here.
        m_garageCamera = GameObject.Find("GarageCamera").GetComponent<UltimateOrbitCamera>();
        // Read before any screen changes maxDistance, so it holds the value set on the camera in
        // the scene.
        m_maxCamDistance = m_garageCamera.maxDistance;
        m_robotShopCamera = GameObject.Find("RobotShopCamera");
        m_cardCamera = GameObject.Find("ShopCamera");

        m_userDataScreen = GameObject.Find("UserDataBar").GetComponent<UserDataScreen>();
        m_garageScreen = GameObject.Find("GarageScreen").GetComponent<GarageScreen>();
        m_photoModeScreen = GameObject.Find("PhotoMode").GetComponent<PhotoMode>();
        m_map_Screen = GameObject.Find("MapScreen").GetComponent<MapScreen>();

        m_upgradeScreen = GameObject.Find("UpgradeScreen").GetComponent<UpgradeScreen>();
        m_robotCardsScreen = GameObject.Find("RobotCardsScreen").GetComponent<RobotCardsScreen>();
        m_supportCardsScreen = GameObject.Find("SupportCardsScreen").GetComponent<SupportCardsScreen>();
        m_oneTimeDealScreen = GameObject.Find("OneTimeDealScreen").GetComponent<OneTimeDealScreen>();

        m_settingsPopupScreen = GameObject.Find("SettingsPopupScreen").GetComponent<SettingsPopupScreen>();
        m_achievementsPopupScreen = GameObject.Find("AchievementsPopupScreen").GetComponent<AchievementsPopupScreen>();
        m_starterPackPopupScreen = GameObject.Find("StarterPackPopUpScreen").GetComponent<StarterPackPopupScreen>();
        m_dynamicRobotPopupScreen  = GameObject.Find("DynamicRobotPackPopUpScreen").GetComponent<DynamicRobotPackPopupScreen>();
        m_christmasPackPopupScreen = GameObject.Find("ChristmasPackPopUpScreen").GetComponent<ChristmasPackPopupScreen>();
        m_payoutPopupScreen = GameObject.Find("PayoutPopupScreen").GetComponent<PayoutPopupScreen>();
        m_ShopPopupScreen = GameObject.Find("ShopPopupScreen").GetComponent<ShopPopupScreen>();
        m_languagePopUp = GameObject.Find("LanguagePopUp").GetComponent<LanguagePopUp>();
        m_energyRifillPopUp = GameObject.Find("EnergyRefillPopUp").GetComponent<EnergyRefillPopUp>();

        m_creditsPopUp = GameObject.Find("CreditsPopup").GetComponent<CreditsPopUp>();
        m_helpPopUp = GameObject.Find("HelpPopUp").GetComponent<HelpPopUp>();

        m_leagueFightInfoPopupScreen = GameObject.Find("LeagueFightInfoPopupScreen").GetComponent<LeagueFightInfoPopupScreen>();
        m_leagueFightResultScreen = GameObject.Find("LeagueFightResultScreen").GetComponent<LeagueFightResultScreen>();

        m_buffPopupScreen = GameObject.Find("BuffPopUpScreen").GetComponent<BuffPopupScreen>();
        m_fightModePopup = GameObject.Find("FightModePopup").GetComponent<FightModePopupScreen>();
        m_inAppSuccessPopupScreen = GameObject.Find("InAppSuccessPopup").GetComponent<InAppSuccessPopup>();
        m_dailyRewardCollectPopUp = GameObject.Find("DailyRewardCollectionPopup").GetComponent<DailyRewardCollectionPopUp>();

        m_exhibitionFightPopupScreen = GameObject.Find("ExhibitionFightPopUpScreen").GetComponent<ExhibitionFightPopupScreen>();
        m_exhibitionFightResultScreen = GameObject.Find("ExhibitionFightResultScreen").GetComponent<ExhibitionFightResultScreen>();
        m_quickFightResultScreen = GameObject.Find("QuickFightResultScreen").GetComponent<QuickFightResultScreen>();

        m_eventFightPopupScreen = GameObject.Find("EventFightInfoPopupScreen").GetComponent<EventFightInfoPopupScreen>();
        m_eventFightResultScreen = GameObject.Find("EventFightResultScreen").GetComponent<EventFightResultScreen>();

        m_specialEventFightPopupScreen = GameObject.Find("SpecialEventFightInfoPopupScreen").GetComponent<SpecialEventFightInfoPopupScreen>();
        m_specialEventFightResultScreen = GameObject.Find("SpecialEventFightResultScreen").GetComponent<SpecialEventFightResultScreen>();

        m_restrictionFightPopupScreen = GameObject.Find("RestrictionFightInfoPopupScreen").GetComponent<RestrictionFightInfoPopupScreen>();
        m_restrictionFightResultScreen = GameObject.Find("RestrictedFightResultScreen").GetComponent<RestrictedFightResultScreen>();

        m_redeemCodePopup = GameObject.Find("RedeemCodePopUp").GetComponent<RedeemCodePopUp>();
        m_photoSharePopupScreen = GameObject.Find("PhotoSharePopUp").GetComponent<PhotoSharePopUp>();
        m_levelUpPopupScreen = GameObject.Find("LevelUpPopUp").GetComponent<LevelUpPopup>();
        m_rateusPopupScreen = GameObject.Find("RateUsPopup").GetComponent<RateUsPopUp>();
        m_eventRewardScreen = GameObject.Find("EventRewardScreen").GetComponent<EventRewardScreen>();

        m_friendTauntPopupScreen = GameObject.Find("FriendTaunt").GetComponent<FriendTaunt>();
        m_buildUpdatePopupScreen = GameObject.Find("BuildUpdateInfo").GetComponent<BuildUpdateInfo>();
        m_intermediatePopup = GameObject.Find("IntermediatePopUp").GetComponent<IntermediatePopup>();
        m_leagueChampionShipFeedback = GameObject.Find("LeagueChampionshipFeedback").GetComponent<ChampionshipFeedback>();

        m_dailyRewardPopupScreen = GameObject.Find("DailyRewardPopUpScreen").GetComponent<DailyRewardPopUp>();
        m_gameStopFeedback = GameObject.Find("GameStopFeedback").GetComponent<GameStopFeedback>();

        // Unlike the scene-wide GameObject.Find above, transform.Find searches this object's
        // children by name and also finds inactive children.
        m_fadeIn = transform.Find("fadein").GetComponent<GameNotificationEffect>();
        m_fadeOut = transform.Find("fadeout").GetComponent<GameNotificationEffect>();

        // The map light is the only optional lookup: when the object is absent the field stays
        // null instead of failing here.
        GameObject mapDirectionalLight = GameObject.Find("map_Directional light");
        if(mapDirectionalLight != null)
        {
            m_mapDirectionalLight = mapDirectionalLight.GetComponent<Light>();
        }
    }

    /// <summary>
    /// Starts the fade-in effect, passing disableOnComplete and callback straight to
    /// GameNotificationEffect.Activate.
    /// </summary>
    public void FadeIn(bool disableOnComplete, System.Action callback)
    {
        m_fadeIn.Activate(disableOnComplete,callback);
    }

    /// <summary>
    /// Same as FadeIn, but drives the fade-out effect.
    /// </summary>
    public void FadeOut(bool disableOnComplete, System.Action callback)
    {
        m_fadeOut.Activate(disableOnComplete,callback);
    }

    /// <summary>
    /// Each of the three camera switches leaves exactly one of the garage, robot shop and card shop
    /// cameras active.
    /// </summary>
    public void SwitchToGarageCamera()
    {
        m_garageCamera.gameObject.SetActive(true);
        m_robotShopCamera.SetActive(false);
        m_cardCamera.SetActive(false);
    }

    public void SwitchToRobotShopCamera()
    {
        m_garageCamera.gameObject.SetActive(false);
        m_robotShopCamera.SetActive(true);
        m_cardCamera.SetActive(false);
    }

    public void SwitchToCardShopCamera()
    {
        m_garageCamera.gameObject.SetActive(false);
        m_robotShopCamera.SetActive(false);
        m_cardCamera.SetActive(true);
    }

    //Use this method to show any screens,make sure screen will call init method of itself
    public void ShowMenuScreen(string screenName)
    {
        // Hides the current screen and closes the generic popup and all three overlay layers, so
        // each case below starts from a bare scene and only shows its own screen and cameras. The
        // old screen is hidden, but m_currentScreen still refers to it until a case replaces it;
        // the back-screen checks below rely on that.
        if (m_currentScreen != null)
        {
            m_currentScreen.HideScreen(false);
        }

        GenericPopup.HidePopup();
        HideDrawerScreen();
        HideMiniPopupScreen();
        HidePopupScreen();

        // The map light is switched off for every screen and switched back on only in the
        // MapScreen case.
        m_mapDirectionalLight.enabled = false;

        switch (screenName)
        {
            case "GarageScreen":
                // The garage sets its own music level. The smooth change to that level runs only
                // when a background clip exists and music is not disabled, and it takes 1.5
                // seconds.
                Globals.MusicVol = Globals.Global_MusicVolume;

                if (AudioManager.acBGMusic != null && Globals.MusicSetting != eToggle.DISABLED)
                {
                    StartCoroutine(AudioManager.UpdateVolumeSmoothlyForClip(AudioManager.acBGMusic.name, Globals.Global_MusicVolume, 1.5f));
                }

                m_currentScreen = m_garageScreen;
                SwitchToGarageCamera();
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                // Restores the zoom limit saved in Awake, undoing the clamp that the PhotoMode
                // case applies.
                m_garageCamera.maxDistance = m_maxCamDistance;
                m_garageCamera.gameObject.SetActive(true);
                break;
            case "PhotoMode":
                m_currentScreen = m_photoModeScreen;
                // Photo mode hides the currency bar and keeps the garage camera on.
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(true);
                // Setting maxDistance to minDistance leaves the orbit camera no zoom range, and
                // zoomVelocity is set to -1. The limit stays clamped until the GarageScreen case
                // restores it.
                m_garageCamera.zoomVelocity = -1f;
                m_garageCamera.maxDistance = m_garageCamera.minDistance;
                break;
            case "MapScreen":
                // The map uses its own music level, under the same clip and setting checks as the
                // garage.
                Globals.MusicVol = Globals.MapScreen_MusicVolume;

                if (AudioManager.acBGMusic != null && Globals.MusicSetting != eToggle.DISABLED)
                {
                    StartCoroutine(AudioManager.UpdateVolumeSmoothlyForClip(AudioManager.acBGMusic.name, Globals.MapScreen_MusicVolume, 1.5f));
                }

                m_currentScreen = m_map_Screen;
                m_currentScreen.ShowScreen(false);
                m_userDataScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                m_mapDirectionalLight.enabled = true;
                break;
            // Each fight result screen hides the currency bar and the garage camera; the
            // restriction case below leaves the camera as it was.
            case "LeagueFightResultScreen":
                m_currentScreen = m_leagueFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;
            case "EventFightResultScreen":
                m_currentScreen = m_eventFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;
            case "SpecialEventFightResultScreen":
                m_currentScreen = m_specialEventFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;
            case "ExhibitionFightResultScreen":
                m_currentScreen = m_exhibitionFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;
            case "QuickFightResultScreen":
                m_currentScreen = m_quickFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;
            case "RestrictionFightResultScreen":
                m_currentScreen = m_restrictionFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                break;
            case "UpgradeScreen":
                // m_currentScreen still refers to the screen that was just hidden, so this records
                // whether the player came from the map. The back button later returns there
                // through BackScreenName. Any other origin, including a shop screen, sends back to
                // the garage.
                if (m_currentScreen == m_map_Screen)
                {
                    m_upgradeScreen.BackScreen = "MapScreen";
                }
                else
                {
                    m_upgradeScreen.BackScreen = "GarageScreen";
                }
                m_currentScreen = m_upgradeScreen;
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                // The garage camera is turned off, and then the card shop camera is selected,
                // which also leaves the garage camera inactive.
                SwitchToCardShopCamera();
                break;
            case "RobotCardsScreen":

                if (m_currentScreen == m_map_Screen)
                {
                    m_robotCardsScreen.BackScreen = "MapScreen";
                }
                else
                {
                    m_robotCardsScreen.BackScreen = "GarageScreen";
                }

                m_currentScreen = m_robotCardsScreen;
                // Robot cards and one-time deals use the robot shop camera; upgrade and support
                // cards use the card shop camera.
                SwitchToRobotShopCamera();
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                break;
            case "OneTimeDealScreen":
                if (m_currentScreen == m_map_Screen)
                {
                    m_oneTimeDealScreen.BackScreen = "MapScreen";
                }
                else
                {
                    m_oneTimeDealScreen.BackScreen = "GarageScreen";
                }

                m_currentScreen = m_oneTimeDealScreen;
                SwitchToRobotShopCamera();
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                break;
            case "SupportCardsScreen":
                if (m_currentScreen == m_map_Screen)
                {
                    m_supportCardsScreen.BackScreen = "MapScreen";
                }
                else
                {
                    m_supportCardsScreen.BackScreen = "GarageScreen";
                }
                m_currentScreen = m_supportCardsScreen;
                SwitchToCardShopCamera();
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                break;
        }

        // Any help bubble is hidden after each screen change, as in the other show methods and in
        // the drawer and popup hide methods.
        HelpBubble.HideBubble();
    }

    void ShowResultScreen()
    {
        ShowPopupScreen(m_resultScreenToOpen);
    }

    public void ShowDrawerScreen(string drawerName)
    {
        // Only IntermediatePopUp is mapped to a drawer. The previous drawer is hidden first, and
        // showing the drawer sets m_bAnyPopupVisible.
        if (m_currentDrawer != null)
        {
            m_currentDrawer.HideScreen(false);
        }
        switch (drawerName)
        {

            case "IntermediatePopUp":
                m_currentDrawer = m_intermediatePopup;
                break;

        }

        m_currentDrawer.ShowScreen(false);
        m_bAnyPopupVisible = true;

        HelpBubble.HideBubble();
    }

    public void HideDrawerScreen()
    {
        if (m_currentDrawer != null)
        {
            m_currentDrawer.HideScreen(false);
            m_currentDrawer = null;
        }

        // The flag is cleared even if a popup or mini popup is still open. In ShowMenuScreen those
        // two are closed right after this call, so the flag ends up false there.
        m_bAnyPopupVisible = false;

        HelpBubble.HideBubble();
    }

    public void ShowMiniPopupScreen(string miniPopupScreenName)
    {
        // A mini popup replaces any previous mini popup but leaves the popup beneath it open.
        if (m_currentMiniPopupScreen != null)
        {
            m_currentMiniPopupScreen.HideScreen(false);
        }

        switch (miniPopupScreenName)
        {
            case "BuffPopUpScreen":
                m_currentMiniPopupScreen = m_buffPopupScreen;
                break;
            case "InAppSuccessPopUp":
                m_currentMiniPopupScreen = m_inAppSuccessPopupScreen;
                break;
            case "EnergyRefillPopUp":
                m_currentMiniPopupScreen = m_energyRifillPopUp;
                break;
            case "RedeemCodePopUp":
                m_currentMiniPopupScreen = m_redeemCodePopup;
                break;
            case "LevelUpPopup":
                m_currentMiniPopupScreen = m_levelUpPopupScreen;
                break;
            case "DailyRewardCollectPopup":
                m_currentMiniPopupScreen = m_dailyRewardCollectPopUp;
                break;
        }

        m_currentMiniPopupScreen.ShowScreen(false);
        m_bAnyPopupVisible = true;

        HelpBubble.HideBubble();
    }

    public void HideMiniPopupScreen()
    {
        if (m_currentMiniPopupScreen != null)
        {
            m_currentMiniPopupScreen.HideScreen(false);
            m_currentMiniPopupScreen = null;
        }
        // The flag stays set while a popup remains underneath, so closing a mini popup over a
        // popup keeps camera input blocked.
        if (m_currentPopupScreen == null)
        {
            m_bAnyPopupVisible = false;
        }
    }

    //Use this method to show any screens,make sure screen will call init method of itself
    public void ShowPopupScreen(string popupScreenName)
    {
        // True only when a popup is already open. The same value goes to the old popup's
        // HideScreen and to the new popup's ShowScreen, so a direct swap between popups is flagged
        // to both, while a popup opened over nothing gets false.
        bool isPopupWillCreateActivationSplash = false;

        if (m_currentPopupScreen != null)
        {
            isPopupWillCreateActivationSplash = true;
            m_currentPopupScreen.HideScreen(isPopupWillCreateActivationSplash);
        }

        // A popup closes the generic popup and any mini popup but leaves the drawer and the full
        // screen in place.
        GenericPopup.HidePopup();
        HideMiniPopupScreen();

        switch (popupScreenName)
        {
            case "SettingsPopupScreen":
                m_currentPopupScreen = m_settingsPopupScreen;
                break;
            case "AchievementsPopupScreen":
                m_currentPopupScreen = m_achievementsPopupScreen;
                break;
            case "StarterPackPopupScreen":
                m_currentPopupScreen = m_starterPackPopupScreen;
                break;
            case "DynamicRobotPopupScreen":
                m_currentPopupScreen = m_dynamicRobotPopupScreen;
                break;
            case "ChristmasPackPopupScreen":
                m_currentPopupScreen = m_christmasPackPopupScreen;
                break;
            case "PayoutPopupScreen":
                m_currentPopupScreen = m_payoutPopupScreen;
                break;
            case "ShopPopupScreen":
                // m_popupVisible still holds the previous popup's name here, because it is updated
                // only after ShowScreen. Opening the shop from SettingsPopupScreen, for example,
                // stores that name as the shop's return target. Reopening the shop over itself
                // keeps the earlier target rather than pointing at itself, and with no popup open
                // the stored name is empty.
                if (m_popupVisible != "ShopPopupScreen")
                {
                    m_ShopPopupScreen.BackToPopupName = m_popupVisible;
                }
                m_currentPopupScreen = m_ShopPopupScreen;
                break;
            case "LanguagePopUp":
                m_currentPopupScreen = m_languagePopUp;
                break;
            case "PhotoSharePopUp":
                m_currentPopupScreen = m_photoSharePopupScreen;
                break;
            case "CreditsPopUp":
                m_currentPopupScreen = m_creditsPopUp;
                // Credits is the only popup that hides the currency bar; HidePopupScreen shows the
                // bar again unless photo mode is the current screen.
                m_userDataScreen.HideScreen(false);
                break;
            case "HelpPopUp":
                m_currentPopupScreen = m_helpPopUp;
                break;
            case "LeagueFightPopupScreen":
                m_currentPopupScreen = m_leagueFightInfoPopupScreen;
                break;
            case "FightModePopup":
            // Both names open the same fight mode popup.
            case "QuickFightPopup":
                m_currentPopupScreen = m_fightModePopup;
                break;
            case "ExhibitionFightPopup":
                m_currentPopupScreen = m_exhibitionFightPopupScreen;
                break;
            case "EventFightPopup":
                m_currentPopupScreen = m_eventFightPopupScreen;
                break;
            case "SpecialEventFightPopup":
                m_currentPopupScreen = m_specialEventFightPopupScreen;
                break;
            case "RestrictionFightPopUp":
                m_currentPopupScreen = m_restrictionFightPopupScreen;
                break;
            case "RateUsPopup":
                m_currentPopupScreen = m_rateusPopupScreen;
                break;
            case "EventRewardScreen":
                m_currentPopupScreen = m_eventRewardScreen;
                break;
            case "FriendTauntPopUp":
                m_currentPopupScreen = m_friendTauntPopupScreen;
                break;
            case "BuildUpdateInfo":
                m_currentPopupScreen = m_buildUpdatePopupScreen;
                break;
            case "LeagueChampionShipFeedback":
                m_currentPopupScreen = m_leagueChampionShipFeedback;
                break;
            case "DailyRewardPopUp":
                m_currentPopupScreen = m_dailyRewardPopupScreen;
                break;
        }

        m_currentPopupScreen.ShowScreen(isPopupWillCreateActivationSplash);
        // Recorded last, so during the next call m_popupVisible still names this popup.
        m_popupVisible = popupScreenName;
        m_bAnyPopupVisible = true;

        HelpBubble.HideBubble();
    }

    /// <summary>
    /// Goes through ShowPopupScreen like any other popup, so an open popup and mini popup are
    /// closed first.
    /// </summary>
    public void ShowRateUs()
    {
        ShowPopupScreen("RateUsPopup");
    }

    /// <summary>
    /// Offers at most one suggestion through the support character, and only after the tutorial is
    /// complete. A robot deal is checked first and ends the call when one is picked. Otherwise a
    /// 30-minute cooldown kept in player prefs gates the upgrade and research advice, and the time
    /// is saved only when advice is actually shown.
    /// </summary>
    public void ShowRateUpgradeResearchBuySuggestion()
    {
        if (!FTUE.Instance.IsFTUEComplete)
        {
            return;
        }

        // First check for  new robot deal 
        if (Globals.FightCountInSession > SHOW_DEAL_FIGHT_COUNT)
        {
            string robotName = CheckRobotDeal();

            if (!string.IsNullOrEmpty(robotName))
            {
                // The robot's display name comes from the key robot_name_ plus the robot name and
                // is inserted into the localised offer text. Accepting the bubble stores the robot
                // on UserData and opens the one-time deal screen.
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),
                string.Format( GetTextById("one_time_deal_offering"),GetTextById("robot_name_"+robotName)), 
                InfoBubble.eCallOfAction.None, 
                () => {
                    UserData.Instance.ClickedRobotName = robotName;
                    ShowMenuScreen("OneTimeDealScreen");
                });

                // Resetting the counter means more than two further fights must pass before the
                // next deal.
                Globals.FightCountInSession = 0;
                return;
            }
        }

        // Check for last suggestion time 
        // About 30 mins
        long ticks = System.Convert.ToInt64( CustomPlayerPref.GetString("UpgradeOrResearchBuySuggestion", "0"));
        // The stored value is the Ticks of the last suggestion. The default of 0 gives DateTime's
        // minimum, so the first call always passes the check. If advice was shown 20 minutes ago,
        // TotalMinutes is 20 and the method returns; after 30 minutes it continues. DateTime.Now
        // is local time.
        DateTime lastTime = new DateTime(ticks);
        TimeSpan ts = DateTime.Now.Subtract(lastTime);
        if (ts.TotalMinutes < 30)
        {
            return;
        }

        // callOfAction becomes Upgrade when the selected robot has anything left to upgrade, and
        // may later switch to Research.
        InfoBubble.eCallOfAction callOfAction = InfoBubble.eCallOfAction.None;

        eUpgradeType theMostExpensiveUpgrade = eUpgradeType.None;
        float priceOfTheMostExpensiveUpgrade = 0;
        if (!UserData.Instance.SelectedRobot.IsFullyUpgraded)
        {
            callOfAction = InfoBubble.eCallOfAction.Upgrade;

            // Each of the three stats still below its MAX_UPGRADE competes on the gold price of
            // its next upgrade. The comparison keeps the lower price, so theMostExpensiveUpgrade
            // ends up holding the cheapest pending upgrade. For example, Health 500, LightDamage
            // 300 and HeavyDamage 400 leave LightDamage at 300. On a tie, the stat checked first
            // is kept.
            if (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
            {
                theMostExpensiveUpgrade = eUpgradeType.Health;
                priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold;
            }

            if (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
            {
                if (theMostExpensiveUpgrade == eUpgradeType.None)
                {
                    theMostExpensiveUpgrade = eUpgradeType.LightDamage;
                    priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold < priceOfTheMostExpensiveUpgrade)
                    {
                        theMostExpensiveUpgrade = eUpgradeType.LightDamage;
                        priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
                    }
                }
            }

            if (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
            {
                if (theMostExpensiveUpgrade == eUpgradeType.None)
                {
                    theMostExpensiveUpgrade = eUpgradeType.HeavyDamage;
                    priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold < priceOfTheMostExpensiveUpgrade)
                    {
                        theMostExpensiveUpgrade = eUpgradeType.HeavyDamage;
                        priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
                    }
                }
            }
        }

        SupportCardData cheapesteResearch = null;
        // Research cards are only looked for when the player's generation is past G_II.
        if (PlayerGeneration.Instance.PlayerCurrentGen > eGenerationType.G_II)
        {
            cheapesteResearch = CheckLowPriceSupportCard();
        }

        if (cheapesteResearch != null)
        {
            // Research wins when there is no upgrade to suggest, or when the cheapest card costs
            // strictly less than the cheapest upgrade. With the numbers above, a 250-gold card
            // would win and a 300-gold card would not.
            if (callOfAction == InfoBubble.eCallOfAction.None)
            {
                callOfAction = InfoBubble.eCallOfAction.Research;
            }
            else
            {
                if (cheapesteResearch.CardPrice.Gold < priceOfTheMostExpensiveUpgrade)
                {
                    callOfAction = InfoBubble.eCallOfAction.Research;
                }
            }
        }

        if (callOfAction == InfoBubble.eCallOfAction.Research)
        {
            // Research is only chosen when a card was found, so cheapesteResearch is not null
            // here. Advice is shown, and the cooldown restarted, only when the player can already
            // afford it; otherwise nothing is saved and the next call checks again.
            if (UserData.Instance.BalanceCurrency.Gold >= cheapesteResearch.CardPrice.Gold)
            {
                // The chosen card's name is stored on SupportCardsScreen before the bubble with
                // the SpecificResearch action appears.
                SupportCardsScreen.SelectedCardName = cheapesteResearch.CardName;

                // Random.Range with integer bounds excludes the upper bound, so the key ends in 1
                // or 2 and one of two advice texts is picked; the upgrade branch below does the
                // same.
                string messageKey = "npc_research_advice" + UnityEngine.Random.Range(1, 3).ToString();
                NPCManager.ShowPlayerSupportCharacter(GetTextByTextID("npc_support_name"), GetTextByTextID(messageKey), InfoBubble.eCallOfAction.SpecificResearch);
                CustomPlayerPref.SetString("UpgradeOrResearchBuySuggestion", DateTime.Now.Ticks.ToString());
            }
        }
        else if (callOfAction == InfoBubble.eCallOfAction.Upgrade)
        {
            if (UserData.Instance.BalanceCurrency.Gold >= priceOfTheMostExpensiveUpgrade)
            {
                string messageKey = "npc_upgrade_advice" + UnityEngine.Random.Range(1, 3).ToString();
                NPCManager.ShowPlayerSupportCharacter(GetTextByTextID("npc_support_name"), GetTextByTextID(messageKey), InfoBubble.eCallOfAction.Upgrade);
                CustomPlayerPref.SetString("UpgradeOrResearchBuySuggestion", DateTime.Now.Ticks.ToString());
            }
        }
    }

    /// <summary>
    /// Returns the cheapest support card the player could research now, or null when none
    /// qualifies. A candidate must unlock at or below the current XP level and must not be owned
    /// yet. General cards skip the ENERGY and COINS categories; generation cards skip ENERGY and
    /// must match the selected robot's generation; faction cards skip ENERGY and must match its
    /// faction. All three lists feed one running minimum, and the strict comparison keeps the
    /// earliest card on a tie.
    /// </summary>
    public SupportCardData CheckLowPriceSupportCard()
    {
        SupportCardData lowPriceResearch = null;
        SupportCardData research;

        for (int i = 0; i < SupportCardManager.Instance.AllCards.Count; i++)
        {
            research = SupportCardManager.Instance.AllCards[i];

            if (research.CardCatergory == eCardCategory.ENERGY || research.CardCatergory == eCardCategory.COINS)
            {
                continue;
            }

            if (research.UnlockLevel <= XPManager.Instance.CurrentLevel)
            {
                if (!SupportCardManager.Instance.OwnedCards.Contains(research.CardName))
                {
                    if (lowPriceResearch == null)
                    {
                        lowPriceResearch = research;
                    }
                    else
                    {
                        if (research.CardPrice.Gold < lowPriceResearch.CardPrice.Gold)
                        {
                            lowPriceResearch = research;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < SupportCardManager.Instance.GenCards.Count; i++)
        {
            research = SupportCardManager.Instance.GenCards[i];

            if (research.CardCatergory == eCardCategory.ENERGY)
            {
                continue;
            }

            if (research.UnlockLevel <= XPManager.Instance.CurrentLevel)
            {
                if (!SupportCardManager.Instance.OwnedCards.Contains(research.CardName))
                {
                    if (research.CardGeneration == UserData.Instance.SelectedRobot.GenerationType)
                    {
                        if (lowPriceResearch == null)
                        {
                            lowPriceResearch = research;
                        }
                        else
                        {
                            if (research.CardPrice.Gold < lowPriceResearch.CardPrice.Gold)
                            {
                                lowPriceResearch = research;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < SupportCardManager.Instance.FactionCards.Count; i++)
        {
            research = SupportCardManager.Instance.FactionCards[i];

            if (research.CardCatergory == eCardCategory.ENERGY)
            {
                continue;
            }

            if (research.UnlockLevel <= XPManager.Instance.CurrentLevel)
            {
                if (!SupportCardManager.Instance.OwnedCards.Contains(research.CardName))
                {
                    // The faction enum is compared by its ToString name with the robot's Faction
                    // string, so the two spellings must match exactly.
                    if (research.CardFaction.ToString() == UserData.Instance.SelectedRobot.Faction)
                    {
                        if (lowPriceResearch == null)
                        {
                            lowPriceResearch = research;
                        }
                        else
                        {
                            if (research.CardPrice.Gold < lowPriceResearch.CardPrice.Gold)
                            {
                                lowPriceResearch = research;
                            }
                        }
                    }
                }
            }
        }

        return lowPriceResearch;
    }

    /// <summary>
    /// Repeats the upgrade half of ShowRateUpgradeResearchBuySuggestion without the deal, cooldown
    /// or research checks. It returns true only when the tutorial is complete, the selected robot
    /// is not fully upgraded and the gold balance covers the cheapest pending stat upgrade. Any
    /// change to the price selection has to be made in both places to keep the two methods in step.
    /// </summary>
    public bool HaveEnoughCoinsToUpgradeSelecetdRobot()
    {
        if (!FTUE.Instance.IsFTUEComplete)
        {
            return false;
        }

        InfoBubble.eCallOfAction callOfAction = InfoBubble.eCallOfAction.None;

        eUpgradeType theMostExpensiveUpgrade = eUpgradeType.None;
        float priceOfTheMostExpensiveUpgrade = 0;
        if (!UserData.Instance.SelectedRobot.IsFullyUpgraded)
        {
            callOfAction = InfoBubble.eCallOfAction.Upgrade;

            // Same lowest-price selection as in ShowRateUpgradeResearchBuySuggestion, so the
            // balance is compared with the cheapest pending price.
            if (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
            {
                theMostExpensiveUpgrade = eUpgradeType.Health;
                priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold;
            }

            if (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
            {
                if (theMostExpensiveUpgrade == eUpgradeType.None)
                {
                    theMostExpensiveUpgrade = eUpgradeType.LightDamage;
                    priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold < priceOfTheMostExpensiveUpgrade)
                    {
                        theMostExpensiveUpgrade = eUpgradeType.LightDamage;
                        priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
                    }
                }
            }

            if (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
            {
                if (theMostExpensiveUpgrade == eUpgradeType.None)
                {
                    theMostExpensiveUpgrade = eUpgradeType.HeavyDamage;
                    priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold < priceOfTheMostExpensiveUpgrade)
                    {
                        theMostExpensiveUpgrade = eUpgradeType.HeavyDamage;
                        priceOfTheMostExpensiveUpgrade = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
                    }
                }
            }
        }

        if (callOfAction == InfoBubble.eCallOfAction.Upgrade )
        {
            if (UserData.Instance.BalanceCurrency.Gold >= priceOfTheMostExpensiveUpgrade)
            {
                return true ;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks a random robot of the player's current tier that is not owned, not the current
    /// give-away robot and not in the bought list; an empty string means no deal. The tier follows
    /// the generation, with TIER_I for any generation not listed.
    /// </summary>
    public string CheckRobotDeal()
    {
        string robot = string.Empty;

        List<string> cheaperRobots = new List<string>();

        eTierType currentRobotTier = eTierType.TIER_I;

        switch (PlayerGeneration.Instance.PlayerCurrentGen)
        {
            case eGenerationType.G_II:
                currentRobotTier = eTierType.TIER_II;
                break;
            case eGenerationType.G_III:
                currentRobotTier = eTierType.TIER_III;
                break;
            case eGenerationType.G_IV:
                currentRobotTier = eTierType.TIER_IV;
                break;
        }

        // The dictionary is indexed directly, so it needs an entry for every tier the switch above
        // can produce.
        List<string> currentTierRobots = RobotDataReader.Instance.RobotListByTier[currentRobotTier];

        for (int i = 0; i < currentTierRobots.Count; i++)
        {
            if (UserData.Instance.OwnedRobots.Contains(currentTierRobots[i]))
            {
                continue;
            }

            if (FreeRobotGiveAway.Instance.GiveAwayRobotName == currentTierRobots[i])
            {
                continue;
            }

            if (UserData.Instance.IsRobotInBoughtList(currentTierRobots[i]))
            {
                continue;
            }
            cheaperRobots.Add(currentTierRobots[i]);
        }

        if (cheaperRobots.Count > 0)
        {
            // Even with candidates the result is empty about one time in five: Random.Range(1,100)
            // yields 1 to 99, and only the 79 values below 80 choose a robot. The index range
            // excludes Count, so every candidate from 0 to Count - 1 can be chosen.
            if(UnityEngine.Random.Range(1,100) < 80)
            robot = cheaperRobots[ UnityEngine.Random.Range(0,cheaperRobots.Count) ];
        }

        return robot;
    }

    /// <summary>
    /// m_currentPopupScreen is cleared only when its HideScreen returns true; a popup that returns
    /// false stays current and is hidden again on the next call. The recorded name is cleared
    /// either way, and the currency bar with its payout and achievement badges is shown again for
    /// every screen except photo mode.
    /// </summary>
    public void HidePopupScreen()
    {
        if (m_currentPopupScreen != null)
        {
            if (m_currentPopupScreen.HideScreen(false))
            {
                m_currentPopupScreen = null;
            }
        }
        m_popupVisible = string.Empty;

        // The flag stays set while a drawer is open.
        if (m_currentDrawer == null)
        {
            m_bAnyPopupVisible = false;
        }

        HelpBubble.HideBubble();
        if (m_currentScreen != m_photoModeScreen)
        {
            m_userDataScreen.ShowScreen(false);
            m_userDataScreen.ShowPayoutBadge();
            m_userDataScreen.ShowAchievementBadge();
        }
    }
    /// <summary>
    /// Hides every screen component found in Awake directly, without going through the layer
    /// fields, so m_currentScreen and the layer references keep their values. All calls pass true
    /// except those for the fight mode popup and game stop feedback, which pass false. Start calls
    /// this before choosing the first screen.
    /// </summary>
    public void HideAllScreens()
    {
        m_garageScreen.HideScreen(true);
        m_leagueFightResultScreen.HideScreen(true);
        m_eventFightResultScreen.HideScreen(true);
        m_specialEventFightResultScreen.HideScreen(true);
        m_restrictionFightResultScreen.HideScreen(true);
        m_exhibitionFightResultScreen.HideScreen(true);
        m_quickFightResultScreen.HideScreen(true);

        m_photoModeScreen.HideScreen(true);
        m_map_Screen.HideScreen(true);
        m_supportCardsScreen.HideScreen(true);
        m_robotCardsScreen.HideScreen(true);
        m_oneTimeDealScreen.HideScreen(true);
        m_upgradeScreen.HideScreen(true);
        m_settingsPopupScreen.HideScreen(true);
        m_achievementsPopupScreen.HideScreen(true);
        m_dailyRewardPopupScreen.HideScreen(true);
        m_starterPackPopupScreen.HideScreen(true);
        m_dynamicRobotPopupScreen.HideScreen(true);
        m_christmasPackPopupScreen.HideScreen(true);

        m_payoutPopupScreen.HideScreen(true);
        m_ShopPopupScreen.HideScreen(true);
        m_languagePopUp.HideScreen(true);
        m_photoSharePopupScreen.HideScreen(true);
        m_energyRifillPopUp.HideScreen(true);
        m_redeemCodePopup.HideScreen(true);

        m_creditsPopUp.HideScreen(true);
        m_helpPopUp.HideScreen(true);

        m_leagueFightInfoPopupScreen.HideScreen(true);

        m_buffPopupScreen.HideScreen(true);
        m_inAppSuccessPopupScreen.HideScreen(true);
        m_dailyRewardCollectPopUp.HideScreen(true);
        m_exhibitionFightPopupScreen.HideScreen(true);
        m_eventFightPopupScreen.HideScreen(true);
        m_specialEventFightPopupScreen.HideScreen(true);
        m_restrictionFightPopupScreen.HideScreen(true);
        m_levelUpPopupScreen.HideScreen(true);
        m_rateusPopupScreen.HideScreen(true);
        m_eventRewardScreen.HideScreen(true);

        m_friendTauntPopupScreen.HideScreen(true);
        m_buildUpdatePopupScreen.HideScreen(true);
        m_intermediatePopup.HideScreen(true);
        m_leagueChampionShipFeedback.HideScreen(true);

        m_fightModePopup.HideScreen(false);
        m_gameStopFeedback.HideScreen(false);
        m_mapDirectionalLight.enabled = false;
    }

    void OnLevelWasLoaded(int level)
    {
        Invoke("CallAnyGaragePlacement", 2);
    }

    void CallAnyGaragePlacement()
    {
        
    }

    /// <summary>
    /// Loads the robot into the garage, registers the social requests and hides every screen. It
    /// then chooses the first screen from Globals.FightCategory, runs the splash fade when
    /// m_isMenuLoadedOnStart is set, and reports the tier and tutorial cohorts.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        GarageScreenObject.LoadRobot();
        // The callback updates the name on the currency bar only when a non-empty player name is
        // available.
        FacebookScript.Instance.SetRequest(delegate {
            string strPlayerName = FacebookScript.Instance.GetPlayerName();
            if (!String.IsNullOrEmpty(strPlayerName))
            {
                MenuControllerObject.UserDataScreenObject.SetPlayerFBName();
            }
        });


        TwitterScript.Instance.SetRequest();
        HideAllScreens();

        // Stays 0 on a plain menu load; after a fight it holds the delay returned by opening the
        // door, which is then passed to PlayBgMusic.
        float delayForDoorOpen = 0;
        switch (Globals.FightCategory)
        {
            // NONE is a menu load with no fight to report; it also sets the splash flag again.
            case eFightCategory.NONE:
                // Background music starts here only once NPCManager.doneShowingPlayerNPC is set;
                // the same condition guards each fight case.
                if (NPCManager.doneShowingPlayerNPC)
                {
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, 1.1f));
                }

                m_isMenuLoadedOnStart = true;
                if (!FTUE.Instance.IsFTUEComplete)
                {
                    // During these three tutorial stages the menu opens on the map; in other
                    // stages, and always after the tutorial, it opens in the garage.
                    if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST ||
                        FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE ||
                        FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
                    {
                        ShowMenuScreen("MapScreen");
                    }
                    else
                    {
                        ShowMenuScreen("GarageScreen");
                    }
                }
                else
                {
                    ShowMenuScreen("GarageScreen");
                }
                break;
            case eFightCategory.TUTORIAL_FIGHT:
                // Every fight category fades out and opens the door, then shows that fight's
                // result screen when Globals.FightResult is set, or the map when it is NONE. The
                // tutorial fight always goes to the map.
                m_fadeOut.Activate(null);
                delayForDoorOpen = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                {
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene,delayForDoorOpen));
                }
                ShowMenuScreen("MapScreen");
                break;
            case eFightCategory.RESTRICTION_FIGHT:
                m_fadeOut.Activate(null);
                delayForDoorOpen = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                {
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, delayForDoorOpen));
                }
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("RestrictionFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;
            case eFightCategory.LEAGUE_FIGHT:
                m_fadeOut.Activate(null);
                delayForDoorOpen = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                {
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, delayForDoorOpen));
                }
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("LeagueFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;
            case eFightCategory.QUICK_FIGHT:
                m_fadeOut.Activate(null);
                delayForDoorOpen = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                {
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, delayForDoorOpen));
                }
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("QuickFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;
            case eFightCategory.EXHIBITION_FIGHT:
                m_fadeOut.Activate(null);
                delayForDoorOpen = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                {
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, delayForDoorOpen));
                }
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("ExhibitionFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;
            case eFightCategory.EVENT_FIGHT:
                m_fadeOut.Activate(null);
                delayForDoorOpen = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                {
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, delayForDoorOpen));
                }
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("EventFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;
            case eFightCategory.SPECIAL_EVENT_FIGHT:
                m_fadeOut.Activate(null);
                delayForDoorOpen = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                {
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, delayForDoorOpen));
                }
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("SpecialEventFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;
        }

        // While the fade-in plays, the splash stays up and the popup flag blocks camera input. The
        // callback hides the splash, clears the flag, fades out again and starts the camera zoom
        // 0.2 seconds later. The static flag is then cleared, so a return from a fight removes the
        // splash at once.
        if (m_isMenuLoadedOnStart)
        {
            m_bAnyPopupVisible = true;
            m_fadeIn.Activate(() => {
                transform.Find("game_splash").gameObject.SetActive(false);

                m_bAnyPopupVisible = false;
                m_fadeOut.Activate(null);
                Invoke("StartCameraTransition", 0.2f);
            });
            m_isMenuLoadedOnStart = false;
        }
        else
        {
            transform.Find("game_splash").gameObject.SetActive(false);
        }

        // Same generation-to-tier mapping as in CheckRobotDeal, reported as the tier cohort by its
        // enum name.
        eTierType playerTier = eTierType.TIER_I;
        switch (PlayerGeneration.Instance.PlayerCurrentGen)
        {
            case eGenerationType.G_II:
                playerTier = eTierType.TIER_II;
                break;
            case eGenerationType.G_III:
                playerTier = eTierType.TIER_III;
                break;
            case eGenerationType.G_IV:
                playerTier = eTierType.TIER_IV;
                break;
        }

        CustomTapjoy.Instance.SetTierCohort(playerTier.ToString());

        if(FTUE.Instance.IsFTUEComplete)
        {
            CustomTapjoy.Instance.SetEngagementTypeCohort("FTUECompleted");
        }
        else
        {
            CustomTapjoy.Instance.SetEngagementTypeCohort("InFTUE");
        }
    }

    /// <summary>
    /// Called through Invoke from the splash callback; gives the garage camera a zoom velocity of
    /// -0.5.
    /// </summary>
    void StartCameraTransition()
    {
        m_garageCamera.zoomVelocity = -0.5f;
    }

    protected override void Update()
    {
        base.Update();

        // Unity reports the Android back button as KeyCode.Escape, so each back press goes through
        // the layered handling in ProcessBackButton.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ProcessBackButton();
        }

        // In the editor only, Space deletes all saved player preferences.
        if (Application.isEditor && Input.GetKeyDown(KeyCode.Space))
        {
            CustomPlayerPref.DeleteAll();
        }

        // Unless the application is paused, a time scale other than 1 set anywhere else is put
        // back to 1 on every frame, so no slow motion or freeze carries over into the menu.
        if (!m_isGamePause)
        {
            if (Time.timeScale != 1)
            {
                Time.timeScale = 1;
            }
        }
    }

    /// <summary>
    /// Pausing freezes time. Resuming only clears m_isGamePause, and Update puts the time scale
    /// back to 1 on the next frame.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        m_isGamePause = pause;
        if (m_isGamePause)
        {
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Closes only the topmost layer on each back press: the support character, then a generic
    /// popup, mini popup, popup, drawer and finally the full screen. While the tutorial is
    /// incomplete, only the first two are closed and otherwise an exit prompt appears. When the
    /// tutorial stage is NONE, the press is ignored.
    /// </summary>
    void ProcessBackButton()
    {
        if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.NONE)
        {
            return;
        }

        HelpBubble.HideBubble();

        if (!FTUE.Instance.IsFTUEComplete)
        {
            if (NPCManager.IsNPCVisible)
            {
                NPCManager.Instance.CloseButtonDelegate(null);
            }
            else if (GenericPopup.IsAnyPopupVisible)
            {
                // The sound plays only when the UI sound dictionary has entries, and then each key
                // it names, such as _UI_HOME_EXIT, must be present.
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol ,false, "amtag_SFX");
                }
                GenericPopup.HidePopup();
            }
            else
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol ,false, "amtag_SFX");
                }
                HelpBubble.HideBubble();
                // Exit confirmation: only a status of yes quits the application; any other answer
                // just plays the tap sound.
                GenericPopup.ShowPopup(GetTextById("android_exit_popup_title"), GetTextById("android_exit_popup_msg"), string.Empty, string.Empty, GenericPopup.PopupType.YesNo, (string status) =>
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol ,false, "amtag_SFX");
                    }
                    if (status == "yes")
                    {
                        Application.Quit();
                    }
                });
            }
        }
        else
        {
            if (NPCManager.IsNPCVisible)
            {
                NPCManager.Instance.CloseButtonDelegate(null);
            }
            else if (GenericPopup.IsAnyPopupVisible)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol ,false, "amtag_SFX");
                }
                GenericPopup.HidePopup();
            }
            else if (m_currentMiniPopupScreen != null)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol ,false, "amtag_SFX");
                }
                // Back cannot close the energy refill mini popup until its tutorial is finished;
                // until then it offers to quit instead.
                if (m_currentMiniPopupScreen == m_energyRifillPopUp)
                {
                    if(!m_energyRifillPopUp.IsEnergySystemTutorialFinished)
                    {
                        GenericPopup.ShowPopup(GetTextById("android_exit_popup_title"), GetTextById("android_exit_popup_msg"), string.Empty, string.Empty, GenericPopup.PopupType.YesNo, (string status) =>
                        {
                            if (UISFXHelper.uiSfxDict.Count > 0)
                            {
                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol ,false, "amtag_SFX");
                            }
                            if (status == "yes")
                            {
                                Application.Quit();
                            }
                        });
                    }
                    else
                    {
                        HideMiniPopupScreen();
                    }
                }
                else
                {
                    HideMiniPopupScreen();
                }
            }
            else if (m_currentPopupScreen != null)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol ,false, "amtag_SFX");
                }
                HidePopupScreen();
            }
            else if (m_currentDrawer != null)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol ,false, "amtag_SFX");
                }
                HideDrawerScreen();
            }
            else
            {
                if (m_currentScreen != null)
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol ,false, "amtag_SFX");
                    }
                    {
                        // Result screens take two presses: the first sets a non-zero WaitTime to
                        // 0, and once it is 0 the next press acts like the continue button. The
                        // exhibition and quick fight result screens are not listed here and take
                        // the back-screen path below.
                        if (m_currentScreen == m_leagueFightResultScreen)
                        {
                            if (m_leagueFightResultScreen.WaitTime != 0)
                            {
                                m_leagueFightResultScreen.WaitTime = 0;
                            }
                            else
                            {
                                m_leagueFightResultScreen.ContinueButton();

                            }
                        }
                        else if (m_currentScreen == m_eventFightResultScreen)
                        {
                            if (m_eventFightResultScreen.WaitTime != 0)
                            {
                                m_eventFightResultScreen.WaitTime = 0;
                            }
                            else
                            {
                                m_eventFightResultScreen.ContinueButton();

                            }
                        }
                        else if (m_currentScreen == m_restrictionFightResultScreen)
                        {
                            if (m_restrictionFightResultScreen.WaitTime != 0)
                            {
                                m_restrictionFightResultScreen.WaitTime = 0;
                            }
                            else
                            {
                                m_restrictionFightResultScreen.ContinueButton();
                            }
                        }
                        else if (m_currentScreen == m_specialEventFightResultScreen)
                        {
                            if (m_specialEventFightResultScreen.WaitTime != 0)
                            {
                                m_specialEventFightResultScreen.WaitTime = 0;
                            }
                            else
                            {
                                m_specialEventFightResultScreen.ContinueButton();
                            }
                        }
                        else
                        {
                            // Screens with a back-screen name, such as those whose BackScreen is
                            // set in ShowMenuScreen, return to that screen; a screen that reports
                            // an empty name offers to quit instead.
                            if (m_currentScreen.BackScreenName() != string.Empty)
                            {
                                ShowMenuScreen(m_currentScreen.BackScreenName());
                            }
                            else
                            {
                                GenericPopup.ShowPopup(GetTextById("android_exit_popup_title"), GetTextById("android_exit_popup_msg"), string.Empty, string.Empty, GenericPopup.PopupType.YesNo, (string status) =>
                                {
                                    if (UISFXHelper.uiSfxDict.Count > 0)
                                    {
                                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol ,false, "amtag_SFX");
                                    }
                                    if (status == "yes")
                                    {
                                        Application.Quit();
                                    }
                                });
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Static, so other code can credit gold without a menu instance. m_userDataScreen is used
    /// without a null check, so Awake must have run in the loaded menu scene; the current screen is
    /// refreshed only when one is set.
    /// </summary>
    public static void GrantGold(int goldToGrant)
    {
        UserData.Instance.BalanceCurrency.AddGold(goldToGrant);

        m_userDataScreen.UpdateScreen();

        if (m_currentScreen != null)
        {
            m_currentScreen.UpdateScreen();
        }
    }

    public static void GrantGems(int gemsToGrant)
    {
        UserData.Instance.BalanceCurrency.AddGems(gemsToGrant);
        // Two custom events share the name gem_earned_v2: one is tagged with the progression level
        // padded to three digits, so level 7 becomes league_node_007, and one is tagged gems. A
        // GameAnalytics source event records the same amount.
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", ("league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000")), "watch_video", gemsToGrant);
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", "watch_video", gemsToGrant);
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", gemsToGrant, "GEMS", "Watch Video");

        // The screens are refreshed after the balance changes so the shown amounts include the
        // grant.
        m_userDataScreen.UpdateScreen();

        if (m_currentScreen != null)
        {
            m_currentScreen.UpdateScreen();
        }
    }
}
