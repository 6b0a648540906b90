/*
 * Runs a daily event. ReadWeekDaysEvents must be called first, since the constructor does nothing;
 * it restores a still-running event from CustomPlayerPref or assigns a new one. An assignment
 * lasts until the midnight after it was made, and UpdateAssignedEventStatus clears it and resets
 * the fight level once that passes. New events come from three types, skipping those in a stored
 * history kept as a count plus numbered keys. The history is cut back to the current event once it
 * holds three. Every assignment or restore loads the event's level list through ReadEventFile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventManager
{
    private const string Key_PlayedEventsCount = "PlayedEventCount";
    /// <summary>
    /// Prefix for numbered history keys, PlayedEvents_1 upward; their count is stored under
    /// Key_PlayedEventsCount.
    /// </summary>
    private const string Key_PlayedEvents = "PlayedEvents_";

    private const string Key_CurrentEvent = "CurrentEvent";
    private const string Key_EventAssigned = "EventAssigned";
    private const string Key_EventAssignedTime = "EventAssignedTime";    
    private const string Key_CurrentEventFightLevel = "CurrentEventFightLevel";

	/// <summary>
	/// Event types are drawn from 1 to m_iMaxEvents - 1, that is 1, 2 and 3.
	/// </summary>
	private const int m_iMaxEvents = 4;

    private static EventManager m_instance;

    private List<MapData> m_currentEventData = new List<MapData>();    
    private List<eEventType> m_totalEventsList;
    private List<eEventType> m_playedEventsList;

    private eEventType m_iCurrentEventFight;
    /// <summary>
    /// One-based index of the next fight within m_currentEventData.
    /// </summary>
    private int m_iCurrentEventFightLevel = 1;
    private DateTime m_endDayTime;

    private bool m_bIsEventAssigned;
    /// <summary>
    /// Held only in memory, so the dialogue can show again in each session.
    /// </summary>
    private bool m_isEventDialogueShown = false;
    private DateTime m_eventAssignedTime;

    private EventManager()
    {        
    }

    public void ReadWeekDaysEvents()
    {
        // The stored flag defaults to the field's current value, which is false for a fresh
        // instance.
        m_bIsEventAssigned = Convert.ToBoolean(CustomPlayerPref.GetInt(Key_EventAssigned, Convert.ToInt32(m_bIsEventAssigned)));
        GetEventAssignedTime();
        // Order matters: the assigned time must be loaded before the expiry check, and the expiry
        // check may clear the flag that the branch below tests.
        UpdateAssignedEventStatus();

        if (m_bIsEventAssigned)
        {
            string dayType = CustomPlayerPref.GetString(Key_CurrentEvent, string.Empty);

            if (!string.IsNullOrEmpty(dayType))
            {
                CurrentEventFight = (eEventType) Enum.Parse(typeof(eEventType), dayType);
            }           
            
            // Restoring a running event reloads its fight level and its map file; the event type
            // itself is not redrawn.
            m_iCurrentEventFightLevel = CustomPlayerPref.GetInt(Key_CurrentEventFightLevel, m_iCurrentEventFightLevel);            
            ReadEventFile();
        }
        else
        {
            if (!m_bIsEventAssigned)
            {
                // Passing 1 sets the end to the first midnight after now; the parameter is used
                // only when no history exists.
                AssignAnEvent(1);
				m_bIsEventAssigned = true;
                CustomPlayerPref.SetInt(Key_EventAssigned, Convert.ToInt32(m_bIsEventAssigned));
            }  
        }        
    }    

    private void AssignAnEvent(int day)
    {
        m_totalEventsList = new List<eEventType>();

        for (int i = 1; i < m_iMaxEvents; i++)
        {
            m_totalEventsList.Add((eEventType)i);
        }

        m_playedEventsList = new List<eEventType>();
        int playedEventsCount = CustomPlayerPref.GetInt(Key_PlayedEventsCount, 0);

        // With no history, any of the three types can be picked, and it becomes history entry 1.
        if (playedEventsCount == 0)
        {
            CurrentEventFight = (eEventType)UnityEngine.Random.Range(1, m_iMaxEvents);
            m_playedEventsList.Add(CurrentEventFight);

            CustomPlayerPref.SetInt(Key_PlayedEventsCount, m_playedEventsList.Count);
            CustomPlayerPref.SetString(Key_PlayedEvents + m_playedEventsList.Count, CurrentEventFight.ToString());
            CustomPlayerPref.SetString(Key_EventAssignedTime, System.DateTime.Now.ToString());

            m_eventAssignedTime = System.DateTime.Now;
            m_endDayTime = m_eventAssignedTime.AddDays(day).Date;
            ReadEventFile();
        }
        else
        {
            // History keys are read from 1 to count, and duplicates are dropped so each type
            // counts once.
            for (int i = 0; i < playedEventsCount; i++)
            {
                string eventOfDay = CustomPlayerPref.GetString(Key_PlayedEvents + (i + 1), string.Empty);
                if (!string.IsNullOrEmpty(eventOfDay))
                {
                    eEventType dayType = (eEventType)Enum.Parse(typeof(eEventType), eventOfDay);
                    if (!m_playedEventsList.Contains(dayType))
                    {
                        m_playedEventsList.Add(dayType);
                    }
                }
            }
            ReturnRandomEventFight();
        }
    }

    /// <summary>
    /// Draws a random remaining type; if that type was already played, it is removed from
    /// m_totalEventsList and the draw repeats on what is left. Example: with history {2} and list
    /// {1, 2, 3}, index 1 hits 2, which is removed, and the next draw picks 1 or 3.
    /// </summary>
    private void ReturnRandomEventFight()
    {
        int index = UnityEngine.Random.Range(0, m_totalEventsList.Count);

        if (m_playedEventsList.Contains(m_totalEventsList[index]))
        {
            m_totalEventsList.Remove(m_totalEventsList[index]);
            ReturnRandomEventFight();
        }
        else
        {
            CurrentEventFight = m_totalEventsList[index];
            m_playedEventsList.Add(CurrentEventFight);

            CustomPlayerPref.SetInt(Key_PlayedEventsCount, m_playedEventsList.Count);
            CustomPlayerPref.SetString(Key_PlayedEvents + m_playedEventsList.Count, CurrentEventFight.ToString());
            CustomPlayerPref.SetString(Key_EventAssignedTime, System.DateTime.Now.ToString());

            m_eventAssignedTime = System.DateTime.Now;
            m_endDayTime = m_eventAssignedTime.AddDays(1).Date;
            ReadEventFile();

            // After three events the cycle starts over, with today's event recorded as the only
            // played one so the next draw avoids it.
            if (m_playedEventsList.Count >= 3)
            {
                ResetKeys();
            }
        }
    }

    private void ResetKeys()
    {
        // Numbered keys 1 to 3 are deleted, then the current event is written back as entry 1.
        m_playedEventsList = new List<eEventType>();
        CustomPlayerPref.SetInt(Key_PlayedEventsCount, 0);

        for (int i = 1; i < m_iMaxEvents; i++)
        {
            CustomPlayerPref.DeleteKey(Key_PlayedEvents + i);
        }

        m_playedEventsList.Add(CurrentEventFight);
        CustomPlayerPref.SetInt(Key_PlayedEventsCount, m_playedEventsList.Count);
        CustomPlayerPref.SetString(Key_PlayedEvents + m_playedEventsList.Count, CurrentEventFight.ToString());
    }

    private void GetEventAssignedTime()
    {
        if (m_bIsEventAssigned)
        {
            string assignedTime = CustomPlayerPref.GetString(Key_EventAssignedTime, string.Empty);

            if (!string.IsNullOrEmpty(assignedTime))
            {
                // If parsing fails, TryParse leaves DateTime.MinValue, whose next midnight has
                // long passed, so the event is treated as expired.
                DateTime.TryParse(assignedTime, out m_eventAssignedTime);
                m_endDayTime = m_eventAssignedTime.AddDays(1).Date;
            }
        }
    }

    /// <summary>
    /// Returns the time left for an assigned event: zero when none is assigned, and zero or
    /// negative once expired. Expiry clears the stored flag and puts the fight level back at 1.
    /// </summary>
    public TimeSpan UpdateAssignedEventStatus()
    {
        TimeSpan timeLeft = new TimeSpan();
        if (m_bIsEventAssigned)
        {
            timeLeft = m_endDayTime - DateTime.Now;
            if (timeLeft.TotalSeconds <= 0)
            {
				m_bIsEventAssigned = false;
                CustomPlayerPref.SetInt(Key_EventAssigned, Convert.ToInt32(m_bIsEventAssigned));
                CurrentEventFightLevel = 1;
            }
        }
        return timeLeft;
    }

    /// <summary>
    /// True if the player owns any robot of the tier matching the generation; a generation outside
    /// G_I to G_IV leaves the list empty and gives false.
    /// </summary>
    private bool IsRobotOwned(eGenerationType genType)
    {
        bool isOwned = false;
        List<string> tierRobots = new List<string>();

        switch (genType)
        {
            case eGenerationType.G_I:
                tierRobots = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_I];
                break;
            case eGenerationType.G_II:
                tierRobots = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_II];
                break;
            case eGenerationType.G_III:
                tierRobots = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_III];
                break;
            case eGenerationType.G_IV:
                tierRobots = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_IV];
                break;
        }

        foreach (string robot in tierRobots)
        {
            if (UserData.Instance.OwnedRobots.Contains(robot))
            {
                isOwned = true;
                break;
            }
        }

        return isOwned;
    }    

    private void ReadEventFile()
    {
        string fileName;
        eGenerationType gen = PlayerGeneration.Instance.PlayerCurrentGen;
        // A player who owns no robot of the current generation's tier gets the previous
        // generation's file, never lower than G_I; for example, G_III without an owned TIER_III
        // robot loads a G_II file.
        if (IsRobotOwned(gen))
        {
            // The file name joins the generation and event enum names with an underscore, for
            // example G_II_ followed by the event type's name.
            fileName = gen + "_" + CurrentEventFight;
        }
        else
        {
            if (gen != eGenerationType.G_I)
            {
                gen = gen - 1;
            }
            fileName = gen + "_" + CurrentEventFight;
        }

        CurrentEventFileName = fileName;
        // The level list is rebuilt from scratch on each load.
        m_currentEventData = new List<MapData>();
        
		TextAsset textAsset = (TextAsset) Resources.Load("data/map/" + fileName);        
        string[] objData = textAsset.text.Split('\n');

        foreach (string line in objData)
        {
            // Lines holding # anywhere, or only whitespace, are skipped.
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
            {
                continue; 
            }

            // Expects 15 comma-separated columns: level, fight type, boss, owner, fight time,
            // opponent, health, light and heavy damage, win and lose rewards, arena, AI file, and
            // smart level up and down points.
            string[] list = line.Split(',');

            int lvno = int.Parse(list[0].Trim());
            eFightType type = (eFightType) Enum.Parse(typeof(eFightType), list[1].ToUpper().Trim());
            string bossName = list[2].Trim();
            string ownerName = list[3].Trim();
            // Invariant culture keeps a dot as the decimal separator whatever the device locale.
            float fightTime = float.Parse(list[4].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            string opponentName = list[5].Trim();
            float health = float.Parse(list[6].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            float light = float.Parse(list[7].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            float heavy = float.Parse(list[8].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            int fightReward = int.Parse(list[9].Trim());
            int loseReward = int.Parse(list[10].Trim());
            string arena = list[11].Trim();
            string aifile = list[12].Trim();
            int smartLevelUpPoints = int.Parse(list[13].Trim());
            int smartLevelDownPoints = int.Parse(list[14].Trim());

            // Full-star and replay rewards are fixed at 0 and the taunt id is left empty for event
            // fights.
            MapData mapData = new MapData(lvno, type, bossName, ownerName, fightTime, opponentName, health, light, heavy,
                fightReward, 0, 0, loseReward, arena, aifile, smartLevelUpPoints, smartLevelDownPoints, string.Empty);
            m_currentEventData.Add(mapData);
        }
    }

    public bool CanShowEventDialoge()
    {
        // Returns true at most once per instance, and only at the first fight of an assigned
        // event.
        if (IsEventAssigned && CurrentEventFightLevel == 1 && !m_isEventDialogueShown)
        {
            m_isEventDialogueShown = true;
            return true;
        }
        return false;
    }

    public static EventManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new EventManager();
            }
            return m_instance;
        }
    }

    public eEventType CurrentEventFight
    {
        get
        {
            return m_iCurrentEventFight;
        }
        set
        {
            m_iCurrentEventFight = value;
            // Each change is persisted, so ReadWeekDaysEvents can restore it by name.
            CustomPlayerPref.SetString(Key_CurrentEvent, m_iCurrentEventFight.ToString());
        }
    }

    public bool IsAllFightCompletes
    {
        get
        {
            // Levels are one-based, so with 5 entries the event is done once the level reaches 6.
            if (CurrentEventFightLevel > CurrentEventDataList.Count)
            {
                return true;
            }
            return false;
        }
    }    

    public int CurrentEventFightLevel
    {
        get
        {
            return m_iCurrentEventFightLevel;
        }
        set
        {
            m_iCurrentEventFightLevel = value;
            // Persisted so a restored event resumes at the same fight.
            CustomPlayerPref.SetInt(Key_CurrentEventFightLevel, m_iCurrentEventFightLevel);
        }
    }

    public bool IsEventAssigned
    {
        get
        {
            return m_bIsEventAssigned;
        }
	}
    
    public List<MapData> CurrentEventDataList
    {
        get
        {
            return m_currentEventData;
        }
    }

    public string CurrentEventFileName { get; set; }
    public float EventPositionY { get; set; }   
}
