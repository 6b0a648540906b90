/*
 * Keeps one robot's energy count and refill clock, both stored through CustomPlayerPref under
 * "BalanceEnergy_<name>" and "RobotLastTime_<name>". Spending energy from full stamps the current
 * time. The stamp marks when the slot now refilling began, and it moves forward one slot length
 * for each refilled slot, so partial progress carries over. The named constructor loads the count
 * and catches up the time passed since the stamp. UpdateEnergyBar then adds at most one slot per
 * call. Slot length is the base time cut by the robot's ENERGY card bonus.
 */
using System;
using Prime31;
using UnityEngine;

public class EnergySystem
{
    private string m_RobotName = string.Empty;
    public IMenuScreen UpdateScreen;

    private int m_iFullEnergy = 5;
    private const string Key_BalanceEnergy = "BalanceEnergy";

    private int m_iCurrentEnergy;

    private TimeSpan m_ActualTimeToFillEnergySlot;
    private TimeSpan m_TimeToFillEnergySlot;
    public EnergySystem()
    {
        CurrentEnergy = FullEnergy;
    }

    public EnergySystem(string robotName, int fullEnergy, TimeSpan timeToFillEnergySlot)
    {
        m_RobotName = robotName;
        FullEnergy = fullEnergy;
        m_ActualTimeToFillEnergySlot = timeToFillEnergySlot;

        // Falls back to FullEnergy when nothing is stored, so a new robot starts full; the setter
        // also writes the value back.
        CurrentEnergy = (int)CustomPlayerPref.GetInt(Key_BalanceEnergy + "_" + m_RobotName, FullEnergy);
        InitializeEnergyBar();
    }

    public int SecondsLeftToBatteryFull
    {
        get
        {
            if (CurrentEnergy < FullEnergy)
            {
                String RobotLastTime = CustomPlayerPref.GetString("RobotLastTime_" + m_RobotName, string.Empty);
                DateTime startDate;
                DateTime.TryParse(RobotLastTime, out startDate);
                DateTime finishDate = startDate.Add(m_TimeToFillEnergySlot);
                int secondsLeftToRefillEnergy = Convert.ToInt32(finishDate.Subtract(DateTime.Now).TotalSeconds);
                // Time left in the current slot plus every whole slot after it. Example: full 5,
                // current 2, 600 s slots, stamp 100 s ago: 500 + (5 - 3) * 600 = 1700.
                secondsLeftToRefillEnergy += (FullEnergy - (CurrentEnergy + 1)) * (int)m_TimeToFillEnergySlot.TotalSeconds;

                return secondsLeftToRefillEnergy;
            }

            return 0;
        }
    }

    public int FullEnergy
    {
        get { return m_iFullEnergy; }
        set { m_iFullEnergy = value; }
    }

    public int CurrentEnergy
    {
        get { return m_iCurrentEnergy; }
        // Every assignment, including each += and -=, persists the value at once.
        set { m_iCurrentEnergy = value;  CustomPlayerPref.SetInt(Key_BalanceEnergy + "_" + m_RobotName, m_iCurrentEnergy); }
    }

    public bool IsCurrentEnergyFull
    {
        get
        {
            if (CurrentEnergy == FullEnergy)
                return true;
            return false;
        }
    }

    public bool IsRobotOutOfEnergy
    {
        get
        {
            if (CurrentEnergy <= 0)
            {
                // Reading this property clamps a negative count to 0 and stores it.
                CurrentEnergy = 0;
                return true;
            }
            return false;
        }
    }

    public void DepleteEnergyBar(int value = 1)
    {
        CurrentEnergy -= value;
        // The stamp is written only when the new count equals FullEnergy - 1, as in 5 to 4 with
        // the default of one.
        if (CurrentEnergy == FullEnergy - 1)
        {
            String currentTime = DateTime.Now.ToString();
            CustomPlayerPref.SetString("RobotLastTime_" + m_RobotName, currentTime);
        }
    }

