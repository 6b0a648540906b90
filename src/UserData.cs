/*
 * Keeps a lazily created singleton that holds the player's robot collections and saves each one to
 * CustomPlayerPref as a count key plus numbered name keys. BuyRobot puts a robot in the bought
 * list with a delivery time stored as ticks. OwnRobot later moves each bought robot whose time has
 * passed into the owned and delivered lists, while DeliverRobot and OwnRobotInRealMoney grant
 * ownership without waiting. Each in-memory change is followed by rewriting the matching prefs, so
 * edits made directly to the lists returned by OwnedRobots or DeliveredRobotList are not saved.
 * The tier counters stay zero until CalculateDelieveredRobotCount runs.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class UserData
{
    #region Key For stroing
    private const string Key_OwnedRobotCount = "OwnedRobotCount";
    private const string Key_OwnedRobotItem = "OwnedRobotItem";
    private const string Key_SelectedRobotName = "SelectedRobotName";
    public const string Key_BoughtRobotCount = "BoughtRobotCount";
    /// <summary>
    /// Bought names are stored under this prefix plus a slot number, with the count under
    /// Key_BoughtRobotCount.
    /// </summary>
    public const string Key_BroughtRobotName = "BroughtRobotName_";
    /// <summary>
    /// The suffix here is the robot name, not a slot number, and the value is DateTime ticks saved
    /// as a string.
    /// </summary>
    public const string Key_RobotDeliveryTime = "RobotDeliveryTime_";
    public const string Key_DeliveredRobotCount = "DeliveredRobotCount";
    public const string Key_DeliveredRobotName = "DeliveredRobotName_";
    #endregion

    // instance
    private static UserData m_userDataInstance;

    // PlayerCurrency
    private PlayerCurrency m_playerCurrency;

    // PlayerGeneration
    private PlayerGeneration m_playerGeneration;

    private string m_selectedRobotName;

    /// <summary>
    /// Rebuilt by the SelectedRobotName setter; it stays null until an owned robot is selected.
    /// </summary>
    private PlayerRobot m_selectedRobotInfo;

    // List of own robots
    private List<string> m_lstOwnedRobots = new List<string>();

    // it stores robot name, which user bought (Robot gonna deliver, waited to finish delivering)
    private List<string> m_BoughtRobotList = new List<string>();

    /// <summary>
    /// Names recorded by OwnRobot once their delivery time has passed, saved under 0-based slots of
    /// Key_DeliveredRobotName.
    /// </summary>
    private List<string> m_deliveredRobotList = new List<string>();

    /// <summary>
    /// Per-tier tallies of m_deliveredRobotList; they start at zero and are filled only by
    /// CalculateDelieveredRobotCount.
    /// </summary>
    private int m_tierOneDeliveredRobotCount;
    private int m_tierTwoDeliveredRobotCount;
    private int m_tierThreeDeliveredRobotCount;
    private int m_tierFourDeliveryRobotCount;

    // private constructor, it's a singleton class
    private UserData()
    {
        // set PlayerCurrency instance
        m_playerCurrency = PlayerCurrency.Instance;

        // set PlayerGeneration instance
        m_playerGeneration = PlayerGeneration.Instance;

        // load robots
        LoadOwnedRobot();

        // load bough robots list
        string robotName = CustomPlayerPref.GetString(Key_BroughtRobotName + 0, string.Empty);
        // Slot 0 is read on its own because RemoveRobotFromBoughtList rewrites slots from 0, while
        // BuyRobot writes to slot Count, which starts at 1; the loop below reads slots 1 up to the
        // stored count.
        if(!string.IsNullOrEmpty(robotName))
        {
            m_BoughtRobotList.Add(robotName);
        }

        int boughtCount = CustomPlayerPref.GetInt(Key_BoughtRobotCount, 0);
        for (int i = 1; i <= boughtCount; i++)
        {
            robotName = CustomPlayerPref.GetString(Key_BroughtRobotName + i, string.Empty);
            if (!string.IsNullOrEmpty(robotName))
            {
                m_BoughtRobotList.Add(robotName);
            }
        }

        // A single unnumbered BroughtRobotName value is moved into the numbered list, then deleted
        // together with the unnumbered RobotDeliveryTime key, so later loads skip this block.
        if(CustomPlayerPref.HasKey("BroughtRobotName"))
        {
            string brdn = CustomPlayerPref.GetString("BroughtRobotName", string.Empty);
            if (!string.IsNullOrEmpty(brdn))
            {
                m_BoughtRobotList.Add(brdn);
                CustomPlayerPref.SetInt(Key_BoughtRobotCount, m_BoughtRobotList.Count);
                CustomPlayerPref.SetString(Key_BroughtRobotName + m_BoughtRobotList.Count, brdn);
            }
            CustomPlayerPref.DeleteKey("BroughtRobotName");
            CustomPlayerPref.DeleteKey("RobotDeliveryTime");
        }



        // Delivered slots are 0-based, matching how OwnRobot and RemoveRobotFromDeliveredList
        // write them; empty slots are skipped.
        int deliveredRobotCount = CustomPlayerPref.GetInt(Key_DeliveredRobotCount, 0);
        for (int i = 0; i < deliveredRobotCount; i++)
        {
            var deliveredRobotName = CustomPlayerPref.GetString(Key_DeliveredRobotName + i, string.Empty);
            if (string.IsNullOrEmpty(deliveredRobotName) == false)
            {
                m_deliveredRobotList.Add(deliveredRobotName);
            }
        }
    }

    // Return instance of UserData
    public static UserData Instance
    {
        get
        {
            // Built on first access, and the constructor reads all robot prefs at that moment.
            if (m_userDataInstance == null)
                m_userDataInstance = new UserData();
            return m_userDataInstance;
        }
    }

    #region User Inventory
    // Return instance of PlayerCurrency
    public PlayerCurrency BalanceCurrency
    {
        get
        {
            return m_playerCurrency;
        }
    }

    // Return instance of PlayerGeneration
    public PlayerGeneration CurrentGeneration
    {
        get
        {
            return m_playerGeneration;
        }
    }
    #endregion

    #region Robot
    // Load or return current robot
    public string SelectedRobotName
    {
        get
        {
            return m_selectedRobotName;
        }
        set
        {
            // A name not in the owned list, null included, is ignored, which leaves the previous
            // selection and SelectedRobot unchanged.
            if(m_lstOwnedRobots.Contains(value))
            {
                m_selectedRobotName = value;
                CustomPlayerPref.SetString(Key_SelectedRobotName, m_selectedRobotName);
                m_selectedRobotInfo = new PlayerRobot(m_selectedRobotName, true);
            }
        }
    }

    public PlayerRobot SelectedRobot { get { return m_selectedRobotInfo; } }

    public List<string> DeliveredRobotList { get { return m_deliveredRobotList; } }

    // Load or return List of own robots
    public List<string> OwnedRobots { get { return m_lstOwnedRobots; } }

    public string ClickedRobotName { get; set; }

    public bool IsAnyRobotInDeliveredList { get { return m_deliveredRobotList.Count > 0; } }

    public int TierOneDeliveredRobotCount
    {
        get { return m_tierOneDeliveredRobotCount; }
    }

    public int TierTwoDeliveredRobotCount
    {
        get { return m_tierTwoDeliveredRobotCount; }
    }

    public int TierThreeDeliveredRobotCount
    {
        get { return m_tierThreeDeliveredRobotCount; }
    }

    public int TierFourDeliveredRobotCount
    {
        get { return m_tierFourDeliveryRobotCount; }
    }
    #endregion

    #region Robot related functions
    private void LoadOwnedRobot()
    {
        // Owned robots use 0-based slots; an empty slot is skipped, so the list can end up shorter
        // than the stored count.
        int rCount = CustomPlayerPref.GetInt(Key_OwnedRobotCount, 0);
        for (int i = 0; i < rCount; i++)
        {
            string robotName = CustomPlayerPref.GetString(Key_OwnedRobotItem + i, string.Empty);

            if (robotName != string.Empty)
            {
                m_lstOwnedRobots.Add(robotName);
            }
        }

        // Assign current robot
        if (m_lstOwnedRobots.Count > 0)
        {
            // A missing key yields null, which the setter rejects, so nothing is selected until a
            // robot is chosen.
            SelectedRobotName = CustomPlayerPref.GetString(Key_SelectedRobotName, null);
        }
    }

    public List<string> OwnRobot()
    {
        List<string> newOwnedRobotList = new List<string>();

        for (int i = 0; i < m_BoughtRobotList.Count; ++i)
        {
            string robotId = m_BoughtRobotList[i];
            if (robotId != string.Empty)
            {
                // With no stored time, the default "0" becomes tick 0, which is always in the
                // past, so such a robot counts as delivered at once; a non-numeric string makes
                // Convert.ToInt64 throw.
                long lastDateTime = Convert.ToInt64(CustomPlayerPref.GetString(Key_RobotDeliveryTime + robotId, "0"));
                if (DateTime.Now.Ticks >= lastDateTime)
                {
                    if (!m_lstOwnedRobots.Contains(robotId))
                    {
                        m_lstOwnedRobots.Add(robotId);
                        CustomPlayerPref.SetInt(Key_OwnedRobotCount, m_lstOwnedRobots.Count);
                        // The new robot goes into slot Count - 1: with two robots owned, the third
                        // is saved as OwnedRobotItem2 and the count becomes 3.
                        int tCount = m_lstOwnedRobots.Count - 1;
                        CustomPlayerPref.SetString(Key_OwnedRobotItem + tCount, robotId);

                        newOwnedRobotList.Add(robotId);

                        AchievementManager.Instance.BuyRobotCount = AchievementManager.Instance.BuyRobotCount + 1;
                    }

                    if(m_BoughtRobotList.Contains(robotId))
                    {
                        RemoveRobotFromBoughtList(robotId);
                        // RemoveRobotFromBoughtList shifts later names down one place, so i steps
                        // back to examine the name that moved into this index; without it that
                        // robot would wait until the next call.
                        --i;
                    }

                    if (m_deliveredRobotList.Contains(robotId) == false)
                    {
                        // Written at slot Count before the add, which keeps the slots 0-based and
                        // contiguous.
                        CustomPlayerPref.SetString(Key_DeliveredRobotName + m_deliveredRobotList.Count, robotId);
                        m_deliveredRobotList.Add(robotId);
                        CustomPlayerPref.SetInt(Key_DeliveredRobotCount, m_deliveredRobotList.Count);
                    }
                }
            }
        }

        // Only robots newly added to the owned list are returned; a delivered robot that was
        // already owned still leaves the bought list and is recorded as delivered, but is not
        // returned.
        return newOwnedRobotList;
    }

    /// <summary>
    /// Grants ownership at once, skipping any delivery timer, and returns robotName unchanged even
    /// when it is null or empty.
    /// </summary>
    public string OwnRobotInRealMoney(string robotName, bool IsFullyUpgraded)
    {
        if (string.IsNullOrEmpty(robotName) == false)
        {
            if (m_lstOwnedRobots.Contains(robotName) == false)
            {
                m_lstOwnedRobots.Add(robotName);
                CustomPlayerPref.SetInt(Key_OwnedRobotCount, m_lstOwnedRobots.Count);
                int tCount = m_lstOwnedRobots.Count - 1;
                CustomPlayerPref.SetString(Key_OwnedRobotItem + tCount, robotName);


                // delete key from pref
                if (m_BoughtRobotList.Contains(robotName))
                {
                    RemoveRobotFromBoughtList(robotName);

                    // The pending delivery is cancelled here, so its delivering notification is
                    // removed too.
                    CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.NotificationKey_ROBOT_DELIVERING);
                }
                else
                {
                    // BuyRobotCount is raised here only for robots that were not waiting in the
                    // bought list.
                    AchievementManager.Instance.BuyRobotCount = AchievementManager.Instance.BuyRobotCount + 1;
                }
            }

            if (IsFullyUpgraded == true)
            {
                var the_robot = new PlayerRobot(robotName, false);
                // FullUpgrade runs on a separate PlayerRobot instance, not on SelectedRobot.
                the_robot.FullUpgrade();
            }

            if (robotName == SelectedRobotName)
            {
                // Assigning the same name reruns the setter, which replaces SelectedRobot with a
                // new PlayerRobot built after the upgrade.
                SelectedRobotName = robotName;
            }
        }

        return robotName;
    }

    public void OwnedRobotWithSorting(out List<RobotRatingStruct> robotRatingList)
    {
        robotRatingList = new List<RobotRatingStruct>();

        int Count = m_lstOwnedRobots.Count;
        for (int i = 0; i < Count; ++i)
        {
            // The selected robot is left out of the result.
            if (m_lstOwnedRobots[i] == SelectedRobotName) continue;

            PlayerRobot playerRobot = new PlayerRobot(m_lstOwnedRobots[i], false);
            RobotRatingStruct o = new RobotRatingStruct(m_lstOwnedRobots[i], playerRobot.Stats.Rating);
            robotRatingList.Add(o);
        }

        // Comparing b to a sorts by rating from high to low, so ratings 5, 9 and 7 come out as 9,
        // 7, 5.
        robotRatingList.Sort((RobotRatingStruct a, RobotRatingStruct b) => { return b.RobotRating.CompareTo(a.RobotRating); });
    }

    public DateTime BuyRobot(string robotName)
    {
        RobotInfo robotInfo = new RobotInfo(robotName);
        // The delivery end is now plus the robot's DeliveryDuration in seconds; its Ticks value is
        // what OwnRobot and the delivery-time getters read back.
        DateTime tUnderDelivery = DateTime.Now.AddSeconds(robotInfo.DeliveryDuration);

        m_BoughtRobotList.Add(robotName);
        CustomPlayerPref.SetInt(Key_BoughtRobotCount, m_BoughtRobotList.Count);
        // The slot equals the new count, so with an empty list the first name goes to
        // BroughtRobotName_1.
        CustomPlayerPref.SetString(Key_BroughtRobotName + m_BoughtRobotList.Count, robotName);
        CustomPlayerPref.SetString(Key_RobotDeliveryTime + robotName, tUnderDelivery.Ticks.ToString());

        return tUnderDelivery;
    }

    /// <summary>
    /// Grants ownership at once, without checking the stored delivery time; unlike OwnRobot, it
    /// does not add the robot to the delivered list. The delivering notification is removed even
    /// when the robot was not pending.
    /// </summary>
    public void DeliverRobot(string robotName)
    {
        if (string.IsNullOrEmpty(robotName))
        {
            return;
        }

        CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.NotificationKey_ROBOT_DELIVERING);

        if (!m_lstOwnedRobots.Contains(robotName))
        {
            m_lstOwnedRobots.Add(robotName);
            CustomPlayerPref.SetInt(Key_OwnedRobotCount, m_lstOwnedRobots.Count);
            int tCount = m_lstOwnedRobots.Count - 1;
            CustomPlayerPref.SetString(Key_OwnedRobotItem + tCount, robotName);

            AchievementManager.Instance.BuyRobotCount = AchievementManager.Instance.BuyRobotCount + 1;
        }

        if (m_BoughtRobotList.Contains(robotName))
        {
            RemoveRobotFromBoughtList(robotName);
        }
    }

    public void RemoveRobotFromDeliveredList(string robotName)
    {
        // Only the first match is removed.
        m_deliveredRobotList.Remove(robotName);
        // The last slot is deleted and the rest are rewritten from 0: removing B from A, B, C
        // deletes slot 2 and sets slots 0 and 1 to A and C.
        CustomPlayerPref.DeleteKey(Key_DeliveredRobotName + m_deliveredRobotList.Count);
        CustomPlayerPref.SetInt(Key_DeliveredRobotCount, m_deliveredRobotList.Count);

        for(int i = 0;i < m_deliveredRobotList.Count; ++i)
        {
            CustomPlayerPref.SetString(Key_DeliveredRobotName + i, m_deliveredRobotList[i]);
        }
        // Adjusts the tier tallies by one, without a full recount.
        var tierType = RobotDataReader.Instance.GetTier(robotName);
        if (tierType == eTierType.TIER_I)
            --m_tierOneDeliveredRobotCount;
        else if (tierType == eTierType.TIER_II)
            --m_tierTwoDeliveredRobotCount;
        else if (tierType == eTierType.TIER_III)
            --m_tierThreeDeliveredRobotCount;
        else if (tierType == eTierType.TIER_IV)
            --m_tierFourDeliveryRobotCount;
    }

    private void RemoveRobotFromBoughtList(string robotName)
    {
        // Drops the name's delivery time, then rewrites the list into slots 0 to Count - 1 and
        // deletes the slot at the new count.
        m_BoughtRobotList.Remove(robotName);
        CustomPlayerPref.DeleteKey(Key_RobotDeliveryTime + robotName);
        CustomPlayerPref.DeleteKey(Key_BroughtRobotName + m_BoughtRobotList.Count);
        CustomPlayerPref.SetInt(Key_BoughtRobotCount, m_BoughtRobotList.Count);

        for (int tCount = 0; tCount < m_BoughtRobotList.Count; tCount++)
        {
            CustomPlayerPref.SetString(Key_BroughtRobotName + tCount, m_BoughtRobotList[tCount]);
        }
    }

    public int GetRobotDeliveryDiffDuration(string robotName)
    {
        int tdTimer = 0;
        long lastDateTime = Convert.ToInt64(CustomPlayerPref.GetString(Key_RobotDeliveryTime + robotName, "0"));
        DateTime endD = new DateTime(lastDateTime);
        // Seconds left until delivery, cut toward zero by the int cast: an end 89.6 seconds away
        // gives 89, and an end already passed gives a negative value.
        tdTimer = (int)((endD - DateTime.Now).TotalSeconds);

        return tdTimer;
    }

    public bool IsRobotInBoughtList(string robotName)
    {
        return (m_BoughtRobotList.Contains(robotName)) ? true : false;
    }

    public string GetUnderDeliveryRobotName()
    {
        if (m_BoughtRobotList.Count > 0)
        {
            // The first entry in purchase order that is still pending, or an empty string when
            // none is.
            return m_BoughtRobotList[0];
        }

        return string.Empty;
    }

    public string GetDeliveredRobotName()
    {
        if(m_deliveredRobotList.Count > 0)
        {
            return m_deliveredRobotList[0];
        }

        return string.Empty;
    }

    public void CalculateDelieveredRobotCount()
    {
        // Counts are reset first, so calling this again recounts rather than adding up; names
        // whose tier is none of the four are not counted.
        m_tierOneDeliveredRobotCount = 0;
        m_tierTwoDeliveredRobotCount = 0;
        m_tierThreeDeliveredRobotCount = 0;
        m_tierFourDeliveryRobotCount = 0;

        for (int i = 0; i < m_deliveredRobotList.Count; ++i)
        {
            var robotName = m_deliveredRobotList[i];
            var tierType = RobotDataReader.Instance.GetTier(robotName);
            if (tierType == eTierType.TIER_I)
                ++m_tierOneDeliveredRobotCount;
            else if (tierType == eTierType.TIER_II)
                ++m_tierTwoDeliveredRobotCount;
            else if (tierType == eTierType.TIER_III)
                ++m_tierThreeDeliveredRobotCount;
            else if (tierType == eTierType.TIER_IV)
                ++m_tierFourDeliveryRobotCount;
        }
    }

    public DateTime RobotDeliveryTime(string robotName)
    {
        // A missing key gives tick 0, so the result is DateTime.MinValue.
        long lastDateTime = Convert.ToInt64(CustomPlayerPref.GetString(Key_RobotDeliveryTime + robotName, "0"));
        DateTime endD = new DateTime(lastDateTime);
        return endD;
    }
    #endregion
}
