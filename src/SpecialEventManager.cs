/*
 * Finds which special event, if any, is active today and loads its stages. Construction on first
 * Instance access runs three steps in order: close out a recorded event whose last day has passed,
 * scan the event list for a row whose dates cover today, and, only if one is found, parse that
 * event's map file into MapData. Progress is a saved fight level plus a saved finished flag. A
 * countdown to the midnight after the end date sets IsTimeOver.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class SpecialEventManager 
{
    private const string Key_CurrentEventFightLevel = "CurrentSpecialEventFightLevel";
    private const string Key_PreviousEventLastDayTime = "PreviousEventLastDayTime";
    private const string Key_IsChristmasEventFinished = "ChristmasEventFinished";

    private static SpecialEventManager m_instance;
    private SpecialEventData m_specialEvent;
    private DateTime m_endDayTime;
    private string m_previousEventLastDayTime;
    private bool m_bIsTimeOver;

    private int m_iCurrentEventFightLevel = 1;
    private List<MapData> m_currentEventData = new List<MapData>();

    SpecialEventManager()
    {
        // Must run before ReadCurrentEvent, which overwrites the stored last-day key with the
        // active event's end date.
        CheckForPreviousEvent();
        ReadCurrentEvent();
        if (m_specialEvent != null)
            ReadMapData();
    }

    /// <summary>
    /// The stored value is the last event's end date, and the event ends at the following midnight.
    /// For an end date of 31 Dec, the remaining time reaches zero at 1 Jan 00:00; from then on the
    /// flag is set, the level returns to 1 and the key is cleared, so this happens once. Unparsable
    /// text becomes DateTime.MinValue and counts as long past.
    /// </summary>
    private void CheckForPreviousEvent()
    {
        string previousEventLastDayTime = CustomPlayerPref.GetString(Key_PreviousEventLastDayTime, string.Empty);
        if (string.IsNullOrEmpty(previousEventLastDayTime))
            return;
        DateTime previousEventLastDay;
        DateTime.TryParse(previousEventLastDayTime, out previousEventLastDay);
        TimeSpan remainingTime;
        remainingTime = new TimeSpan();
        remainingTime = previousEventLastDay.AddDays(1) - DateTime.Now;
        if (remainingTime.TotalSeconds <= 0)
        {
            IsChristmasEventFinished = true;
            CurrentEventFightLevel = 1;
            CustomPlayerPref.SetString(Key_PreviousEventLastDayTime, string.Empty);
        }
    }

    private void ReadCurrentEvent()
    {
        m_bIsTimeOver = false;

        TextAsset specialEventFileList = (TextAsset)Resources.Load("data/special_event_list");
        string[] specialEventData = specialEventFileList.text.Split('\n');

        foreach (string s in specialEventData)
        {
            // A line containing # anywhere, not only at its start, is skipped, as are blank lines.
            if (s.Contains("#") || string.IsNullOrEmpty(s.Trim()))
                continue;

            string[] specialEventMapFile = s.Split(',');

            string eventName = specialEventMapFile[0].Trim();
            string startDate = specialEventMapFile[1].Trim();
            string endDate = specialEventMapFile[2].Trim();
            string reward = specialEventMapFile[3].Trim();
            // A row with fewer than six fields, or a type that is not an eRewardType name after
            // upper-casing, throws here.
            eRewardType alternateRewardType = (eRewardType)Enum.Parse(typeof(eRewardType), specialEventMapFile[4].ToUpper().Trim());
            int alternateRewardAmount = Convert.ToInt32(specialEventMapFile[5].Trim());

            DateTime eventStartDate;
            DateTime.TryParse(startDate, out eventStartDate);
            DateTime eventEndDate;
            DateTime.TryParse(endDate, out eventEndDate);

            // Both bounds include their day, so an event from 20 to 26 Dec is active on each of
            // those days. An unreadable end date parses to MinValue and excludes the row.
            if (DateTime.Now.Date < eventStartDate) continue;
            if (DateTime.Now.Date > eventEndDate) continue;

            // The first covering row wins; the saved fight level is loaded only when an event is
            // active, and the level is reset to 1 when none is.
            m_specialEvent = new SpecialEventData(eventName, startDate, endDate, reward, alternateRewardType, alternateRewardAmount);
            m_iCurrentEventFightLevel = CustomPlayerPref.GetInt(Key_CurrentEventFightLevel, m_iCurrentEventFightLevel);
            CustomPlayerPref.SetString(Key_PreviousEventLastDayTime, eventEndDate.ToString());
            m_endDayTime = eventEndDate.AddDays(1).Date;
            return;
        }
        CurrentEventFightLevel = 1;
    }

    private void ReadMapData()
    {
        TextAsset specialEventMapFile = (TextAsset)Resources.Load("data/map/" + m_specialEvent.EventName);
        string[] specialEventMapData = specialEventMapFile.text.Split('\n');

        foreach(string s in specialEventMapData)
        {
            if (s.Contains("#") || string.IsNullOrEmpty(s.Trim()))
                continue;

            string[] stageData = s.Split(',');

            int level = int.Parse(stageData[0].Trim());
            eFightType fightType = (eFightType)Enum.Parse(typeof(eFightType), stageData[1].ToUpper().Trim());
            string guard = stageData[2].Trim();
            string rProtector = stageData[3].Trim();
            // Floats use the invariant culture, so a dot is the decimal separator on any device
            // locale.
            float basePrice = float.Parse(stageData[4].Trim(), CultureInfo.InvariantCulture);
            string reward = stageData[5].Trim();
            float rPricePercent = float.Parse(stageData[6].Trim(), CultureInfo.InvariantCulture);
            float protectorHealth = float.Parse(stageData[7].Trim(), CultureInfo.InvariantCulture);
            float protectorPower = float.Parse(stageData[8].Trim(), CultureInfo.InvariantCulture);
            int xp = int.Parse(stageData[9].Trim());
            int incrementFolks = int.Parse(stageData[10].Trim());
            string terrainName = stageData[11].Trim();
            string background = stageData[12].Trim();
            int bgTag = int.Parse(stageData[13].Trim());
            int trapCount = int.Parse(stageData[14].Trim());

            MapData mapData = new MapData(level,
                                           fightType,
                                           guard,
                                           rProtector,
                                           basePrice,
                                           reward,
                                           rPricePercent,//Artifact Reward Percent
                                           protectorHealth,
                                           protectorPower,
                                           xp,
                                           0,
                                           0,
                                           incrementFolks,
                                           terrainName,
                                           background,
                                           bgTag,
                                           trapCount,
                                           string.Empty);
            m_currentEventData.Add(mapData);
        }
    }

    /// <summary>
    /// Returns the time until the midnight after the end date; with an end date of the 25th, at
    /// 18:00 on the 25th it returns 6 hours. At zero or below it sets IsTimeOver, and nothing here
    /// clears it. With no event, the end time is MinValue, so the result is negative at once.
    /// </summary>
    public TimeSpan UpdateSpecialEvnetStatus()
    {
        TimeSpan remainingTime;
        remainingTime = new TimeSpan();
        remainingTime = m_endDayTime - DateTime.Now;
        if (remainingTime.TotalSeconds <= 0)
        {
            IsTimeOver = true;
        }
        return remainingTime;
    }

    public static SpecialEventManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SpecialEventManager();
            }
            return m_instance;
        }
    }

    public SpecialEventData SpecialEvent
    {
        get
        {
            return m_specialEvent;
        }
    }

    public bool IsSpecialEventGoingOn
    {
        get
        {
            if (m_specialEvent != null)
                return true;
            else
                return false;
        }
    }

    public List<MapData> CurrentEventDataList
    {
        get
        {
            return m_currentEventData;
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
            CustomPlayerPref.SetInt(Key_CurrentEventFightLevel, m_iCurrentEventFightLevel);
        }
    }

    public bool IsTimeOver
    {
        get
        {
            return m_bIsTimeOver;
        }
        set
        {
            m_bIsTimeOver = value;
        }
    }

    /// <summary>
    /// Reading this can write: the flag is saved as true once the level exceeds the stage count, so
    /// with 10 stages, level 11 finishes. With no event loaded the list is empty, so level 1
    /// already exceeds 0.
    /// </summary>
    public bool IsEventFinish
    {
        get
        {
            if (CurrentEventFightLevel > CurrentEventDataList.Count || IsChristmasEventFinished == true)
            {
                IsChristmasEventFinished = true;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Not cached: every read goes to CustomPlayerPref, where the flag is stored as 0 or 1 and
    /// defaults to false.
    /// </summary>
    public bool IsChristmasEventFinished
    {
        get
        {
            int boolVal = CustomPlayerPref.GetInt(Key_IsChristmasEventFinished, Convert.ToInt32(false));
            return Convert.ToBoolean(boolVal);
        }
        set
        {
            CustomPlayerPref.SetInt(Key_IsChristmasEventFinished, Convert.ToInt32(value));
        }
    }
}