    public void FillEnergyBar(int energyValue)
    {
        if (CurrentEnergy >= FullEnergy)
        {
            // The notification key uses the selected robot's name from UserData, not this
            // instance's name.
            CustomLocalNotificationManager.RemoveNotification("robot_battery_full_for_" + UserData.Instance.SelectedRobotName);
            return;
        }
        
        CurrentEnergy += energyValue;
    }

    public void FillFullEnergy()
    {
        CurrentEnergy = FullEnergy;
        CustomLocalNotificationManager.RemoveNotification("robot_battery_full_for_" + UserData.Instance.SelectedRobotName);
    }

    public void InitializeEnergyBar()
    {
        // Must run first, because it sets the reduced slot length that the loop below compares
        // against.
        ChangeEnergyRefillTime(m_RobotName);

        if (CurrentEnergy == FullEnergy)
        {
            return;
        }

        String RobotLastTime = CustomPlayerPref.GetString("RobotLastTime_" + m_RobotName, string.Empty);
        DateTime startDate;
        // An empty or unparsable stamp leaves startDate at DateTime.MinValue, so the elapsed time
        // is huge and the loop fills to full.
        DateTime.TryParse(RobotLastTime, out startDate);
        DateTime finishDate = DateTime.Now;
        TimeSpan timeDifference = finishDate - startDate;

        // Each pass adds one slot and advances the stamp by exactly one slot length. Example with
        // 600 s slots, 1500 s elapsed and count 2: count 3 with 900 s left over, then 4 with 300
        // s, then stop. Reaching full returns without moving the stamp.
        while (timeDifference > m_TimeToFillEnergySlot)
        {
            CurrentEnergy += 1;
            if (CurrentEnergy < FullEnergy)
            {
                DateTime newStartDate = startDate.Add(m_TimeToFillEnergySlot);
                String currentTime = newStartDate.ToString();
                CustomPlayerPref.SetString("RobotLastTime_" + m_RobotName, currentTime);

                timeDifference = finishDate - newStartDate;
                startDate = newStartDate;
            }
            else
            {
                return;
            }
        }
    }

    public void ChangeEnergyRefillTime(string robotName)
    {
        m_TimeToFillEnergySlot = m_ActualTimeToFillEnergySlot;
        double refillSpeedMultiplier = SupportCardManager.Instance.GetAllCardsBonus(robotName, eCardCategory.ENERGY);
        // The bonus is a fraction taken off the base: 600 s with 0.25 gives 600 - 150 = 450 s.
        double newRefillTimeSeconds = m_TimeToFillEnergySlot.TotalSeconds - m_TimeToFillEnergySlot.TotalSeconds * refillSpeedMultiplier;
        m_TimeToFillEnergySlot = TimeSpan.FromSeconds(newRefillTimeSeconds);
    }

    public TimeSpan UpdateEnergyBar()
    {
        TimeSpan timeDifference = new TimeSpan();
        if (CurrentEnergy == FullEnergy)
        {
            return timeDifference;
        }

        String RobotLastTime = CustomPlayerPref.GetString("RobotLastTime_" + m_RobotName, string.Empty);
        DateTime startDate;
        DateTime.TryParse(RobotLastTime, out startDate);
        DateTime finishDate = DateTime.Now;
        timeDifference = finishDate - startDate;

        if (timeDifference >= m_TimeToFillEnergySlot)
        {
            CurrentEnergy += 1;
            if (CurrentEnergy < FullEnergy)
            {
                DateTime newStartDate = startDate.Add(m_TimeToFillEnergySlot);
                String currentTime = newStartDate.ToString();
                CustomPlayerPref.SetString("RobotLastTime_" + m_RobotName, currentTime);
            }

			if( UpdateScreen != null )
				UpdateScreen.UpdateScreen();
        }

        // Zero when full. On a call that adds a slot, the elapsed time was measured from the old
        // stamp, so the result is zero or negative, for example 600 - 650 = -50 s.
        return m_TimeToFillEnergySlot - timeDifference;
    }
}
