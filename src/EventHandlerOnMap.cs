/*
 * Owns the map's event buttons and restriction nodes. GetAllHandler finds and wires the buttons
 * and reads the week's events, so it has to run before ShowScreen, which decides which buttons are
 * visible. Update keeps the special-event countdown running and hides that button when time runs
 * out. Every button ends in OpenFightPopup, which stores the fight category in Globals before
 * opening the popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The event entry points on the map screen: the daily event button, the special (seasonal) event
/// button, the exhibition fight button and one node per restriction fight. Each sets
/// Globals.FightCategory and opens the matching fight popup.
/// </summary>
public class EventHandlerOnMap : MenuBaseScreen
{
    private EventButtonInfo m_eventButtonInfo;
    private UIButton m_eventButton;
    private UIButton m_specialEventButton;
    private SpriteText m_specialEventTime;
    private SpriteText m_specialEventProgress;
    private UIButton m_exhibitionButton;
    private List<UIButton> m_restrictionNodes = new List<UIButton>();

    public RestrictionModeManager RestrictionFightManager
    {
        // GetComponent runs on each access, so the RestrictionModeManager is expected on this same
        // object.
        get { return GetComponent<RestrictionModeManager>(); }
    }

    protected override void Update()
    {
        base.Update();

        // The null check covers frames before GetAllHandler has found the button. The countdown
        // runs only while the button is active in the hierarchy.
        if (m_specialEventButton != null && m_specialEventButton.gameObject.activeInHierarchy)
        {
            // The remaining time is taken from UpdateSpecialEvnetStatus each frame. At 0 seconds
            // or less, the button hides itself.
            int seconds = (int)SpecialEventManager.Instance.UpdateSpecialEvnetStatus().TotalSeconds;
            m_specialEventTime.Text = Utility.FormatTime(seconds);
            if (seconds <= 0)
            {
                m_specialEventButton.gameObject.SetActive(false);
            }
        }
    }

    public void GetAllHandler()
    {
        m_eventButton = transform.Find("BR/event_button").GetComponent<UIButton>();
        m_eventButtonInfo = m_eventButton.GetComponent<EventButtonInfo>();
        m_specialEventButton = transform.Find("BR/special_event_button").GetComponent<UIButton>();
        m_specialEventTime = transform.Find("BR/special_event_button/event_time").GetComponent<SpriteText>();
        m_specialEventProgress = transform.Find("BR/special_event_button/event_progress").GetComponent<SpriteText>();
        m_exhibitionButton = transform.Find("BR/exhibition_button").GetComponent<UIButton>();

        m_eventButton.SetValueChangedDelegate(EventButtonDelegate);
        m_specialEventButton.SetValueChangedDelegate(SpecialEventButtonDelegate);
        m_exhibitionButton.SetValueChangedDelegate(ExhibitionButtonDelegate);

        EventManager.Instance.ReadWeekDaysEvents();
    }

    public void ShowScreen()
    {
        m_eventButtonInfo.ShowEvent();

        SpecialEventManager.Instance.UpdateSpecialEvnetStatus();
        // The special button needs a finished FTUE and a running event that is neither finished
        // nor out of time.
        m_specialEventButton.gameObject.SetActive(FTUE.Instance.IsFTUEComplete && SpecialEventManager.Instance.IsSpecialEventGoingOn &&
            !SpecialEventManager.Instance.IsEventFinish && !SpecialEventManager.Instance.IsTimeOver);

        EnableExhibionEvent(FTUE.Instance.IsFTUEComplete);
        ActivateRestrictionNodes();
    }

    public void SetEventData(int pageIndex)
    {
        if (m_eventButton.gameObject.activeSelf)
        {
            m_eventButtonInfo.UpdateInfo();
        }
    }

    public void SetSpecialEventData(int pageIndex)
    {
        if (SpecialEventManager.Instance.IsSpecialEventGoingOn)
        {
            // Progress is fights won over fights in the event: at CurrentEventFightLevel 4 in a
            // 10-fight event it reads "3/10".
            m_specialEventProgress.Text = string.Format("{0}/{1}", SpecialEventManager.Instance.CurrentEventFightLevel - 1, SpecialEventManager.Instance.CurrentEventDataList.Count);
        }
    }

    public void EnableExhibionEvent(bool enable)
    {
        m_exhibitionButton.gameObject.SetActive(enable);
    }

    // Called after RestrictionModeManager.UnlockRobotFights has read the unlocked fights.
    public void CheckRestrictionEvents()
    {
        ActivateRestrictionNodes();
    }

    // A restriction node shows once the league is past its level, until all its fights are won.
    public void ActivateRestrictionNodes()
    {
        RestrictionModeManager manager = RestrictionFightManager;
        // One node is handled per entry of ConditionList; nodes are named node_1, node_2 and so
        // on.
        for (int i = 0; i < manager.ConditionList.Count; i++)
        {
            // A node is looked up the first time its index is reached and appended in order, so
            // list index i always matches condition i. RestrictionNodeDelegate relies on this
            // match.
            if (i == m_restrictionNodes.Count)
            {
                UIButton node = transform.Find("BC/map/map_areas/restriction_nodes/node_" + (i + 1)).GetComponent<UIButton>();
                node.SetValueChangedDelegate(RestrictionNodeDelegate);
                m_restrictionNodes.Add(node);
            }

            // For example, a condition at level 4 unlocks once progression reaches 5. The index
            // check keeps conditions that have no fight data locked.
            bool unlocked = PlayerProgression.Instance.CurrentProgressionLevel > manager.ConditionList[i].LevelNumber && i < manager.FightsDataList.Count;
            // Because && short-circuits, FightsDataList[i] is read only when unlocked is true,
            // which already ensures i is in range. A node hides once its current fight number
            // reaches its total fights.
            m_restrictionNodes[i].gameObject.SetActive(unlocked && manager.GetCurrentFightNumber(i) < manager.FightsDataList[i].TotalFights);
        }
    }

    public void UpdateEventFightInfo()
    {
        m_eventButtonInfo.UpdateInfo();
    }

    #region UI EVENT

    private void EventButtonDelegate(IUIObject obj)
    {
        OpenFightPopup(eFightCategory.EVENT_FIGHT, "EventFightPopup");
    }

    private void SpecialEventButtonDelegate(IUIObject obj)
    {
        OpenFightPopup(eFightCategory.SPECIAL_EVENT_FIGHT, "SpecialEventFightPopup");
    }

    private void ExhibitionButtonDelegate(IUIObject obj)
    {
        OpenFightPopup(eFightCategory.EXHIBITION_FIGHT, "ExhibitionFightPopup");
    }

    private void RestrictionNodeDelegate(IUIObject obj)
    {
        // The tapped node's list position becomes the selected restriction index, which
        // EventRewardScreen later reads.
        Globals.SelectedRestrictionFight = m_restrictionNodes.IndexOf(obj.gameObject.GetComponent<UIButton>());
        OpenFightPopup(eFightCategory.RESTRICTION_FIGHT, "RestrictionFightPopUp");
    }

    private void OpenFightPopup(eFightCategory category, string popupName)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        // The category is stored before the popup is shown; EventRewardScreen, for one, branches
        // on it.
        Globals.FightCategory = category;
        MenuControllerObject.ShowPopupScreen(popupName);
    }

    #endregion
}
