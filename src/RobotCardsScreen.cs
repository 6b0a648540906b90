/*
 * Builds four tier-sorted robot card lists once, from RobotDataReader's per-tier name lists, and
 * shows one list at a time according to four radio buttons. Awake finds child objects by path and
 * hooks up delegates. ShowScreen picks a tier and a robot to select, from SpecificTier, the FTUE
 * stage or the fallback chain in LoadRobot, and then goes through ChangeFactionListDelegate, which
 * shows the matching list, highlights one card and opens the info popup. m_finalRobotName carries
 * the chosen robot from the loaders into that delegate, which clears it after use. Card taps go to
 * GetRobotCardDelegate, which moves the highlight, clears delivered badges and refreshes the tier
 * badges through ShowBadge.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This  class for Robot card screen on the Robot library screen
/// </summary>
public class RobotCardsScreen : MenuBaseScreen, IMenuScreen
{
    /// <summary>
    /// Returned by BackScreenName, which the back button passes to
    /// MenuControllerObject.ShowMenuScreen.
    /// </summary>
    public string BackScreen = "GarageScreen";  // Specify The Back Screen
    /// <summary>
    /// When not NONE, ShowScreen turns on this tier's radio button before picking a robot.
    /// HideScreen resets it to NONE on every hide after the first.
    /// </summary>
    public eTierType SpecificTier = eTierType.NONE;
    /// <summary>
    /// Cleared on each ShowScreen. When true, HideScreen skips the Tapjoy store-close event.
    /// </summary>
    public bool AnyRobotPurchased = false;

    private UIButton m_backButton = null;   // Back button
    private UIButton m_robotInfoButton = null;
    private UIScrollList m_tierOneScrollList = null; // Scroll List
    private UIScrollList m_tierTwoScrollList = null; // Scroll List
    private UIScrollList m_tierThreeScrollList = null; // Scroll List
    private UIScrollList m_tierFourScrollList = null; // Scroll List

    private GameObject m_cardContainerPrefab = null;   // Card Prefab
    private UIRadioBtn m_tierOneRadioBtn = null;       //  Faction one
    private UIRadioBtn m_tierTwoRadioBtn = null;       // Faction two
    private UIRadioBtn m_tierThreeRadioBtn = null;       // Faction three
    private UIRadioBtn m_tierFourRadioBtn = null;       // Faction four
    /// <summary>
    /// Starts false in GetAllHandler. The first HideScreen only sets it and returns early, so that
    /// first hide skips clearing the clicked robot, the tier reset, the garage update and the
    /// Tapjoy event.
    /// </summary>
    private bool isFirstTimeCall = false;
    /// <summary>
    /// Robot whose card should be selected on the next ChangeFactionListDelegate call. It is set by
    /// FTUELoadRobot or LoadRobot, and the delegate empties it after use so that later tier
    /// switches fall back to the first card.
    /// </summary>
    private string m_finalRobotName = string.Empty;
    /// <summary>
    /// Starts false and becomes true at the end of the first full ChangeFactionListDelegate run.
    /// Until then the tier-switch sound is not played, so the automatic selection made while the
    /// screen opens stays silent.
    /// </summary>
    private bool m_bIsFirstTimeSFXCall = false;
    /// <summary>
    /// The one card whose frame is highlighted, or null. Each new selection turns the old frame off
    /// before turning the new one on.
    /// </summary>
    private RobotCardContainerInfo m_selectedFrame = null;    // Selected Frame
    private RobotInfoPopUp m_robotInfoPopUp = null;
    /// <summary>
    /// Badge objects on the tier buttons, shown by ShowBadge when that tier holds delivered robots.
    /// </summary>
    private GameObject m_tierOneBadge = null;
    private GameObject m_tierTwoBadge = null;
    private GameObject m_tierThreeBadge = null;
    private GameObject m_tierFourBadge = null;

    public RobotInfoPopUp RobotInfoContainer
    {
        get { return m_robotInfoPopUp; }
    }

    public RobotCardContainerInfo SelectedFrame
    {
        get { return m_selectedFrame; }
    }

    /// <summary>
    /// Unity API
    /// </summary>
    void Awake()
    {
        // All lookups and the prefab load happen here, before Start, which needs
        // m_cardContainerPrefab and the scroll lists to build the cards.
        base.Awake();
        GetAllHandler();
    }

    /// <summary>
    /// Unity API
    /// </summary>
    void Start()
    {
        base.Start();

        // Cards are created only here, once per object. Later ShowScreen calls only refresh their
        // status through UpdateScreen.
        AddCardsToScrollList(RobotDataReader.Instance.RobotListByTier[eTierType.TIER_I], ref m_tierOneScrollList);
        AddCardsToScrollList(RobotDataReader.Instance.RobotListByTier[eTierType.TIER_II], ref m_tierTwoScrollList);
        AddCardsToScrollList(RobotDataReader.Instance.RobotListByTier[eTierType.TIER_III], ref m_tierThreeScrollList);
        AddCardsToScrollList(RobotDataReader.Instance.RobotListByTier[eTierType.TIER_IV], ref m_tierFourScrollList);
    }

    /// <summary>
    /// Unity API
    /// </summary>
    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Override function of basae clalss
    /// </summary>
    public void GetAllHandler()
    {
        // Every path below is fixed. If a child is missing, Transform.Find returns null and the
        // chained GetComponent or gameObject call throws.
        isFirstTimeCall = false;
        m_backButton = transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
        m_robotInfoButton = transform.Find("CL/info_button").GetComponent<UIButton>();
        // The info button stays hidden here; this file does not show it again.
        m_robotInfoButton.gameObject.SetActive(false);

        m_tierOneScrollList = transform.Find("BC/Cards/tier1_list").GetComponent<UIScrollList>();
        m_tierTwoScrollList = transform.Find("BC/Cards/tier2_list").GetComponent<UIScrollList>();
        m_tierThreeScrollList = transform.Find("BC/Cards/tier3_list").GetComponent<UIScrollList>();
        m_tierFourScrollList = transform.Find("BC/Cards/tier4_list").GetComponent<UIScrollList>();
        m_tierOneRadioBtn = transform.Find("BC/bottom_bar/tier1_button").GetComponent<UIRadioBtn>();
        m_tierTwoRadioBtn = transform.Find("BC/bottom_bar/tier2_button").GetComponent<UIRadioBtn>();
        m_tierThreeRadioBtn = transform.Find("BC/bottom_bar/tier3_button").GetComponent<UIRadioBtn>();
        m_tierFourRadioBtn = transform.Find("BC/bottom_bar/tier4_button").GetComponent<UIRadioBtn>();

        // The `as GameObject` cast yields null if the asset is missing or is not a GameObject, and
        // AddCardsToScrollList would then have nothing to instantiate.
        m_cardContainerPrefab = Resources.Load("menu_prefabs/RobotCardContainer") as GameObject;

        m_backButton.SetValueChangedDelegate(BackButtonDelegate);
        m_robotInfoPopUp = transform.Find("CR/RobotInfoPopUp").GetComponent<RobotInfoPopUp>();
        m_tierOneBadge = transform.Find("BC/bottom_bar/tier1_button/badge").gameObject;
        m_tierTwoBadge = transform.Find("BC/bottom_bar/tier2_button/badge").gameObject;
        m_tierThreeBadge = transform.Find("BC/bottom_bar/tier3_button/badge").gameObject;
        m_tierFourBadge = transform.Find("BC/bottom_bar/tier4_button/badge").gameObject;

        m_robotInfoButton.SetValueChangedDelegate(ShowRobotDescriptionDelegate);
        // All four radio buttons share one delegate. It decides which tier to show from the
        // buttons' Value flags, not from which button sent the event.
        m_tierOneRadioBtn.SetValueChangedDelegate(ChangeFactionListDelegate);
        m_tierTwoRadioBtn.SetValueChangedDelegate(ChangeFactionListDelegate);
        m_tierThreeRadioBtn.SetValueChangedDelegate(ChangeFactionListDelegate);
        m_tierFourRadioBtn.SetValueChangedDelegate(ChangeFactionListDelegate);
    }

    /// <summary>
    /// Override function of basae clalss
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        // The object is activated first so that the list and popup changes below act on an active
        // hierarchy.
        this.gameObject.SetActive(true);

        // SpecificTier only presets the radio button. LoadRobot or FTUELoadRobot below may still
        // switch to the tier of the robot they choose.
        switch (SpecificTier)
        {
            case eTierType.TIER_I:
                m_tierOneRadioBtn.Value = true;
                break;

            case eTierType.TIER_II:
                m_tierTwoRadioBtn.Value = true;
                break;

            case eTierType.TIER_III:
                m_tierThreeRadioBtn.Value = true;
                break;

            case eTierType.TIER_IV:
                m_tierFourRadioBtn.Value = true;
                break;

            default:
                break;
        }

        // Refreshes every card's status before one of them is selected.
        UpdateScreen();

        // Re-arrange Card list to current  displayed robot
        if (FTUE.Instance.IsFTUEComplete == false)
        {
            // Radio and info buttons are enabled in every FTUE stage except the buy stage, which
            // disables them again just below.
            ButtonControl(true);
            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
            {
                ButtonControl(false);
                // Invoke calls the method by its name string after 0.5 seconds, so renaming
                // ShowBuyHelpBubble would stop the bubble from appearing.
                Invoke("ShowBuyHelpBubble", 0.5f);
                m_robotInfoPopUp.HideScreen();
                // The buy stage always opens on tier one. The delegate is called directly, and
                // with no owned robots it drops the selection and returns before the popup opens.
                m_tierOneRadioBtn.Value = true;
                ChangeFactionListDelegate(m_tierOneRadioBtn);
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE)
            {
                FTUELoadRobot();
            }
            else
            {
                LoadRobot();
            }
        }
        else
        {
            LoadRobot();
        }

        // Runs after selection. Selecting a delivered card hides that card's badge without
        // removing it from the delivered list, so ShowBadge turns it back on here.
        ShowBadge();
        CustomTapjoy.Instance.ShowRobotStoreOpen();

        // Reset on every open so that HideScreen can tell whether a purchase happened during this
        // visit.
        AnyRobotPurchased = false;
    }

    /// <summary>
    /// Covers the tier radio buttons and the info button; the back button is left alone.
    /// </summary>
    public void ButtonControl(bool enable)
    {
        m_tierOneRadioBtn.controlIsEnabled = enable;
        m_tierTwoRadioBtn.controlIsEnabled = enable;
        m_tierThreeRadioBtn.controlIsEnabled = enable;
        m_tierFourRadioBtn.controlIsEnabled = enable;
        m_robotInfoButton.controlIsEnabled = enable;
    }

    /// <summary>
    /// Override function of basae clalss
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        // The cloud auto-save and deactivation happen on every hide, including the first one,
        // which returns early.
        FileSystem.Instance.AutoSaveToCloud();
        this.gameObject.SetActive(false);

        if (isFirstTimeCall == false)
        {
            isFirstTimeCall = true;
            return true;
        }

        // Clears the selection state so that the next open picks its robot afresh through
        // LoadRobot.
        UserData.Instance.ClickedRobotName = string.Empty;
        SpecificTier = eTierType.NONE;
        HideBottomBarPanel();

        // The store-close event is sent only on a normal, non-immediate close in which nothing was
        // bought.
        if (immidiate == false && AnyRobotPurchased == false)
        {
            //Tapjoy Event :
            //MARKETING - ALL - Robot Purchase via Garage Store Close"
            CustomTapjoy.Instance.ShowRobotStoreClose();
        }

        // Returns true on every path.
        return true;
    }

    /// <summary>
    /// Hides the bottom bar panel.
    /// </summary>
    public void HideBottomBarPanel()
    {
        // Despite its name, it only asks the garage screen to refresh itself.
        MenuControllerObject.GarageScreenObject.UpdateScreen();
    }

    /// <summary>
    /// Override function of basae clalss
    /// </summary>
    public void UpdateScreen()
    {
        // Each card re-reads its own state through UpdateCardStatusInfo; the lists themselves are
        // not rebuilt.
        UpdateCardStutas(ref m_tierOneScrollList);
        UpdateCardStutas(ref m_tierTwoScrollList);
        UpdateCardStutas(ref m_tierThreeScrollList);
        UpdateCardStutas(ref m_tierFourScrollList);
    }

    /// <summary>
    /// Override function of basae clalss
    /// </summary>
    public void SetBoughtCardNull()
    {
    }

    /// <summary>
    /// Override function of basae clalss
    /// </summary>
    public void EndOldBoughtTimer()
    {
    }

    /// <summary>
    /// Override function of basae clalss
    /// </summary>
    public string BackScreenName()
    {
        return BackScreen;
    }

    private void FTUELoadRobot()
    {
        // Picks, in order, the delivered robot, then the robot under delivery, then the first
        // owned robot. If all three are empty, m_finalRobotName is left empty and no tier is
        // switched here.
        eTierType loadScreenType = eTierType.NONE;
        string robotName = UserData.Instance.GetDeliveredRobotName();
        if (string.IsNullOrEmpty(robotName) == true)
        {
            robotName = UserData.Instance.GetUnderDeliveryRobotName();
        }

        if (string.IsNullOrEmpty(robotName) == true && UserData.Instance.OwnedRobots.Count > 0)
        {
            robotName = UserData.Instance.OwnedRobots[0];
        }
        // Stored even when empty. An empty name makes ChangeFactionListDelegate fall back to the
        // first card of the active tier.
        m_finalRobotName = robotName;

        if (string.IsNullOrEmpty(robotName) == false)
        {
            loadScreenType = RobotDataReader.Instance.GetTier(robotName);
            if (loadScreenType == eTierType.TIER_I)
            {
                // If the button is already on, the delegate is called directly so the list and
                // selection are refreshed; otherwise only Value is set to true. The same pattern
                // repeats for each tier.
                if (m_tierOneRadioBtn.Value == true)
                {
                    ChangeFactionListDelegate(m_tierOneRadioBtn);
                }
                else
                {
                    m_tierOneRadioBtn.Value = true;
                }
            }
            else if (loadScreenType == eTierType.TIER_II)
            {
                if (m_tierTwoRadioBtn.Value == true)
                {
                    ChangeFactionListDelegate(m_tierTwoRadioBtn);
                }
                else
                {
                    m_tierTwoRadioBtn.Value = true;
                }
            }
            else if (loadScreenType == eTierType.TIER_III)
            {
                if (m_tierThreeRadioBtn.Value == true)
                {
                    ChangeFactionListDelegate(m_tierThreeRadioBtn);
                }
                else
                {
                    m_tierThreeRadioBtn.Value = true;
                }
            }
            else
            {
                if (m_tierFourRadioBtn.Value == true)
                {
                    ChangeFactionListDelegate(m_tierFourRadioBtn);
                }
                else
                {
                    m_tierFourRadioBtn.Value = true;
                }
            }
        }
    }

    private void LoadRobot()
    {
        eTierType loadScreenType = eTierType.NONE;
        // Delivered robot first, then the robot under delivery. This is used only if nothing
        // earlier in the chain below sets m_finalRobotName.
        string robotName = UserData.Instance.GetDeliveredRobotName();
        if (string.IsNullOrEmpty(robotName) == true)
        {
            robotName = UserData.Instance.GetUnderDeliveryRobotName();
        }

        // With no selected robot but at least one owned, the first owned robot wins over every
        // fallback below. For example, with SelectedRobot null and OwnedRobots ["A"], the name
        // becomes "A" and the screen opens on A's tier.
        if (UserData.Instance.SelectedRobot == null && UserData.Instance.OwnedRobots.Count > 0)
        {
            m_finalRobotName = UserData.Instance.OwnedRobots[0];
        }

        // Fallback chain, used only when nothing chose a name yet: the clicked robot, then the
        // delivered or under-delivery robot, then the first card of whichever tier button is on.
        // For example, with SelectedRobot set and ClickedRobotName "B", the name becomes "B".
        if (string.IsNullOrEmpty(m_finalRobotName) == true)
        {
            if (string.IsNullOrEmpty(UserData.Instance.ClickedRobotName) == false)
            {
                m_finalRobotName = UserData.Instance.ClickedRobotName;
                // A clicked robot arriving from a won event reward also starts the congratulation
                // popup as a coroutine on this screen.
                if (EventRewardScreen.IsPlayerWonReward)
                {
                    StartCoroutine(MenuControllerObject.EventRewardPopUp.ShowRobotCongratulationPopup());   
                }
            }
            else if (string.IsNullOrEmpty(robotName) == false)
            {
                m_finalRobotName = robotName;
            }
            else if (m_tierOneRadioBtn.Value == true)
            {
                // Cards are wrapped in a container, so the card info is reached through
                // GetComponentInChildren on the list item.
                m_finalRobotName = m_tierOneScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>().RobotName;
            }
            else if (m_tierTwoRadioBtn.Value == true)
            {
                m_finalRobotName = m_tierTwoScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>().RobotName;
            }
            else if (m_tierThreeRadioBtn.Value == true)
            {
                m_finalRobotName = m_tierThreeScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>().RobotName;
            }
            else
            {
                m_finalRobotName = m_tierFourScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>().RobotName;
            }
        }
        
        // The tier of the chosen robot decides which radio button ends up on, whatever
        // SpecificTier selected earlier.
        loadScreenType = RobotDataReader.Instance.GetTier(m_finalRobotName);
        if (loadScreenType == eTierType.TIER_I)
        {
            if (m_tierOneRadioBtn.Value == true)
            {
                ChangeFactionListDelegate(m_tierOneRadioBtn);
            }
            else
            {
                m_tierOneRadioBtn.Value = true;
            }
        }
        else if (loadScreenType == eTierType.TIER_II)
        {
            if (m_tierTwoRadioBtn.Value == true)
            {
                ChangeFactionListDelegate(m_tierTwoRadioBtn);
            }
            else
            {
                m_tierTwoRadioBtn.Value = true;
            }
        }
        else if (loadScreenType == eTierType.TIER_III)
        {
            if (m_tierThreeRadioBtn.Value == true)
            {
                ChangeFactionListDelegate(m_tierThreeRadioBtn);
            }
            else
            {
                m_tierThreeRadioBtn.Value = true;
            }
        }
        else
        {
            if (m_tierFourRadioBtn.Value == true)
            {
                ChangeFactionListDelegate(m_tierFourRadioBtn);
            }
            else
            {
                m_tierFourRadioBtn.Value = true;
            }
        }
    }

    public void ShowBadge()
    {
        // All tier badges start hidden, so only tiers that still hold delivered robots show one
        // after this call.
        m_tierOneBadge.SetActive(false);
        m_tierTwoBadge.SetActive(false);
        m_tierThreeBadge.SetActive(false);
        m_tierFourBadge.SetActive(false);

        // Refreshes the per-tier delivered counts read in the loop below.
        UserData.Instance.CalculateDelieveredRobotCount();
        if (UserData.Instance.IsAnyRobotInDeliveredList)
        {
            // Each delivered robot turns on its own card badge and, when that tier's count is
            // above zero, its tier button badge.
            for (int i = 0; i < UserData.Instance.DeliveredRobotList.Count; i++)
            {
                string robotName = UserData.Instance.DeliveredRobotList[i];
                eTierType tier = RobotDataReader.Instance.GetTier(robotName);
                if (tier == eTierType.TIER_I)
                {
                    // The activeSelf check only skips re-enabling a badge an earlier robot of the
                    // same tier already turned on.
                    if (m_tierOneBadge.activeSelf == false)
                    {
                        if (UserData.Instance.TierOneDeliveredRobotCount > 0)
                        {
                            m_tierOneBadge.SetActive(true);
                        }
                    } 

                    // The card is looked up by robot name under the tier's scroll list.
                    Transform trnsfrm = Utility.FindTransform(m_tierOneScrollList.transform, robotName);
                    RobotCardContainerInfo item = trnsfrm.GetComponent<RobotCardContainerInfo>();
                    item.EnableBadge(true);
                }
                else if (tier == eTierType.TIER_II)
                {
                    if (m_tierTwoBadge.activeSelf == false)
                    {
                        if (UserData.Instance.TierTwoDeliveredRobotCount > 0)
                        {
                            m_tierTwoBadge.SetActive(true);
                        }
                    }

                    Transform trnsfrm = Utility.FindTransform(m_tierTwoScrollList.transform, robotName);
                    RobotCardContainerInfo item = trnsfrm.GetComponent<RobotCardContainerInfo>();
                    item.EnableBadge(true);
                }
                else if (tier == eTierType.TIER_III)
                {
                    if (m_tierThreeBadge.activeSelf == false)
                    {
                        if (UserData.Instance.TierThreeDeliveredRobotCount > 0)
                        {
                            m_tierThreeBadge.SetActive(true);
                        }
                    }

                    Transform trnsfrm = Utility.FindTransform(m_tierThreeScrollList.transform, robotName);
                    RobotCardContainerInfo item = trnsfrm.GetComponent<RobotCardContainerInfo>();
                    item.EnableBadge(true);
                }
                else
                {
                    if (m_tierFourBadge.activeSelf == false)
                    {
                        if (UserData.Instance.TierFourDeliveredRobotCount > 0)
                        {
                            m_tierFourBadge.SetActive(true);
                        }
                    }

                    Transform trnsfrm = Utility.FindTransform(m_tierFourScrollList.transform, robotName);
                    RobotCardContainerInfo item = trnsfrm.GetComponent<RobotCardContainerInfo>();
                    item.EnableBadge(true);
                }
            }
        }
    }

    private void ShowBuyHelpBubble()
    {
        // The bubble is placed relative to the tier one list: one unit left and five units up from
        // its position.
        Vector3 helpBoxPos = m_tierOneScrollList.transform.position;
        helpBoxPos.x--;
        helpBoxPos.y += 5.0f;
        HelpBubble.ShowBubbleFTUE(helpBoxPos, InfoBubble.eBubbleAlignement.None, string.Empty, GetTextById("build_first_robot_txt"), 4.0f);
    }

    #region UI EVENT

    /// <summary>
    /// Back button Delegate
    /// </summary>
    private void BackButtonDelegate(IUIObject obj)
    {
        // Sounds play only after the UI sound table has been filled. The same guard appears before
        // every clip in this file.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Relies on the order of the FTUE stage enum. Before the garage-first-robot stage, back is
        // refused with an NPC message and the screen stays open.
        if (FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE < eFTUE_STAGE.GARAGE_FIRST_ROBOT_STAGE)
        {
            NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("no_robot_taunt"), InfoBubble.eCallOfAction.None, () => { });
            return;
        }

        // The info popup is closed before leaving, so it is not left open when this screen is
        // shown again.
        m_robotInfoPopUp.HideScreen();
        MenuControllerObject.ShowMenuScreen(BackScreenName());

        // Leaving this screen counts as having seen a pending robots unlock, so the flag is
        // cleared and the garage's new-content marker is refreshed.
        if (XPManager.Instance.NewContentUnlock == "robots")
        {
            XPManager.Instance.NewContentUnlock = string.Empty;
            MenuControllerObject.GarageScreenObject.UpdateNewContentStatus();
        }

        UserData.Instance.ClickedRobotName = string.Empty;
    }

    /// <summary>
    /// Changes the faction robot list delegate like t1,t2,t3 etc. This is switch of each robot tier
    /// radio button delegate.
    /// </summary>
    private void ChangeFactionListDelegate(IUIObject obj)
    {
        // Calls from a button whose Value is false are ignored, so the work is done only for a
        // button that is on.
        if (obj.gameObject.GetComponent<UIRadioBtn>().Value == false)
        {
            return;
        }

        // The old highlight is removed before a new frame is chosen, even if the new tier list
        // turns out to be empty.
        if (m_selectedFrame != null)
        {
            m_selectedFrame.EnableFrame(false);
        }

        // Exactly one tier list is activated, chosen by the first radio button found on in tier
        // order. The four branches differ only in which list they use.
        if (m_tierOneRadioBtn.Value == true)
        {
            m_tierOneScrollList.gameObject.SetActive(true);
            m_tierTwoScrollList.gameObject.SetActive(false);
            m_tierThreeScrollList.gameObject.SetActive(false);
            m_tierFourScrollList.gameObject.SetActive(false);

            if (UISFXHelper.uiSfxDict.Count > 0 && m_bIsFirstTimeSFXCall)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }

            // On an empty list nothing is selected, and m_selectedFrame keeps the previous card
            // with its frame turned off.
            if (m_tierOneScrollList.Count > 0)
            {
                // A pending m_finalRobotName selects that robot's card, found by name; otherwise
                // the first card is used.
                if (string.IsNullOrEmpty(m_finalRobotName) == false)
                {
                    Transform trnsfrm = Utility.FindTransform(m_tierOneScrollList.transform, m_finalRobotName);
                    m_selectedFrame = trnsfrm.GetComponent<RobotCardContainerInfo>();
                }
                else
                {
                    m_selectedFrame = m_tierOneScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>();
                }

                // m_selectedFrame is the inner card, so its parent is the list container passed to
                // ScrollToItem, with 0.2 as the scroll time.
                m_tierOneScrollList.ScrollToItem(m_selectedFrame.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
            }
        }
        else if (m_tierTwoRadioBtn.Value == true)
        {
            m_tierOneScrollList.gameObject.SetActive(false);
            m_tierTwoScrollList.gameObject.SetActive(true);
            m_tierThreeScrollList.gameObject.SetActive(false);
            m_tierFourScrollList.gameObject.SetActive(false);

            if (UISFXHelper.uiSfxDict.Count > 0 && m_bIsFirstTimeSFXCall)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }

            if (m_tierTwoScrollList.Count > 0)
            {
                if (string.IsNullOrEmpty(m_finalRobotName) == false)
                {
                    Transform trnsfrm = Utility.FindTransform(m_tierTwoScrollList.transform, m_finalRobotName);
                    m_selectedFrame = trnsfrm.GetComponent<RobotCardContainerInfo>();
                }
                else
                {
                    m_selectedFrame = m_tierTwoScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>();
                }
                m_tierTwoScrollList.ScrollToItem(m_selectedFrame.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
            }
        }
        else if (m_tierThreeRadioBtn.Value == true)
        {
            m_tierOneScrollList.gameObject.SetActive(false);
            m_tierTwoScrollList.gameObject.SetActive(false);
            m_tierThreeScrollList.gameObject.SetActive(true);
            m_tierFourScrollList.gameObject.SetActive(false);

            if (UISFXHelper.uiSfxDict.Count > 0 && m_bIsFirstTimeSFXCall)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }

            if (m_tierThreeScrollList.Count > 0)
            {
                if (string.IsNullOrEmpty(m_finalRobotName) == false)
                {
                    Transform trnsfrm = Utility.FindTransform(m_tierThreeScrollList.transform, m_finalRobotName);
                    m_selectedFrame = trnsfrm.GetComponent<RobotCardContainerInfo>();
                }
                else
                {
                    m_selectedFrame = m_tierThreeScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>();
                }
                m_tierThreeScrollList.ScrollToItem(m_selectedFrame.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
            }
        }
        else if (m_tierFourRadioBtn.Value == true)
        {
            m_tierOneScrollList.gameObject.SetActive(false);
            m_tierTwoScrollList.gameObject.SetActive(false);
            m_tierThreeScrollList.gameObject.SetActive(false);
            m_tierFourScrollList.gameObject.SetActive(true);

            if (UISFXHelper.uiSfxDict.Count > 0 && m_bIsFirstTimeSFXCall)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }

            if (m_tierFourScrollList.Count > 0)
            {
                if (string.IsNullOrEmpty(m_finalRobotName) == false)
                {
                    Transform trnsfrm = Utility.FindTransform(m_tierFourScrollList.transform, m_finalRobotName);
                    m_selectedFrame = trnsfrm.GetComponent<RobotCardContainerInfo>();
                }
                else
                {
                    m_selectedFrame = m_tierFourScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>();
                }
                m_tierFourScrollList.ScrollToItem(m_selectedFrame.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
            }
        }

        // In the FTUE buy stage with no owned robots, nothing is highlighted and the method
        // returns early. m_finalRobotName, the sound flag and the repositioning below are then
        // left untouched.
        if (FTUE.Instance.IsFTUEComplete == false)
        {
            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE && UserData.Instance.OwnedRobots.Count <= 0)
            {
                m_selectedFrame = null;
                return;
            }
        }

        // Highlights the card, records it as the clicked robot and opens the info popup. A
        // delivered card's badge is hidden, but unlike a tap the robot stays in the delivered
        // list.
        if (m_selectedFrame != null)
        {
            m_selectedFrame.EnableFrame(true);
            UserData.Instance.ClickedRobotName = m_selectedFrame.RobotName;
            if (UserData.Instance.DeliveredRobotList.Contains(UserData.Instance.ClickedRobotName) == true)
            {
                m_selectedFrame.EnableBadge(false);
            }
            m_robotInfoPopUp.ShowScreen();
        }

        // Consumed here, so later tier switches select the first card of the new tier.
        m_finalRobotName = string.Empty;

        m_bIsFirstTimeSFXCall = true;
        // Item positions are recalculated at the end of the frame, after the list activation
        // above.
        StartCoroutine(RepositionListItem());
    }

    /// <summary>
    /// Delayed by one frame ... Positions the robot list to required position if the Faction list is changing from
    /// UIRadioBtn.
    /// </summary>
    /// <returns>The list item.</returns>
    private IEnumerator RepositionListItem()
    {
        // Waits for the end of the current frame before laying out the lists.
        yield return new WaitForEndOfFrame();

        // This checks the component's enabled flag, not whether the GameObject is active, so lists
        // hidden by SetActive(false) are also repositioned while their component stays enabled.
        if (m_tierOneScrollList.enabled == true)
        {
            m_tierOneScrollList.PositionItems();
        }

        if (m_tierTwoScrollList.enabled == true)
        {
            m_tierTwoScrollList.PositionItems();
        }

        if (m_tierThreeScrollList.enabled == true)
        {
            m_tierThreeScrollList.PositionItems();
        }

        if (m_tierFourScrollList.enabled == true)
        {
            m_tierFourScrollList.PositionItems();
        }
    }

    /// <summary>
    /// Adds the cards to scroll list.
    /// </summary>
    /// <param name="factionItemList">Faction item list.</param>
    /// <param name="scrollList">Scroll list.</param>
    private void AddCardsToScrollList(List<string> factionItemList, ref UIScrollList scrollList)
    {
        // For each robot name, one prefab copy is made and its "card" child is filled and wired.
        // The container, not the card, is added to the list, which is why other code reaches the
        // card through GetChild(0), GetComponentInChildren or the card's parent.
        for (int i = 0; i < factionItemList.Count; i++)
        {
            GameObject cardObj = Instantiate(m_cardContainerPrefab);

            Transform card = cardObj.transform.Find("card");
            RobotCardContainerInfo cardInfo = card.GetComponent<RobotCardContainerInfo>();
            cardInfo.FillBasicInfo(factionItemList[i]);
            // Every card's button routes to GetRobotCardDelegate, which finds its card through the
            // button's parent.
            cardInfo.GetClickableButton().SetValueChangedDelegate(GetRobotCardDelegate);
            scrollList.AddItem(cardObj);
        }
    }

    /// <summary>
    /// Updates the card status.
    /// </summary>
    private void UpdateCardStutas(ref UIScrollList scrollList)
    {
        for (int i = 0; i < scrollList.Count; i++)
        {
            // Assumes the card is the first child of each list container, as AddCardsToScrollList
            // builds it.
            Transform item = scrollList.GetItem(i).transform.GetChild(0);
            RobotCardContainerInfo cardInfo = item.GetComponent<RobotCardContainerInfo>();
            cardInfo.UpdateCardStatusInfo();
        }
    }

    /// <summary>
    /// Changes the layer of the transform and all of its children.
    /// </summary>
    /// <param name="trans">Trans.</param>
    /// <param name="layerName">Layer name.</param>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    /// <summary>
    /// Robot card button delegate
    /// </summary>
    private void GetRobotCardDelegate(IUIObject obj)
    {
        // During FTUE a tap hides the help bubble and re-enables the info button that
        // ButtonControl(false) disabled in the buy stage.
        if (FTUE.Instance.IsFTUEComplete == false)
        {
            HelpBubble.HideBubble();
            m_robotInfoButton.controlIsEnabled = true;
        }

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        // obj is the card's button, and its parent is the card. Tapping the card that is already
        // selected only plays the sound, which happens above this check.
        if (m_selectedFrame != null && m_selectedFrame.gameObject == obj.transform.parent.gameObject)
        {
            return;
        }

        if (m_selectedFrame != null)
        {
            m_selectedFrame.EnableFrame(false);
        }

        m_selectedFrame = obj.transform.parent.GetComponent<RobotCardContainerInfo>();
        m_selectedFrame.EnableFrame(true);

        UserData.Instance.ClickedRobotName = m_selectedFrame.RobotName;
        // Opening a delivered robot clears its card badge, removes it from the delivered list and
        // recomputes all badges, so a tier badge disappears once its last delivered robot has been
        // viewed.
        if (UserData.Instance.DeliveredRobotList.Contains(UserData.Instance.ClickedRobotName) == true)
        {
            m_selectedFrame.EnableBadge(false);
            UserData.Instance.RemoveRobotFromDeliveredList(UserData.Instance.ClickedRobotName);
            ShowBadge();
        }

        m_robotInfoPopUp.ShowScreen();

        // Each tap on a new card records a robot "view" analytics event.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "view", 0);
    }

    private void ShowRobotDescriptionDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The text id is the clicked robot's name plus "_description": for a robot named "X" it is
        // "X_description". The bubble is placed at the info button's position.
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomLeft, string.Empty, GetTextById(UserData.Instance.ClickedRobotName + "_description"), 7f);
    }

    #endregion
}
