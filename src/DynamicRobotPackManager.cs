/*
 * Keeps a daily offer of two robots. On construction, the lazily built singleton reads the last
 * saved check time and takes the offer's end as the midnight after it. It then either draws two
 * new robots or reloads the two stored ones, and then prices the pack. Both robot names and the
 * check time go through CustomPlayerPref, so they outlive a session. GetRobotProbability does the
 * drawing: it rolls against cumulative bands that choose a tier list, and it skips robots the
 * player owns or already got in this offer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DynamicRobotPackManager
{
    public const string ProductID = "ironkill.dynamicrobotpack";

    /// <summary>
    /// The robots' combined gem value is measured against this price when GetOfferPercentage
    /// derives the discount.
    /// </summary>
    private const float FIXED_DEAL_PRICE = 10f;

    private static DynamicRobotPackManager m_instance;

    /// <summary>
    /// Storage keys for the two chosen robot names and the time of the last check.
    /// </summary>
    private string KEY_DYNAMIC_ROBOT_ONE = "dynamic_robot_one";
    private string KEY_DYNAMIC_ROBOT_TWO = "dynamic_robot_two";
    private string Key_DYNAMIC_OFFER_TIME = "dynamic_offer_time";
    
    private string m_strRobotOne = string.Empty;
    private string m_strRobotTwo = string.Empty;
    /// <summary>
    /// m_savedTime is the last check time read back from storage; m_maxTime is the midnight that
    /// ends the current offer.
    /// </summary>
    private DateTime m_savedTime;
    private DateTime m_maxTime;
    private int m_iOfferPercentage;
    /// <summary>
    /// Cumulative roll thresholds for GetRobotProbability: a roll of 1 to 100 at or under entry 0
    /// uses the player's tier, at or under entry 1 uses TIER_II, at or under entry 2 uses TIER_III,
    /// and anything higher uses TIER_IV. With {0, 0, 100}, every roll lands in the TIER_III band.
    /// </summary>
    private int[] robotOneProbability = { 0, 0, 100};
    /// <summary>
    /// All zeros, so every roll for the second robot passes every threshold and falls to the
    /// TIER_IV band.
    /// </summary>
    private int[] robotTwoProbability = new int[3];

    private DynamicRobotPackManager()
    {
        // Robots must be resolved before the percentage, since GetOfferPercentage reads RobotOne
        // and RobotTwo.
        CheckDynamicRobot();
        OfferPercentage = GetOfferPercentage();
    }

    public static DynamicRobotPackManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new DynamicRobotPackManager();
            }
            return m_instance;
        }
    }

    public string RobotOne
    {
        get
        {
            return m_strRobotOne;
        }
        set
        {
            m_strRobotOne = value;
            // Each assignment is written straight to storage, including the empty resets made at
            // the start of a new draw.
            CustomPlayerPref.SetString(KEY_DYNAMIC_ROBOT_ONE, m_strRobotOne);
        }
    }

    public string RobotTwo
    {
        get
        {
            return m_strRobotTwo;
        }
        set
        {
            m_strRobotTwo = value;
            CustomPlayerPref.SetString(KEY_DYNAMIC_ROBOT_TWO, m_strRobotTwo);
        }
    }

    /// <summary>
    /// False when a draw found no robot or when the player owns both saved robots.
    /// </summary>
    public bool IsPackAvailable
    {
        get;
        set;
    }

    public int OfferPercentage
    {
        get
        {
            return m_iOfferPercentage;
        }
        set
        {
            m_iOfferPercentage = value;
        }
    }

    private void CheckDynamicRobot()
    {
        // On first run the default is now, so the offer counts as running; AssignSavedDynamicRobot
        // then finds no stored names and falls through to a new draw. If parsing fails,
        // m_savedTime stays DateTime.MinValue and the offer counts as expired.
        string savedTime = CustomPlayerPref.GetString(Key_DYNAMIC_OFFER_TIME, DateTime.Now.ToString());
        DateTime.TryParse(savedTime, out m_savedTime);
        // AddDays(1).Date gives the next midnight: a check at 15:30 ends at 00:00 the following
        // day.
        m_maxTime = m_savedTime.AddDays(1).Date;

        TimeSpan offerEndTime = new TimeSpan();
        offerEndTime = m_maxTime - DateTime.Now; // time left for offer
        if (offerEndTime.TotalSeconds <= 0)
        {
            AssignNewDynamicRobot();
        }
        else
        {
            AssignSavedDynamicRobot();
        }
        // The check time is saved as now on every construction, so the next launch measures its
        // midnight from this run.
        CustomPlayerPref.SetString(Key_DYNAMIC_OFFER_TIME, DateTime.Now.ToString());
    }

    /// <summary>
    /// Goes negative once m_maxTime has passed; nothing here redraws the offer.
    /// </summary>
    public TimeSpan UpdateTime()
    {
        return m_maxTime - DateTime.Now;
    }

    private void AssignNewDynamicRobot()
    {
        m_maxTime = DateTime.Now.AddDays(1).Date;
        
        // TIER_I players are treated as TIER_II, so the player's-tier band never draws from
        // TIER_I.
        eTierType tier = PlayerProgression.Instance.GetPlayerTier;
        if (tier == eTierType.TIER_I)
        {
            tier = eTierType.TIER_II;
        }

        // Reset saved robot cards
        RobotOne = string.Empty;
        // Clearing first keeps the previous offer's names out of the exclusion checks in
        // GetRobotProbability. Because the setters persist, a failed draw leaves empty stored
        // names, which make the next load draw again.
        RobotTwo = string.Empty;

        RobotOne = GetRobotProbability(tier, 1, robotOneProbability);
        if (string.IsNullOrEmpty(RobotOne))
        {
            IsPackAvailable = false;
            return;
        }

        // RobotOne is already set here, so the second draw excludes it.
        RobotTwo = GetRobotProbability(tier, 1, robotTwoProbability);
        if (string.IsNullOrEmpty(RobotTwo))
        {
            IsPackAvailable = false;
            return;
        }
        // The notification and the impression event happen only when both robots were found.
        ScheduleNotification();
        IsPackAvailable = true;
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("Dynamic_robotpack_impression_v2", RobotOne, RobotTwo, 0);
    }

    private void AssignSavedDynamicRobot()
    {
        RobotOne = CustomPlayerPref.GetString(KEY_DYNAMIC_ROBOT_ONE, string.Empty);
        RobotTwo = CustomPlayerPref.GetString(KEY_DYNAMIC_ROBOT_TWO, string.Empty);

        // If either name is missing, a fresh draw runs, which also moves the end time to the next
        // midnight.
        if (string.IsNullOrEmpty(RobotOne) || (string.IsNullOrEmpty(RobotTwo)))
        {
            // Highly unlikely, but just in case
            AssignNewDynamicRobot();
        }
        else
        {
            // The pack stays available while at least one of the two robots is unowned.
            if (UserData.Instance.OwnedRobots.Contains(RobotOne) && UserData.Instance.OwnedRobots.Contains(RobotTwo))
            {
                IsPackAvailable = false;
            }
            else
            {
                IsPackAvailable = true;
            }
        }
    }

    /// <summary>
    /// Returns a random unowned robot from the tier its roll picks, or an empty string when that
    /// band and every higher one have none. When a band has no candidates, it recurses with min set
    /// just above that band's threshold, so the next roll can only land in a higher band. Past the
    /// last threshold, Random.Range(101, 101) yields 101, so the TIER_IV band is tried.
    /// </summary>
    private string GetRobotProbability(eTierType playerTier, int min, int[] robotProbabilty)
    {
        string robotName = string.Empty;
        // Unity's integer Random.Range excludes its upper bound, so this rolls min to 100
        // inclusive.
        int probability = UnityEngine.Random.Range(min, 101);

        if (probability <= robotProbabilty[0])
        {
            List<string> tierTwoRobots = RobotDataReader.Instance.GetRobotsList(playerTier);
            List<string> neededRobots = new List<string>();

            for (int i = 0; i < tierTwoRobots.Count; i++)
            {
                // A candidate must be unowned and not already picked as either offer robot.
                if (!UserData.Instance.OwnedRobots.Contains(tierTwoRobots[i]) && RobotOne != tierTwoRobots[i] && RobotTwo != tierTwoRobots[i])
                {
                    neededRobots.Add(tierTwoRobots[i]);
                }
            }
            if (neededRobots.Count > 0)
            {
                robotName = neededRobots[UnityEngine.Random.Range(0, neededRobots.Count)];
                return robotName;
            }
            else
            {
                robotName = GetRobotProbability(playerTier, robotProbabilty[0] + 1, robotProbabilty);
            }
        }

        else if (probability <= robotProbabilty[1])
        {
            List<string> tierThreeRobots = RobotDataReader.Instance.GetRobotsList(eTierType.TIER_II);
            List<string> neededRobots = new List<string>();
            for (int i = 0; i < tierThreeRobots.Count; i++)
            {
                if (!UserData.Instance.OwnedRobots.Contains(tierThreeRobots[i]) && RobotOne != tierThreeRobots[i] && RobotTwo != tierThreeRobots[i])
                {
                    neededRobots.Add(tierThreeRobots[i]);
                }
            }
            if (neededRobots.Count > 0)
            {
                robotName = neededRobots[UnityEngine.Random.Range(0, neededRobots.Count)];
                return robotName;
            }
            else
            {
                robotName = GetRobotProbability(playerTier, robotProbabilty[1] + 1, robotProbabilty);
            }
        }

        else if (probability <= robotProbabilty[2])
        {
            List<string> tierFourRobots = RobotDataReader.Instance.GetRobotsList(eTierType.TIER_III);
            List<string> neededRobots = new List<string>();
            for (int i = 0; i < tierFourRobots.Count; i++)
            {
                if (!UserData.Instance.OwnedRobots.Contains(tierFourRobots[i]) && RobotOne != tierFourRobots[i] && RobotTwo != tierFourRobots[i])
                {
                    neededRobots.Add(tierFourRobots[i]);
                }
            }
            if (neededRobots.Count > 0)
            {
                robotName = neededRobots[UnityEngine.Random.Range(0, neededRobots.Count)];
                return robotName;
            }
            else
            {
                robotName = GetRobotProbability(playerTier, robotProbabilty[2] + 1, robotProbabilty);
            }
        }
        else
        {
            // The last band has no fallback, so an empty list here makes the whole draw return an
            // empty string.
            List<string> tierFiveRobots = RobotDataReader.Instance.GetRobotsList(eTierType.TIER_IV);
            List<string> neededRobots = new List<string>();
            for (int i = 0; i < tierFiveRobots.Count; i++)
            {
                if (!UserData.Instance.OwnedRobots.Contains(tierFiveRobots[i]) && RobotOne != tierFiveRobots[i] && RobotTwo != tierFiveRobots[i])
                {
                    neededRobots.Add(tierFiveRobots[i]);
                }
            }
            if (neededRobots.Count > 0)
            {
                robotName = neededRobots[UnityEngine.Random.Range(0, neededRobots.Count)];
                return robotName;
            }
        }
        return robotName;
    }

    private void ScheduleNotification()
    {
        // Any earlier offer's notification is removed before a new one is scheduled.
        CustomLocalNotificationManager.RemoveNotification("dynamic_robot_pack");
        // schedule notification *4 hours before offer ends*
        TimeSpan tempTime = new TimeSpan(4, 0, 0);
        DateTime sendTime = m_maxTime.Subtract(tempTime);
        TimeSpan timeToSend = sendTime - DateTime.Now;
        // Offers with less than four hours left get no notification.
        if (timeToSend.TotalSeconds < 0)
        {
            return;
        }
        
        // Equals sendTime, expressed as an offset from now.
        DateTime notificationTime = DateTime.Now.AddSeconds(timeToSend.TotalSeconds);
        // The localized template receives both robots' localized names and the offer percentage as
        // format arguments 0, 1 and 2.
        string message = string.Format(MenuBaseScreen.GetTextByTextID("dynamic_local_notification"),
                                       MenuBaseScreen.GetTextByTextID("robot_name_" + RobotOne),
                                       MenuBaseScreen.GetTextByTextID("robot_name_" + RobotTwo),
                                       GetOfferPercentage());
        
        CustomLocalNotificationManager.ScheduleLocalNotification("dynamic_robot_pack", message, notificationTime, "ironkill_notification_sound", 1, "noimage", true);
    }

    private int GetRobotPriceInGems(string robotName)
    {
        // A missing robot counts as costing nothing.
        if (string.IsNullOrEmpty(robotName))
        {
            return 0;
        }

        RobotInfo robot = new RobotInfo(robotName);
        return robot.Price.Gems;
    }

    private int GetOfferPercentage()
    {
        int cardOnePrice = GetRobotPriceInGems(RobotOne);
        int cardTwoPrice = GetRobotPriceInGems(RobotTwo);

        int totalPrice = cardOnePrice + cardTwoPrice;
        // totalPrice / 100 is integer division, so the remainder is dropped before conversion to
        // float: 1550 gems gives a factor of 15.
        float factor = (totalPrice / 100);

        // The truncated percentage saved when FIXED_DEAL_PRICE is set against the factor: with
        // factor 15, 100 * (1 - 10 / 15) = 33.3, returned as 33.
        int value = (int)(100 * (1 - (FIXED_DEAL_PRICE / factor)));
        return value;
    }
}
