/*
 * Builds the league map from the map data list, one fight node per slot under
 * BC/map/map_areas/nodes, and sets each node's visibility, stars, pulsing animation and boss-bonus
 * timer from the saved progression level and cleared-boss count. Setup runs from Awake through
 * GetAllHandler, which loads the prefabs, collects the slots, spawns the nodes and wires the
 * buttons. After a league fight, the caller invokes ChangePlayerNodeState; that raises a flag, and
 * Update then walks the player marker to the newly opened node once no popup is visible. CallFTUE
 * runs the tutorial as a chain of NPC dialogues that advance and save the FTUE stage and then call
 * CallFTUE again. The node slots, the current node button and the current boss-bonus node are
 * shared by all of these paths, and the bonus flag is static.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapScreen : MenuBaseScreen, IMenuScreen
{
    /// <summary>
    /// Slot transforms in hierarchy order; the index of a slot equals the progression level it
    /// shows, and slot 0 always holds the tutorial node.
    /// </summary>
    private List<Transform> m_mapNodes;
    private Transform mapParent;
    private MapScroller mapScroller;
    public ParticleSystem nodeActivationVFX;
    private GameObject tutorialFightPrefab;
    private GameObject defaultFightPrefab;
    private GameObject roundFightPrefab;
    private GameObject surviveFightPrefab;
    private GameObject timeFightPrefab;

    //legue boss node
    private GameObject bossFightPrefab;

    private UIButton m_robotButton;
    private UIButton m_upgradeButton;
    private UIButton m_gallaryButton;
    private UIButton m_supportCardButton;
    private UIButton m_backButton;

    //for notification
    private GameObject m_robotBadge;
    private GameObject m_upgradeBadge;
    private GameObject m_supportCardBadge;

    private UIButton m_playerImage;
    /// <summary>
    /// Button of the node the player must play next; it pulses after the FTUE is done, and
    /// ChangeFinalNode sets it to null.
    /// </summary>
    public UIButton m_currentLevelNodeButton;
    private UIButton m_hitListButton;

    /// <summary>
    /// Root of the node whose boss bonus is currently live; the LeagueChampionShip timer is
    /// attached to this root, while the BonusRewardSystem sits on its fight_button/bonus child.
    /// </summary>
    public GameObject m_currentBossBonusObject;
    /// <summary>
    /// Running counter that gives each boss-bonus object a sequential BossID in node order while
    /// SetNodeStates walks the map during setup.
    /// </summary>
    private int m_iBossID;

    /// <summary>
    /// Horizontal distance the player marker is drawn to the left of its node.
    /// </summary>
    private float m_fImageOffsetX = 1.1f;
    private float m_fImageOffsetY = 0.35f;

    private GameObject m_mapNodeArrow;
    /// <summary>
    /// Set by MovePlayerToNextLevel and cleared by MovePlayer once the marker reaches its target,
    /// so the walk runs once per win.
    /// </summary>
    private bool m_movePlayerToNextLevel;

    /// <summary>
    /// Receives the result of FacebookOnMap.BeatFriend when the marker arrives; it is stored by
    /// ChangePlayerNodeState.
    /// </summary>
    private Action<bool> m_callback;
    private FacebookOnMap m_facebookOnMap;
    private EventHandlerOnMap m_eventHandler;
    public bool IsPlayerComingFromGarage = false;
    public bool DontCheckBossFightCondition = false;
    /// <summary>
    /// Static, so the value outlives this screen object; it is reset on every node tap and set only
    /// when a boss node is tapped while its bonus timer component is still present.
    /// </summary>
    private static bool m_canGiveBonusRewardToPlayer = false;
    private HitList m_hitList;
    private SpriteText m_screenTierName;
    /// <summary>
    /// Time.time at which the badges are next refreshed; it starts at 0, so the first Update
    /// refreshes them at once.
    /// </summary>
    private float tempTime;

    private void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    // Use this for initialization
    private void Start()
    {
        // The Globals values still hold the last fight's outcome when the menu scene starts.
        // Restriction unlocks are therefore checked after any non-league fight, and after a league
        // fight only when it was won by KO.
        base.Start();
        if (Globals.FightCategory != eFightCategory.LEAGUE_FIGHT)
        {
            CheckRestrictionNode();
        }
        else
        {
            if (Globals.FightResult == eFightResult.WIN)
            {
                CheckRestrictionNode();
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        base.Update();
        // The marker only moves while no popup is open, so a result popup pauses the walk instead
        // of letting it finish out of sight.
        if (m_movePlayerToNextLevel == true && MenuControllerObject.IsAnyPopUpVisible == false)
        {
            MovePlayer();
        }

		// Limits the badge refresh to about once per second rather than once per frame.
		if (Time.time > tempTime) {
			if (UserData.Instance.SelectedRobot != null) {
				UpdateScreen ();
			} 
			tempTime = Time.time + 1;
		}
    }

    // Get the handler for all the scripts
    public void GetAllHandler()
    {
        // The order below matters: the slots must be collected and the prefabs loaded before
        // FillMapData spawns nodes into them, and m_playerImage must be found before
        // SetPlayerImagePosition uses it.
        m_mapNodes = new List<Transform>();
        m_facebookOnMap = gameObject.GetComponent<FacebookOnMap>();
        m_eventHandler = gameObject.GetComponent<EventHandlerOnMap>();
        m_eventHandler.GetAllHandler();
        m_iBossID = 0;
        IsPlayerComingFromGarage = false;

        tutorialFightPrefab = Resources.Load("menu_prefabs/map/tutorial_fight") as GameObject;
        defaultFightPrefab = Resources.Load("menu_prefabs/map/default_fight") as GameObject;
        roundFightPrefab = Resources.Load("menu_prefabs/map/round_fight") as GameObject;
        surviveFightPrefab = Resources.Load("menu_prefabs/map/survival_fight") as GameObject;
        timeFightPrefab = Resources.Load("menu_prefabs/map/timebased_fight") as GameObject;

        //league
        bossFightPrefab = Resources.Load("menu_prefabs/map/boss_fight") as GameObject;

        // Enumerating a Transform yields its direct children in sibling order, which fixes the
        // slot-to-level mapping.
        Transform thisTransform = transform.Find("BC/map/map_areas/nodes");
        foreach (Transform t in thisTransform)
        {
            m_mapNodes.Add(t);
        }
        FillMapData();

        m_mapNodeArrow = transform.Find("BC/map/arrow").gameObject;

        m_robotButton = transform.Find("BC/bottom_bar/robot_button").GetComponent<UIButton>();
        m_upgradeButton = transform.Find("BC/bottom_bar/upgrade_button").GetComponent<UIButton>();
        m_gallaryButton = transform.Find("BC/bottom_bar/comingsoon_button").GetComponent<UIButton>();
        m_supportCardButton = transform.Find("BC/bottom_bar/support_card_button").GetComponent<UIButton>();
        m_backButton = transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();

        //for notification badge
        m_robotBadge = transform.Find("BC/bottom_bar/robot_button/badge").gameObject;
        m_upgradeBadge = transform.Find("BC/bottom_bar/upgrade_button/badge").gameObject;
        m_supportCardBadge = transform.Find("BC/bottom_bar/support_card_button/badge").gameObject;

        m_playerImage = transform.Find("BC/map/player_image").GetComponent<UIButton>();
        mapParent = transform.Find("BC/map");
        mapScroller = mapParent.GetComponent<MapScroller>();
        // Every scroll to a new page refreshes the event data and the tier label through
        // PageChangeDelegate.
        mapScroller.PageIndexChanged += PageChangeDelegate;

        //league hit list
        m_hitListButton = transform.Find("BC/bottom_bar/league_list/hitlist_button").GetComponent<UIButton>();

        //event + tier name
        m_screenTierName = transform.Find("BL/screen_tier_name").GetComponent<SpriteText>();

        //action attached to buttons
        m_robotButton.SetValueChangedDelegate(RobotButtonDelegate);
        m_upgradeButton.SetValueChangedDelegate(UpgradeButtonDelegate);
        m_gallaryButton.SetValueChangedDelegate(GallaryButtonDelegate);
        m_supportCardButton.SetValueChangedDelegate(SupportCardButtonDelegate);
        m_backButton.SetValueChangedDelegate(BackButtonDelegate);

        m_hitListButton.SetValueChangedDelegate(HitListDelegate);

        SetPlayerImagePosition();

        // The button tagged as gallery opens the fight-mode popup, and it is shown only when
        // cheats are enabled.
        if (Globals.CheatEnabled == true)
        {
            m_gallaryButton.gameObject.SetActive(true);
        }
        else
        {
            m_gallaryButton.gameObject.SetActive(false);
        }
    }

    //check the restriction node
    public void CheckRestrictionNode()
    {
        //check restriction fights manager first
        GetComponent<RestrictionModeManager>().UnlockRobotFights();

        // RestrictionModeManager unlocks the robot fights before the event handler checks the
        // restriction events.
        m_eventHandler.CheckRestrictionEvents();
    }

    // Displaying screen
    public void ShowScreen(bool immidiate = false)
    {
        gameObject.SetActive(true);

        // Each page holds five levels, so page = (level - 1) / 5 + 1. Level 7 gives 6 / 5 + 1 = 2,
        // and level 5 gives 4 / 5 + 1 = 1. Level 0 gives page 1, because C# integer division
        // truncates -1 / 5 to 0.
        int pageNumber = ((PlayerProgression.Instance.CurrentProgressionLevel - 1) / 5) + 1;
        if (Globals.FightCategory == eFightCategory.RESTRICTION_FIGHT)
        {
            // On return from a restriction fight's reward screen, the page is capped according to
            // that fight's level. For example, a level-15 restriction fight caps page 8 at 6,
            // while page 4 stays 4. Other level numbers leave the page unchanged.
            if (EventRewardScreen.isComingFromResultScreen)
            {
                int levelNumber = EventHandler.RestrictionFightManager.ConditionList[Globals.SelectedRestrictionFight].LevelNumber;
                switch (levelNumber)
                {
                    case 5:
                        pageNumber = pageNumber > 3 ? 3 : pageNumber;
                        break;
                    case 15:
                        pageNumber = pageNumber > 6 ? 6 : pageNumber;
                        break;
                    case 30:
                        pageNumber = pageNumber > 9 ? 9 : pageNumber;
                        break;
                    case 45:
                        pageNumber = pageNumber > 12 ? 12 : pageNumber;
                        break;
                }
            }
        }

        mapScroller.ScrollMapToPage(pageNumber);

        m_facebookOnMap.CheckFacebookConditions();
        m_eventHandler.ShowScreen();
        // The arrow is hidden by default; CallFTUE below shows it again only for the FTUE stages
        // that point at a node.
        m_mapNodeArrow.SetActive(false);

        UpdateScreen();

        //check for ftue completion
        CallFTUE();
    }

    private void SaveToCloud()
    {
        FileSystem.Instance.AutoSaveToCloud();
    }

    //league Enable hit list
    public void EnableHitListButton(bool enable)
    {
        m_hitListButton.gameObject.SetActive(enable);
    }

    public void CallFTUE()
    {
        // While the FTUE is unfinished, every map and top-bar button is disabled, and each stage
        // then enables only the node it wants tapped. The payout button stays disabled for stages
        // that come before PLAY_BOSS_FIGHT_STAGE in enum order.
        if (FTUE.Instance.IsFTUEComplete == false)
        {
            ButtonControl(false);
            MenuControllerObject.UserDataScreenObject.ButtonsControl(false);
            if (FTUE.Instance.CurrentStageFTUE < eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE)
            {
                MenuControllerObject.UserDataScreenObject.EnablePlayerPayoutButton(false);
            }
            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_FIRST_FIGHT_STAGE)
            {
                // Once the dialogue closes, the stage advances and is saved, and the recursive
                // call lands in the PLAY_FIRST_FIGHT_STAGE branch, which points the arrow and
                // enables node 1.
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_6"), InfoBubble.eCallOfAction.None, delegate()
                {
                    m_mapNodeArrow.SetActive(true);
                    SetArrowPosition();

                    FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE;
                    FTUE.Instance.SaveCurrentFTUEStage();

                    CallFTUE();
                });
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE)
            {
                m_mapNodeArrow.SetActive(true);
                SetArrowPosition();
                // The PLAY_*_FIGHT stages enable node 1, 2, 3, 4 and 5 in turn. The slot must
                // already hold a spawned node with a fight_button child.
                m_mapNodes[1].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND)
            {
                // This dialogue here covers arrival from the garage; MovePlayer plays the same
                // dialogue when the stage is reached by finishing the marker's walk.
                if (IsPlayerComingFromGarage == true)
                {
                    m_mapNodeArrow.SetActive(false);
                    NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_7"), InfoBubble.eCallOfAction.None, delegate()
                    {
                        NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_8"), InfoBubble.eCallOfAction.None, delegate()
                        {
                            MenuControllerObject.UserDataScreenObject.IntroduceChamptionShipFund();
                        });
                    });
                }
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE)
            {
                m_mapNodeArrow.SetActive(true);
                SetArrowPosition();
                m_mapNodes[2].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT)
            {
                m_mapNodeArrow.SetActive(false);
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_21"), InfoBubble.eCallOfAction.None, delegate()
                {
                    NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_22"), InfoBubble.eCallOfAction.None, delegate()
                    {
                        NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_23"), InfoBubble.eCallOfAction.None, delegate()
                        {
                            NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_24"), InfoBubble.eCallOfAction.None, delegate()
                            {
                                // The stage is set to complete before FinishFTUE, which sets it
                                // again, saves it and re-enables all buttons. The rate-us prompt
                                // is skipped on arrival from the garage.
                                FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
                                FinishFTUE();
                                if (IsPlayerComingFromGarage == false)
                                {
                                    MenuControllerObject.ShowRateUs();
                                }
                            });
                        });
                    });
                });
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
            {
                m_mapNodeArrow.SetActive(false);
                // Invoke finds the method by its name as a string, so renaming UpgradeHealthFTUE
                // would silently stop this step. Both upgrade stages run the same dialogue after a
                // 1.5-second delay.
                Invoke("UpgradeHealthFTUE", 1.5f);
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
            {
                m_mapNodeArrow.SetActive(false);
                Invoke("UpgradeHealthFTUE", 1.5f);
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE)
            {
                m_mapNodeArrow.SetActive(true);
                SetArrowPosition();
                m_mapNodes[3].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST)
            {
                //dont display arrow
                Invoke("ShowHitList", 1.0f);
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_BOSS_BONUS)
            {
                m_mapNodeArrow.SetActive(false);
                // The bonus timer starts before the stage changes. PLAY_FOURTH_FIGHT_STAGE is
                // handed to the save before the dialogue, while the in-memory stage moves only
                // when the dialogue closes and CallFTUE recurses.
                StartCurrentBossBonusTimer();
                FTUE.Instance.SaveCurrentFTUEStage(eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE);
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_16"), InfoBubble.eCallOfAction.None, delegate()
                {
                    FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE;
                    CallFTUE();
                });
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE)
            {
                m_mapNodeArrow.SetActive(true);
                SetArrowPosition();
                m_mapNodes[4].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE)
            {
                // The boss node is pointed at only when the player actually stands on level 5;
                // otherwise the arrow stays hidden.
                if (PlayerProgression.Instance.CurrentProgressionLevel == 5)
                {
                    m_mapNodeArrow.SetActive(true);
                    SetArrowPosition();
                    m_mapNodes[5].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = true;
                }
                else
                {
                    m_mapNodeArrow.SetActive(false);
                }
            }
        }
    }

    private void UpgradeHealthFTUE()
    {
        NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_12"), InfoBubble.eCallOfAction.None, delegate()
        {
            // ftue_npc_13 is a format string whose {0} is filled with the localized name of the
            // selected robot. Once the second dialogue closes, the upgrade screen opens.
            NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), string.Format(GetTextById("ftue_npc_13"), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName)), InfoBubble.eCallOfAction.None, delegate()
            {
                MenuControllerObject.ShowMenuScreen("UpgradeScreen");
            });
        });
    }

    private void FinishFTUE()
    {
        FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
        FTUE.Instance.SaveCurrentFTUEStage();
        m_mapNodeArrow.SetActive(false);

        m_eventHandler.EnableExhibionEvent(true);

        //enable all button for whole screen 
        ButtonControl(true);

        // Other screens were locked during the FTUE, so each of them is unlocked here as well.
        MenuControllerObject.BuffPopUp.ButtonControl(true);
        MenuControllerObject.GarageScreenObject.ButtonControl(true);
        MenuControllerObject.LeagueFightInfoPopUp.ButtonControl(true);
        MenuControllerObject.LeagueFightResultPopUp.ButtonControl(true);
        MenuControllerObject.PayoutScreen.ButtonControl(true);
        MenuControllerObject.RobotsCardsScreen.ButtonControl(true);
        MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
        MenuControllerObject.UpgradePopUp.ButtonControl(true);

        // Pulsing was held back on the current node while the FTUE ran (see ActivateCurrentNode
        // and SetNodeStates), so it starts now.
        if (m_currentLevelNodeButton != null)
        {
            Animation levelAnimation = m_currentLevelNodeButton.GetComponent<Animation>();
            levelAnimation.playAutomatically = true;
            levelAnimation.Play();
        }
    }

    /// <summary>
    /// Toggles every button on this screen together with the fight buttons of nodes 0 to 5, so the
    /// map needs at least six slots with spawned nodes.
    /// </summary>
    private void ButtonControl(bool enable)
    {
        m_robotButton.controlIsEnabled = enable;
        m_upgradeButton.controlIsEnabled = enable;
        m_gallaryButton.controlIsEnabled = enable;
        m_supportCardButton.controlIsEnabled = enable;
        m_backButton.controlIsEnabled = enable;

        m_hitListButton.controlIsEnabled = enable;

        for(int i = 0; i <= 5; i++)
        {
            m_mapNodes[i].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = enable;
        }
    }

    /// <summary>
    /// Same as ButtonControl, but it leaves the hit-list button and the node buttons untouched.
    /// </summary>
    private void ButtonControlAfterBossFight(bool enable)
    {
        m_robotButton.controlIsEnabled = enable;
        m_upgradeButton.controlIsEnabled = enable;
        m_supportCardButton.controlIsEnabled = enable;
        m_backButton.controlIsEnabled = enable;
        m_gallaryButton.controlIsEnabled = enable;
    }

    private void SetArrowPosition()
    {
        // The arrow marks the node at the current progression level, placed one unit above that
        // slot and 2.5 units lower in z.
        int nodeIndex = PlayerProgression.Instance.CurrentProgressionLevel;
        Vector3 nodePos = m_mapNodes[nodeIndex].position;
        m_mapNodeArrow.transform.position = new Vector3(nodePos.x, nodePos.y + 1, nodePos.z - 2.5f);
    }

    // Hiding Screen
    public bool HideScreen(bool immidiate = false)
    {
        // Hiding cannot fail, so this always reports success.
        gameObject.SetActive(false);
        return true;
    }

    //updating the screen
    public void UpdateScreen()
    {
        // Each badge mirrors one pending flag. With no robot selected, all three badges are
        // hidden.
        if (UserData.Instance.SelectedRobot != null)
        {
            //robot icon badge
            if (UserData.Instance.IsAnyRobotInDeliveredList == true)
            {
                m_robotBadge.SetActive(true);
            }
            else
            {
                m_robotBadge.SetActive(false);
            }

            //upgrade icon badge
            if (UserData.Instance.SelectedRobot.IsAnyUpgradeInstallPending == true)
            {
                m_upgradeBadge.SetActive(true);
            }
            else
            {
                m_upgradeBadge.SetActive(false);
            }

            //support card icon badge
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
            //for notification badge
            m_robotBadge.SetActive(false);
            m_upgradeBadge.SetActive(false);
            m_supportCardBadge.SetActive(false);
        }
    }

    // Back Screen Name
    public string BackScreenName()
    {
        return "GarageScreen";
    }

    //delegate to page index change
    private void PageChangeDelegate(int pageIndex)
    {
        // The event data is rebuilt for the new page before the event handler is shown.
        m_eventHandler.SetEventData(pageIndex);
        m_eventHandler.SetSpecialEventData(pageIndex);
        m_eventHandler.ShowScreen();

        //setting tier data
        string tierName = string.Empty;
        // Pages 1–3, 4–6, 7–9 and 10–12 map to tiers 1 to 4; any other page index leaves the tier
        // label empty.
        if(pageIndex >= 1 && pageIndex <= 3)
        {
            tierName = GetTextById("tier1_text").ToUpper();
        }
        else if(pageIndex >= 4 && pageIndex <= 6)
        {
            tierName = GetTextById("tier2_text").ToUpper();
        }
        else if (pageIndex >= 7 && pageIndex <= 9)
        {
            tierName = GetTextById("tier3_text").ToUpper();
        }
        else if (pageIndex >= 10 && pageIndex <= 12)
        {
            tierName = GetTextById("tier4_text").ToUpper();
        }
        m_screenTierName.Text = tierName;
    }

    private void SetPlayerImagePosition()
    {
        // The marker is placed at once, without animation, at the slot for the current level. On
        // every fifth level it sits 2.1 units lower; level 10 gets offsetY 2.1, and level 7 gets
        // 0.
        int nodeIndex = PlayerProgression.Instance.CurrentProgressionLevel;
        float offsetY = 0.0f;
        if (nodeIndex % 5 == 0)
        {
            offsetY = 2.1f;
        }
        else
        {
            offsetY = 0f;
        }

        Vector3 newPos = m_mapNodes[nodeIndex].position + new Vector3(-m_fImageOffsetX, -offsetY, 0.0f);
        m_playerImage.transform.position = new Vector3(newPos.x, newPos.y, newPos.z);
    }

    /// <summary>
    /// Recomputes the same target as SetPlayerImagePosition on every frame and steps toward it at 5
    /// units per second of the base DeltaTime.
    /// </summary>
    private void MovePlayer()
    {
        int nodeIndex = PlayerProgression.Instance.CurrentProgressionLevel;
        float offsetY = 0.0f;
        if (nodeIndex % 5 == 0)
        {
            offsetY = 2.1f;
        }
        else
        {
            offsetY = 0f;
        }

        Vector3 newPos = m_mapNodes[nodeIndex].position + new Vector3(-m_fImageOffsetX, -offsetY, 0.0f);
        newPos = new Vector3(newPos.x, newPos.y, newPos.z);
        m_playerImage.transform.position = Vector3.MoveTowards(m_playerImage.transform.position, newPos, 5 * DeltaTime);

        // Vector3.MoveTowards returns the target itself once the remaining distance fits in one
        // step, so this exact comparison does become true on arrival.
        if (m_playerImage.transform.position == newPos)
        {
            // The flag is cleared first, so the arrival steps below run only once.
            m_movePlayerToNextLevel = false;
            if (Globals.DoOpenNextFight == true)
            {
                MenuControllerObject.ShowPopupScreen("LeagueFightPopupScreen");
                Globals.DoOpenNextFight = false;
            }
            // BeatFriend runs before the callback, and its result is handed to that callback.
            bool hasWonFriend = m_facebookOnMap.BeatFriend();

            if (m_callback != null)
            {
                m_callback(hasWonFriend);
            }

            if (FTUE.Instance.IsFTUEComplete == false)
            {
                // On arrival, the FTUE arrow stays hidden for stages that begin with a dialogue or
                // an upgrade prompt. For every other unfinished stage it is shown again.
                if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND)
                {
                    m_mapNodeArrow.SetActive(false);
                    m_mapNodes[2].GetChild(0).Find("fight_button").GetComponent<UIButton>().controlIsEnabled = false;
                    NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_7"), InfoBubble.eCallOfAction.None, delegate()
                    {
                        NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_8"), InfoBubble.eCallOfAction.None, delegate()
                        {
                            MenuControllerObject.UserDataScreenObject.IntroduceChamptionShipFund();
                        });
                    });
                }
                else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_BOSS_BONUS)
                {
                    m_mapNodeArrow.SetActive(false);
                }
                else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
                {
                    m_mapNodeArrow.SetActive(false);
                }
                else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
                {
                    m_mapNodeArrow.SetActive(false);
                }
                else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT)
                {
                    m_mapNodeArrow.SetActive(false);
                }
                else
                {
                    m_mapNodeArrow.SetActive(true);
                }
            }

            m_eventHandler.ShowScreen();
        }
    }

    //function to enable next level of map
    private void MovePlayerToNextLevel()
    {
        // Only raises the flag; the walk itself happens frame by frame in Update through
        // MovePlayer.
        m_movePlayerToNextLevel = true;

        //setup the current button to animated on
        if (m_currentLevelNodeButton == null)
        {
            m_currentLevelNodeButton = m_mapNodes[PlayerProgression.Instance.CurrentProgressionLevel - 1].GetChild(0).Find("fight_button").GetComponent<UIButton>();
            m_currentLevelNodeButton.controlIsEnabled = true;
        }
        Animation levelAnimation = m_currentLevelNodeButton.GetComponent<Animation>();
        levelAnimation.playAutomatically = false;
        levelAnimation.Stop();

        ActivateCurrentNode();
    }

    public void ChangePlayerNodeState(Action<bool> callback)
    {
        m_callback = callback;

        // The stored callback runs later, in MovePlayer. After a boss win, the side buttons and
        // top bar are locked through the transition effect and the championship feedback, and
        // unlocked only when that feedback's callback runs. The marker starts moving as soon as
        // the feedback is shown, but Update holds it while any popup is visible.
        if (MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType == eFightType.BOSS)
        {
            ButtonControlAfterBossFight(false);
            MenuControllerObject.UserDataScreenObject.ButtonsControl(false);
            MenuControllerObject.IntermediateScreen.ActivateScreenWithEffect(delegate()
            {
                MenuControllerObject.LeagueChampionShipFeedback.ActivateChampionShipFeedback(delegate()
                {
                    MenuControllerObject.IntermediateScreen.ActivateBoss();
                    ButtonControlAfterBossFight(true);
                    MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
                });
                MovePlayerToNextLevel();
            });
        }
        else
        {
            MovePlayerToNextLevel();
        }
    }

    //activating the current node
    private void ActivateCurrentNode()
    {
        // Reveals and enables the node for the new current level, and makes it the pulsing node.
        int nodeIndex = PlayerProgression.Instance.CurrentProgressionLevel;
        GameObject node = m_mapNodes[nodeIndex].GetChild(0).gameObject;
        UIButton button = node.transform.Find("fight_button").GetComponent<UIButton>();
        button.gameObject.SetActive(true);
        button.controlIsEnabled = true;

        m_currentLevelNodeButton = button;

        Animation anim = m_currentLevelNodeButton.GetComponent<Animation>();
        if (FTUE.Instance.IsFTUEComplete == true)
        {
            anim.playAutomatically = true;
            anim.Play();
        }
        // With BasedOnRenderers culling, the animation stops while the node is off screen.
        anim.cullingType = AnimationCullingType.BasedOnRenderers;

        nodeActivationVFX.transform.position = m_currentLevelNodeButton.transform.position;
        nodeActivationVFX.Play();

        // Sound For Newly Unlocked Map Node
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MAP_NODE_EXPLODE"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    //change for final node
    public void ChangeFinalNode()
    {
        // Does nothing when no node is pulsing, so a repeat call after the first one has no
        // effect.
        if (m_currentLevelNodeButton == null)
        {
            return;
        }
        Animation levelAnimation = m_currentLevelNodeButton.GetComponent<Animation>();
        levelAnimation.playAutomatically = false;
        levelAnimation.Stop();

        // Clearing the button stops FinishFTUE and MovePlayerToNextLevel from reusing this node.
        m_currentLevelNodeButton = null;

        ButtonControlAfterBossFight(false);
        MenuControllerObject.UserDataScreenObject.ButtonsControl(false);
        MenuControllerObject.IntermediateScreen.ActivateScreenWithEffect(delegate()
        {
            MenuControllerObject.LeagueChampionShipFeedback.ActivateChampionShipFeedback(delegate()
            {
                MenuControllerObject.IntermediateScreen.ActivateBoss();
                ButtonControlAfterBossFight(true);
                MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
            });
        });
    }

    //setting star progress
    public void SetStarOnPlayedNode()
    {
        // Uses the level that was just played, not the current level. Two stars give a bar value
        // of 2 / 3 ≈ 0.67.
        int nodeIndex = PlayerProgression.Instance.SelectedProgressionLevel;
        GameObject node = m_mapNodes[nodeIndex].GetChild(0).gameObject;
        UIProgressBar star = node.transform.Find("fight_button/star").GetComponent<UIProgressBar>();
        star.Value = (float)Globals.WinStarCount / 3.0f;
        star.gameObject.SetActive(true);
    }

    //method to fill map data
    private void FillMapData()
    {
        // Tutorial Node
        GameObject tutorialFight = (GameObject)GameObject.Instantiate(tutorialFightPrefab);
        // Slot 0 always gets the tutorial prefab, whatever MapDataList[0] holds, and its button
        // starts the fixed tutorial fight.
        tutorialFight.transform.parent = m_mapNodes[0];
        tutorialFight.transform.localPosition = new Vector3(0.0f, 0.75f, 0.0f);
        tutorialFight.transform.localRotation = Quaternion.identity;

        // Fight Button
        UIButton fightButton1 = tutorialFight.transform.Find("fight_button").GetComponent<UIButton>();
        fightButton1.SetValueChangedDelegate(TutorialNodeButtonDelegate);

        // Other Nodes
        for (int i = 1; i < MapScreenManager.Instance.MapDataList.Count; ++i)
        {
            eFightType fightType = MapScreenManager.Instance.MapDataList[i].FightType;
            GameObject fightNode = null;
            switch (fightType)
            {
                case eFightType.KO:
                    fightNode = (GameObject)GameObject.Instantiate(defaultFightPrefab);
                    fightNode.transform.parent = m_mapNodes[i];
                    fightNode.transform.localPosition = new Vector3(0.0f, 0.75f, 0.0f);
                    break;
                case eFightType.ROUND:
                    fightNode = (GameObject)GameObject.Instantiate(roundFightPrefab);
                    fightNode.transform.parent = m_mapNodes[i];
                    fightNode.transform.localPosition = new Vector3(0.0f, 0.75f, 0.0f);
                    break;
                case eFightType.SURVIVE:
                    fightNode = (GameObject)GameObject.Instantiate(surviveFightPrefab);
                    fightNode.transform.parent = m_mapNodes[i];
                    fightNode.transform.localPosition = new Vector3(0.0f, 0.75f, 0.0f);
                    break;
                case eFightType.TIME:
                    fightNode = (GameObject)GameObject.Instantiate(timeFightPrefab);
                    fightNode.transform.parent = m_mapNodes[i];
                    fightNode.transform.localPosition = new Vector3(0.0f, 0.75f, 0.0f);
                    break;
                case eFightType.BOSS:
                    fightNode = (GameObject)GameObject.Instantiate(bossFightPrefab);
                    fightNode.transform.parent = m_mapNodes[i];
                    // Boss nodes sit 1.2 units above their slot; every other node sits 0.75 units
                    // above.
                    fightNode.transform.localPosition = new Vector3(0.0f, 1.2f, 0.0f);
                    break;
            }
            fightNode.transform.localRotation = Quaternion.identity;

            SetNodeStates(fightNode, i);
        }
    }

    //method to set states of nodes
    private void SetNodeStates(GameObject obj, int index)
    {
        // Fight Button
        UIButton fightButton = obj.transform.Find("fight_button").GetComponent<UIButton>();
        // Every progression node shares one delegate, which tells the nodes apart by reading the
        // level-number label set below.
        fightButton.SetValueChangedDelegate(ProgressionNodeButtonDelegate);

        // set the boss image
        GameObject bossBonusObject = null;
        eFightType fightType = MapScreenManager.Instance.MapDataList[index].FightType;
        if (fightType == eFightType.BOSS)
        {
            string bossName = MapScreenManager.Instance.MapDataList[index].BossName;
            // Boss nodes load their face texture and its _AlphaTex from boss/map/ under the boss
            // name. Only boss nodes have a bonus child, so bossBonusObject stays null for the
            // others.
            fightButton.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("boss/map/" + bossName);
            fightButton.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("boss/map/" + bossName + "_Alpha"));
            bossBonusObject = obj.transform.Find("fight_button/bonus").gameObject;
        }

        // Star Progress
        UIProgressBar star = obj.transform.Find("fight_button/star").GetComponent<UIProgressBar>();

        // Level Num
        SpriteText levelNum = obj.transform.Find("levelnum_bg/levelnum").GetComponent<SpriteText>();

        // Level Num Set Text
        levelNum.text = MapScreenManager.Instance.MapDataList[index].LevelNumber.ToString();

        int currentNodeIndex = PlayerProgression.Instance.CurrentProgressionLevel;

		// The cleared-boss count is clamped to the last bonus entry. If the list held 12 entries
		// and the count were 12, it would become 11, so the next line never indexes past the end.
		if (PlayerProgression.Instance.ClearedBossCount >= MapScreenManager.Instance.BossBonusDataList.Count)
		{
			PlayerProgression.Instance.ClearedBossCount = MapScreenManager.Instance.BossBonusDataList.Count - 1;
		}
        int bossBonusLevel = MapScreenManager.Instance.BossBonusDataList[PlayerProgression.Instance.ClearedBossCount].LevelNumber;

        // Nodes before the next boss-bonus level are sorted by the current level: played nodes
        // show their stars, the current node is the one that pulses, and later nodes are hidden.
        // Boss nodes that were already passed get a BossID but keep their bonus hidden.
        if (index < bossBonusLevel)
        {
            //before boss fight bonus
            if (index < currentNodeIndex)
            {
                //done fights in map
                // Set Fight Star Count
                int starCount = PlayerProgression.Instance.GetStarCount(index);
                star.Value = (float)starCount / 3.0f;
                if (bossBonusObject != null)
                {
                    BonusRewardSystem b = bossBonusObject.AddComponent<BonusRewardSystem>();
                    b.BossID = m_iBossID;
                    m_iBossID++;
                    bossBonusObject.SetActive(false);
                }
            }
            else if (index == currentNodeIndex)
            {
                //current node 
                star.gameObject.SetActive(false);

                m_currentLevelNodeButton = fightButton;
                Animation levelAnimation = m_currentLevelNodeButton.GetComponent<Animation>();
                if (FTUE.Instance.IsFTUEComplete == true)
                {
                    levelAnimation.playAutomatically = true;
                    levelAnimation.Play();
                }
            }
            else
            {
                //opening nodes
                fightButton.gameObject.SetActive(false);
                star.gameObject.SetActive(false);
            }
        }
        else if (index == bossBonusLevel)
        {
            //implementing the boss bonus
            if (index == currentNodeIndex)
            {
                int starCount = PlayerProgression.Instance.GetStarCount(index);
                if (starCount == 0)
                {
                    m_currentLevelNodeButton = fightButton;
                    Animation levelAnimation = m_currentLevelNodeButton.GetComponent<Animation>();
                    if (FTUE.Instance.IsFTUEComplete == true)
                    {
                        levelAnimation.playAutomatically = true;
                        levelAnimation.Play();
                    }
                    star.gameObject.SetActive(false);
                }
                else
                {
                    star.Value = (float)starCount / 3.0f;
                    BonusRewardSystem b1 = bossBonusObject.AddComponent<BonusRewardSystem>();
                    b1.BossID = m_iBossID;
                    m_iBossID++;
                    bossBonusObject.SetActive(false);
                    return;
                }

                star.Value = (float)starCount / 3.0f;
            }

            // For the pending boss, the node root becomes the live bonus node and its bonus child
            // gets the next BossID.
            m_currentBossBonusObject = m_mapNodes[bossBonusLevel].GetChild(0).gameObject;
            BonusRewardSystem b = bossBonusObject.AddComponent<BonusRewardSystem>();
            b.BossID = m_iBossID;
            m_iBossID++;

            // The bonus timer runs once the FTUE is complete, or once the FTUE has reached
            // INTRO_BOSS_BONUS or a later stage in enum order. If the timer has already run out,
            // the component is destroyed, the reward is saved under this BossID and the bonus is
            // hidden. Otherwise the timer display is refreshed.
            if (FTUE.Instance.IsFTUEComplete == true)
            {
                LeagueChampionShip lc = m_currentBossBonusObject.AddComponent<LeagueChampionShip>();
                if (lc.IsTimeOver() == true)
                {
                    Destroy(lc);
                    BonusRewardManager.Instance.SaveBonusReward(b.BossID);
                    bossBonusObject.SetActive(false);
                }
                else
                {
                    lc.UpdateTimer();
                }
            }
            else
            {
                if(FTUE.Instance.CurrentStageFTUE >= eFTUE_STAGE.INTRO_BOSS_BONUS)
                {
                    LeagueChampionShip lc = m_currentBossBonusObject.AddComponent<LeagueChampionShip>();
                    if (lc.IsTimeOver() == true)
                    {
                        Destroy(lc);
                        BonusRewardManager.Instance.SaveBonusReward(b.BossID);
                        bossBonusObject.SetActive(false);
                    }
                    else
                    {
                        lc.UpdateTimer();
                    }
                }
                else
                {
                    bossBonusObject.SetActive(false);
                }
            }

            star.gameObject.SetActive(false);
        }
        else
        {
            //rest all the nodes
            star.gameObject.SetActive(false);
            fightButton.gameObject.SetActive(false);

            if (bossBonusObject != null)
            {
                BonusRewardSystem b = bossBonusObject.AddComponent<BonusRewardSystem>();
                b.BossID = m_iBossID;
                m_iBossID++;
                bossBonusObject.SetActive(false);
            }
        }
    }

    public void UnlockAllNodeCheat()
    {
        // Worked example: at level 7 the target is 12, clamped to 1..slot count. The boss count
        // becomes (12 - 1) / 5 = 2, clamped to 0..11.
        int currentUnlockedNode = PlayerProgression.Instance.CurrentProgressionLevel;
        currentUnlockedNode = currentUnlockedNode + 5;
        currentUnlockedNode = Mathf.Clamp(currentUnlockedNode, 1, m_mapNodes.Count);

        int currentUnlockedBossCount = (currentUnlockedNode - 1) / 5;
        currentUnlockedBossCount = Mathf.Clamp(currentUnlockedBossCount, 0, 11);

        int i = PlayerProgression.Instance.CurrentProgressionLevel;
        // For each level i from the current one up to the target, minus one, SaveStarCount(3) is
        // called while SelectedProgressionLevel is i. With the example above, levels 7 to 11 are
        // filled and the loop exits with i = 12.
        for (; i < currentUnlockedNode; ++i)
        {
            PlayerProgression.Instance.SelectedProgressionLevel = i;
            PlayerProgression.Instance.SaveStarCount(3);
            PlayerProgression.Instance.CurrentProgressionLevel = i;
        }

        PlayerProgression.Instance.CurrentProgressionLevel = Mathf.Clamp(i, i, m_mapNodes.Count);
        PlayerProgression.Instance.ClearedBossCount = currentUnlockedBossCount;
    }

    public void StartCurrentBossBonusTimer()
    {
        // m_currentBossBonusObject must already be set by SetNodeStates. This adds a fresh
        // LeagueChampionShip timer, resets it and shows the bonus.
        GameObject bonusObj = m_currentBossBonusObject.transform.Find("fight_button/bonus").gameObject;
        bonusObj.SetActive(true);

        LeagueChampionShip lc = m_currentBossBonusObject.AddComponent<LeagueChampionShip>();
        lc.ResetBossTimer();
        lc.UpdateTimer();
    }

    //special case for the boss bonus reward..
    //it should not generate multiple boss bonus object when not reached..
    public void ActivateTillNextBoss()
    {
        // The old bonus is shut down first, so its BossID is recorded in BossBonusID before any
        // new bonus is set up.
        DeactivatePreviousBonus();

        // At or past the last map entry there is no next boss, so the cleared-boss count is left
        // unchanged.
        if (PlayerProgression.Instance.CurrentProgressionLevel >= MapScreenManager.Instance.MapDataList.Count - 1)
        {
            return;
        }

        int currentNodeIndex = PlayerProgression.Instance.CurrentProgressionLevel;
        // The cleared-boss count is advanced and clamped to the last bonus entry, as in
        // SetNodeStates.
        PlayerProgression.Instance.ClearedBossCount++;
        if (PlayerProgression.Instance.ClearedBossCount >= MapScreenManager.Instance.BossBonusDataList.Count)
        {
            PlayerProgression.Instance.ClearedBossCount = MapScreenManager.Instance.BossBonusDataList.Count - 1;
        }

        int bossBonusLevel = MapScreenManager.Instance.BossBonusDataList[PlayerProgression.Instance.ClearedBossCount].LevelNumber;

        // Every node from the current level up to the next boss is hidden and disabled, except the
        // boss node itself, which is shown and enabled; all their stars are hidden. With current
        // level 6 and the next boss at 10, nodes 6–9 are hidden and node 10 is shown.
        for (int i = currentNodeIndex; i <= bossBonusLevel; ++i)
        {
            GameObject node = m_mapNodes[i].GetChild(0).gameObject;
            UIButton fightButton = node.transform.Find("fight_button").GetComponent<UIButton>();
            UIProgressBar star = node.transform.Find("fight_button/star").GetComponent<UIProgressBar>();
            if (i == bossBonusLevel)
            {
                fightButton.gameObject.SetActive(true);
                fightButton.controlIsEnabled = true;
            }
            else
            {
                fightButton.gameObject.SetActive(false);
                fightButton.controlIsEnabled = false;
            }
            star.gameObject.SetActive(false);
        }

        GameObject bossBonusObj = m_mapNodes[bossBonusLevel].GetChild(0).Find("fight_button/bonus").gameObject;
        bossBonusObj.SetActive(true);

        // A new LeagueChampionShip is attached to the next boss node and its timer is reset, which
        // starts a new bonus window.
        m_currentBossBonusObject = m_mapNodes[bossBonusLevel].GetChild(0).gameObject;
        LeagueChampionShip lc = m_currentBossBonusObject.AddComponent<LeagueChampionShip>();
        lc.ResetBossTimer();
        lc.UpdateTimer();
    }

    //function to deactivate reward object if previous one acccepted
    private void DeactivatePreviousBonus()
    {
        // Does nothing when no bonus node was ever set.
        if (m_currentBossBonusObject == null)
        {
            return;
        }

        LeagueChampionShip lc = m_currentBossBonusObject.GetComponent<LeagueChampionShip>();
        if (lc != null)
        {
            Destroy(lc);
        }

        GameObject bossBonusObj = m_currentBossBonusObject.transform.Find("fight_button/bonus").gameObject;
        // The bonus child must carry the BonusRewardSystem that SetNodeStates added; its ID is
        // kept in BossBonusID for callers.
        BossBonusID = bossBonusObj.GetComponent<BonusRewardSystem>().BossID;
        bossBonusObj.SetActive(false);
    }
    public int BossBonusID { get; set; }

    public void SetPlayerImage(Texture2D texture)
    {
        m_playerImage.SetTexture(texture);
    }

    //node buttons delegate for opponent
    private void ProgressionNodeButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The static flag is cleared on every tap and set again below only when the tapped node
        // qualifies.
        m_canGiveBonusRewardToPlayer = false;

        //getting map data here
        string levelNumber = obj.transform.parent.Find("levelnum_bg/levelnum").GetComponent<SpriteText>().Text.Trim();
        int selectedLevel = int.Parse(levelNumber);
        PlayerProgression.Instance.SelectedProgressionLevel = selectedLevel;

        if (DontCheckBossFightCondition == false)
        {
            // Unless DontCheckBossFightCondition is set, tapping a node beyond the current level
            // shows that node's boss taunting the player and stops; the fight popup does not open.
            if (PlayerProgression.Instance.SelectedProgressionLevel > PlayerProgression.Instance.CurrentProgressionLevel)
            {
                string bossName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].BossName;
                // Support Notification
                NPCManager.ShowNPCSupportCharacter(GetTextById("npc_" + bossName + "_name"), GetTextById("npc_play_previos_fight_taunt"), bossName, InfoBubble.eCallOfAction.None, delegate()
                {
                    return;
                });

                return;
            }
        }

        //check for current fight
        if (MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType == eFightType.BOSS && m_currentBossBonusObject != null &&
            m_currentBossBonusObject.GetComponent<LeagueChampionShip>() != null)
        {
            m_canGiveBonusRewardToPlayer = true;
        }

        // The fight category is set before the popup opens, and friend info is requested after it
        // opens.
        Globals.FightCategory = eFightCategory.LEAGUE_FIGHT;
        MenuControllerObject.ShowPopupScreen("LeagueFightPopupScreen");

        //load the opponent generation function
        m_facebookOnMap.GetFriendInfo();
    }

    //node buttons delegate for tutorial
    private void TutorialNodeButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The tutorial is a fixed KO fight at level 0 in special_event_arena, with the tutorial AI
        // and one preset robot on each side.
        PlayerProgression.Instance.SelectedProgressionLevel = 0;

        Globals.FightCategory = eFightCategory.TUTORIAL_FIGHT;
        Globals.FightType = eFightType.KO;

        //setting the ai
        Globals.AIParameters.AIFile = "tutorial";
        Globals.AIParameters.SmartLevelUpPoints = 400;
        Globals.AIParameters.SmartLevelDownPoints = -400;

        // Both squads are cleared first, so no robots are left over from an earlier fight.
        Globals.PlayerSquad.Clear();
        Globals.OpponentSquad.Clear();

        Globals.PlayerSquad.Add(new RobotInfo("coyote_se", 10820f, 2820f, 5440f));
        Globals.OpponentSquad.Add(new RobotInfo("cleaver_se", 10500f, 2740f, 5280f));

        //setting the zone
        LoadLevel.NextLevel = "special_event_arena";

        // After the screen fades, the door closes, and the Loading scene is opened once the door
        // animation's duration has passed.
        MenuControllerObject.FadeIn(false, delegate()
        {
            CloseDoor();
        });
    }

    //function to show door
    private void CloseDoor()
    {
        // CloseTheDoor returns how long the door takes to close, and that duration is used as the
        // Invoke delay.
        float timer = DoorSlider.Instance.CloseTheDoor();

        //invoking the load screen
        Invoke("LoadGamePlay", timer);
    }

    /// <summary>
    /// Called by name through Invoke from CloseDoor.
    /// </summary>
    private void LoadGamePlay()
    {
        // Opens the Loading scene by name.
        Application.LoadLevel("Loading");
    }

    //delegates
    private void RobotButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "robots_drawer_screen", 0);

        MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    private void UpgradeButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "upgrade_screen", 0);

        MenuControllerObject.ShowMenuScreen("UpgradeScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    private void GallaryButtonDelegate(IUIObject obj)
    {
        // Plays the error sound rather than the menu sound, then opens the fight-mode popup.
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "comingsoon_screen", 0);

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ERROR"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShowPopupScreen("FightModePopup");
    }

    private void SupportCardButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "research_card_screen", 0);

        MenuControllerObject.ShowMenuScreen("SupportCardsScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    private void BackButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShowMenuScreen("GarageScreen");
    }

    private void QuickFightButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        // The category is set before the popup opens, so the popup sees the quick-fight category.
        Globals.FightCategory = eFightCategory.QUICK_FIGHT;
        MenuControllerObject.ShowPopupScreen("QuickFightPopup");
    }

    private void ExhibitionFightButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "map_screen", "exhibition_fight_screen", 0);

        Globals.FightCategory = eFightCategory.EXHIBITION_FIGHT;
        MenuControllerObject.ShowPopupScreen("ExhibitionFightPopup");
    }

    private void FacebookLoginDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "map_screen", "facebook", "map_fb_login", 0);

        // Login is attempted only on Wi-Fi/LAN or mobile data; otherwise a no-internet popup
        // appears, whose confirm button only plays a tap sound.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            FacebookScript.Instance.FacebookLogin();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, "OK", GenericPopup.PopupType.Confirm, delegate(string status)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
            }, false);
        }
    }

    //hit list
    private void HitListDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Opens the same drawer as ShowHitList.
        MenuControllerObject.ShowDrawerScreen("IntermediatePopUp");
    }

    public float GetPlayerImagePositionY
    {
        // Reads the local y of the marker, not its world y.
        get { return m_playerImage.transform.localPosition.y; }
    }

    //getter
    public List<Transform> MapNodeList
    {
        get { return m_mapNodes; }
    }

    public EventHandlerOnMap EventHandler
    {
        get { return m_eventHandler; }
    }

    /// <summary>
    /// Static-backed, so setting it through any MapScreen changes the value that every instance
    /// reads.
    /// </summary>
    public bool CanGiveBonusRewardToPlayer
    {
        get { return m_canGiveBonusRewardToPlayer; }
        set { m_canGiveBonusRewardToPlayer = value; }
    }

    public void SetMapPage(int pageIndex)
    {
        // Scrolling this way also fires PageChangeDelegate through the scroller's PageIndexChanged
        // event.
        mapScroller.ScrollMapToPage(pageIndex);
    }

    /// <summary>
    /// Public, and also called by name through Invoke in the INTRO_HIT_LIST stage.
    /// </summary>
    public void ShowHitList()
    {
        MenuControllerObject.ShowDrawerScreen("IntermediatePopUp");
    }
}
