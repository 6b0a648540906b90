/*
 * Keeps one notification component alive across scene loads and, shortly after it starts, calls
 * SearchForFiredNotification by name through Unity's Invoke. Holds the string ids for notification
 * sounds and notification keys, which callers pass to the static schedule and remove methods.
 * GetNextDateForDay works out the next 08:00 on a chosen weekday, for scheduling.
 */
using System;
using UnityEngine;
using Prime31;

public class CustomLocalNotificationManager : MenuBaseScreen
{
    public const string SND_NO_SOUND = "no_sound";
    public const string SND_DEFAULT_OS_SOUND = "default_os_sound";
    public const string SND_IRONKILL_NOTIFICATION_SOUND = "ironkill_notification_sound";
    public const string SND_IRONKILL_NOTIFICATION_SOUND_2 = "ironkill_notification_sound_2";

    public const string NotificationKey_DYNAMIC_ROBOT_PACK = "dynamic_robot_pack";
    public const string NotificationKey_ROBOT_DELIVERING = "robot_delivering";
    public const string NotificationKey_SUPPORT_CARD_DELIVERING = "support_card_delivering";
    public const string NotificationKey_UPGRADE_COMPLETE = "upgrade_complete";
    public const string NotificationKey_SALARY_FULL = "salary_full";
    public const string NotificationKey_1DAY_ALERT = "day1";
    public const string NotificationKey_3DAY_ALERT = "day3";
    public const string NotificationKey_7DAY_ALERT = "day7";
    public const string NotificationKey_EVENT_NODE_DAY1 = "event_node_day1";
    public const string NotificationKey_EVENT_NODE_DAY2 = "event_node_day2";
    public const string NotificationKey_EVENT_NODE_DAY3 = "event_node_day3";
    public const string NotificationKey_ROBOT_BATTERY_FULL_FOR_ = "robot_battery_full_for_";

    // Methods
    protected virtual void Awake()
    {
        base.Awake();
        // Without this the component would be destroyed on the next scene load, and its pause and
        // start callbacks would go with it.
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
    }
    protected virtual void Start()
    {
        base.Start();
        // Invoke finds the method by its string name, so renaming SearchForFiredNotification
        // without changing this string makes the delayed call miss; it runs 0.05 seconds later
        // rather than inside Start.
        base.Invoke("SearchForFiredNotification", 0.05f);
    }
    protected virtual void Update()
    {
        base.Update();
    }
    /// <summary>
    /// The soundName default is the same string as SND_NO_SOUND, so callers that leave it out ask
    /// for no sound.
    /// </summary>
    public static void ScheduleLocalNotification(string id, string message, DateTime deliveryTime, string soundName = "no_sound", int badgeNumber = 0, string launchImageName = "noimage", bool hasAction = true)
    {
    }
    public static string PrintNotification()
    {
        return string.Empty;
    }
    public static void RemoveNotification(string id)
    {
    }
    private void OnApplicationPause(bool paused)
    {
        // Unity passes false when the application comes back from pause, so this branch is the
        // resume case.
        if (!paused)
        {
        }
    }
    private void SearchForFiredNotification()
    {
    }
    private void ReceivedNewLocalNotification()
    {
    }
    private void RemoveNotifications()
    {
    }
    /// <summary>
    /// Returns the next desiredDay after startDate's own day, at 08:00. If startDate already falls
    /// on desiredDay, it first steps one day ahead, so the result is a week later: a Monday
    /// afternoon with desiredDay Monday gives the following Monday 08:00, while desiredDay
    /// Wednesday gives that week's Wednesday 08:00.
    /// </summary>
    public static DateTime GetNextDateForDay(DateTime startDate, DayOfWeek desiredDay)
    {
        if (startDate.DayOfWeek == desiredDay)
        {
            startDate = startDate.AddDays(1.0);
        }
        DateTime result;
        for (result = startDate; result.DayOfWeek != desiredDay; result = result.AddDays(1.0))
        {
        }
        // Date drops the time of day before eight hours are added, so startDate's hour never
        // carries over.
        result = result.Date.Add(new TimeSpan(8, 0, 0));
        return result;
    }
}
