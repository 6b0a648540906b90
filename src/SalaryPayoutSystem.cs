/*
 * Tracks an hourly salary that fills up to a storage cap, plus two upgrade tracks, one raising the
 * rate and one the cap, through a lazily created singleton. Base values and ten missions per track
 * come from a text resource, and saved upgrade counts add each applied mission's increment back
 * on. A mission counts as completed once stars or upgrade totals reach its condition, which adds a
 * pending payout. The accumulated amount is recomputed from a saved timestamp on every read, so
 * SalaryAccumulated and the properties built on it also write player prefs.
 */
using UnityEngine;
using System;

public class SalaryPayoutSystem
{   
	/// <summary>
	/// One mission row: the threshold to reach, the amount added to the rate or cap on upgrade, and
	/// a price.
	/// </summary>
	public class MissionData
	{
		public MissionData()
		{ 
			
		}

		public int ConditionValue
		{
			get;
			set;
		}

		public int IncrementValue
		{
			get;
			set;
		}

		public int SkipPrice
		{
			get;
			set;
		}
	}
    
	private const string Key_SalaryGenerationRateMissionIndex = "SalaryGenerationRateMissionIndex";
	private const string Key_SalaryStorageCapacityMissionIndex = "SalaryStorageCapacityMissionIndex"; 
	private const string Key_SalaryGenerationRateCompletedMissionIndex = "SalaryGenerationCompletedRateMissionIndex";
    private const string Key_SalaryStorageCapacityCompletedMissionIndex = "SalaryStorageCapacityCompletedMissionIndex";
	private const string Key_SalaryAccumulated = "SalaryAccumulated";
	private const string Key_LastSalaryAccumulateTime = "LastSalaryAccumulateTime"; 
	private const string Key_RemainingPayoutToCollect = "RemainingMissionToCollect";

    public const int MAX_MISSIONS = 10;


    static SalaryPayoutSystem m_salaryPayoutsystemInstance;

	int m_iGenerationRate = 0; //per hour
	int m_iStorageCapacity = 0;
	/// <summary>
	/// Number of completed missions pending; it is saved on every set and drives the mission
	/// dialogue.
	/// </summary>
	int m_iRemainingPayoutToCollect = 0;

	/// <summary>
	/// Upgrades applied per track, clamped to 0..MAX_MISSIONS on load; this is also the index of
	/// the next mission to upgrade.
	/// </summary>
	int m_iGenerationRateMissionIndex = 0;
	int m_iStorageCapacityMissionIndex = 0; 

	/// <summary>
	/// Missions whose condition has been met, per track; the constructor keeps this at or above the
	/// applied count.
	/// </summary>
	int m_iGenerationRateCompletedMissionIndex = 0;
	int m_iStorageCapacityCompletedMissionIndex = 0;

	int m_iSalaryAccumulated = 0;
	DateTime m_lastSalaryAccumulateTime;

    bool m_isPayoutDialogueShown = false;
    bool m_isMissionCompletionDialogueShown = false;


    MissionData[] m_generationRateMissionData = new MissionData[MAX_MISSIONS];
    MissionData[] m_storageCapacityMissionData = new MissionData[MAX_MISSIONS];
    

    private SalaryPayoutSystem()
    {
		m_iRemainingPayoutToCollect = CustomPlayerPref.GetInt(Key_RemainingPayoutToCollect); 

        // ReadData runs while the rate and capacity are still 0, so they take the file's base
        // values before the increments are summed. Base rate 10, increments 5 and 8, and a saved
        // index of 2 give 23.
        ReadData();
		m_iGenerationRateMissionIndex = Mathf.Clamp(CustomPlayerPref.GetInt(Key_SalaryGenerationRateMissionIndex), 0, MAX_MISSIONS);
		m_iStorageCapacityMissionIndex = Mathf.Clamp(CustomPlayerPref.GetInt(Key_SalaryStorageCapacityMissionIndex), 0, MAX_MISSIONS);

		for(int i = 0; i < m_iGenerationRateMissionIndex; i++)
			GererationRate += m_generationRateMissionData[i].IncrementValue;

		for(int i = 0; i < m_iStorageCapacityMissionIndex; i++)
			StorageCapacity += m_storageCapacityMissionData[i].IncrementValue;


		m_iGenerationRateCompletedMissionIndex = CustomPlayerPref.GetInt(Key_SalaryGenerationRateCompletedMissionIndex); 
		
		// A saved completed count below the applied count is raised to it, since an applied
		// upgrade implies its mission was done.
		if(m_iGenerationRateCompletedMissionIndex < m_iGenerationRateMissionIndex)
			m_iGenerationRateCompletedMissionIndex = m_iGenerationRateMissionIndex; 
		 

		m_iStorageCapacityCompletedMissionIndex = CustomPlayerPref.GetInt(Key_SalaryStorageCapacityCompletedMissionIndex); 
		
		if(m_iStorageCapacityCompletedMissionIndex < m_iStorageCapacityMissionIndex)
			m_iStorageCapacityCompletedMissionIndex = m_iStorageCapacityMissionIndex;

		// When every completed mission is already applied on both tracks, nothing is pending, so
		// the saved pending count is reset.
		if(m_iGenerationRateCompletedMissionIndex == m_iGenerationRateMissionIndex &&
		   m_iStorageCapacityCompletedMissionIndex == m_iStorageCapacityMissionIndex)
			RemainingPayoutToCollect = 0;
    }

    
    void ReadData()
    {
        // The resource holds the base rate, the base capacity, then MAX_MISSIONS lines of six
        // integers: three for the rate mission and three for the capacity mission. Missing lines
        // or fields throw.
        TextAsset data = (TextAsset)Resources.Load("data/salary_payout", typeof(TextAsset));
        string[] lines = data.text.Split('\n');

        int i = 0;

		if(GererationRate == 0)
        	GererationRate = Convert.ToInt32(lines[i]);
        
        i++;

		if(StorageCapacity == 0)
       		StorageCapacity = Convert.ToInt32(lines[i]);

        i++;

        for(int j = 0; j < MAX_MISSIONS; j++)
        {
            string[] attributes = lines[i].Split(',');

            m_generationRateMissionData[j] = new MissionData();
            m_generationRateMissionData[j].ConditionValue = Convert.ToInt32(attributes[0]); 
            m_generationRateMissionData[j].IncrementValue = Convert.ToInt32(attributes[1]);        
            m_generationRateMissionData[j].SkipPrice = Convert.ToInt32(attributes[2]);
 
            m_storageCapacityMissionData[j] = new MissionData();
            m_storageCapacityMissionData[j].ConditionValue = Convert.ToInt32(attributes[3]);
            m_storageCapacityMissionData[j].IncrementValue = Convert.ToInt32(attributes[4]);
            m_storageCapacityMissionData[j].SkipPrice = Convert.ToInt32(attributes[5]);

            i++;
        }
    }


    public static SalaryPayoutSystem Instance
    {
        get
        {
            if(m_salaryPayoutsystemInstance == null)
            {
                m_salaryPayoutsystemInstance = new SalaryPayoutSystem();
            }
            return m_salaryPayoutsystemInstance;
        }
    }


	public int RemainingPayoutToCollect
	{
		get
		{
			return m_iRemainingPayoutToCollect;
		}

		set
		{
			m_iRemainingPayoutToCollect = value; 

			CustomPlayerPref.SetInt(Key_RemainingPayoutToCollect, m_iRemainingPayoutToCollect); 

			if(m_iRemainingPayoutToCollect == 0) 
				m_isMissionCompletionDialogueShown = false; 
		}
	}
    

	public int GererationRate
	{
		get
		{
			return m_iGenerationRate;
		}

		set
		{
			m_iGenerationRate = value; 
		}
	}

	public int StorageCapacity
	{
        get
        {
			return m_iStorageCapacity;
        }

        set
        {
			m_iStorageCapacity = value;
        }
    }


	public int GenerationRateMissionIndex
	{
		get
		{
			return m_iGenerationRateMissionIndex; 
		}
	}
	public int StorageCapacityMissionIndex
	{
		get
		{
			return m_iStorageCapacityMissionIndex; 
		}
	}


	public MissionData GenerationRateMissionData
	{
		get
		{
			return m_generationRateMissionData[m_iGenerationRateMissionIndex];
		}
	}
	public MissionData[] GenerationRateMissionDataArray
	{
        get
        {
			return m_generationRateMissionData;
        }
    }
    

    public MissionData StorageCapacityMissionData
	{
        get
        {
			return m_storageCapacityMissionData[m_iStorageCapacityMissionIndex];
        }
    }
	public MissionData[] StorageCapacityMissionDataArray
	{
        get
        {
			return m_storageCapacityMissionData;
        }
    }
    

	public int SalaryAccumulated
	{
		get
		{
			// The last update time is saved as a tick count string. With none saved it counts as
			// two days ago, so a new player starts with two days of salary, up to the cap.
			long longVal = Convert.ToInt64(CustomPlayerPref.GetString(Key_LastSalaryAccumulateTime, "0")); 

			if(longVal == 0)
			{
				longVal = DateTime.Now.Subtract(new TimeSpan(2, 0, 0, 0)).Ticks; 		
			}

			m_lastSalaryAccumulateTime = new DateTime(longVal); 

			m_iSalaryAccumulated = CustomPlayerPref.GetInt(Key_SalaryAccumulated); 

			if(DateTime.Now > m_lastSalaryAccumulateTime)
			{
				// Earned amount is the hourly rate times the hours elapsed: rate 100 over 90
				// minutes gives 150.
				double generationPerSecond = (float)GererationRate / 3600f;
                generationPerSecond *= (DateTime.Now - m_lastSalaryAccumulateTime).TotalSeconds;
             
				// Below one whole unit the saved time is left unchanged, so fractions keep
				// building from the old time. Convert.ToInt32 rounds to nearest, with halves going
				// to even.
				if(generationPerSecond >= 1)
				{
					m_iSalaryAccumulated += Convert.ToInt32(generationPerSecond);

					if(m_iSalaryAccumulated > StorageCapacity)
						m_iSalaryAccumulated = StorageCapacity;

                    // Moving the saved time to now after the cap clamp means any time earned
                    // beyond the cap is discarded.
                    longVal = DateTime.Now.Ticks; //if dont want dynamic  fill -> remove it 
					
                    CustomPlayerPref.SetInt(Key_SalaryAccumulated, m_iSalaryAccumulated);
				}
			}

			CustomPlayerPref.SetString(Key_LastSalaryAccumulateTime, longVal.ToString()); 

			return m_iSalaryAccumulated; 
		}
    }	

	public int MaxTimeInSecondsToFullSalary
	{
		get
		{
			// Reads SalaryAccumulated, which itself writes prefs. The units left, divided by the
			// hourly rate, give hours, which become seconds plus one: 50 left at 100 per hour
			// gives 1801.
			float time = (float)StorageCapacity - (float)SalaryAccumulated;
			time /= (float)GererationRate;

			return Convert.ToInt32(time * 3600) + 1; 
		}
	}

	public DateTime TimeToFullSalary
	{
		get
		{
			return DateTime.Now.AddSeconds(MaxTimeInSecondsToFullSalary);
		}
	}


	public bool IsPayoutFull
	{
		get
		{
			// Exact equality works because SalaryAccumulated clamps to StorageCapacity.
			return SalaryAccumulated == StorageCapacity;
		}
	}


    /// <summary>
    /// Adds the next rate mission's increment and advances the applied index. It does nothing once
    /// all ten are applied.
    /// </summary>
    public void UpgradeGenerationRate()
	{
		if(m_iGenerationRateMissionIndex < MAX_MISSIONS)
		{
			GererationRate = m_iGenerationRate + m_generationRateMissionData[m_iGenerationRateMissionIndex].IncrementValue;
			m_iGenerationRateMissionIndex++;

			CustomPlayerPref.SetInt(Key_SalaryGenerationRateMissionIndex, m_iGenerationRateMissionIndex);
            
			m_iGenerationRateCompletedMissionIndex++; //also set it automatically done
			CustomPlayerPref.SetInt(Key_SalaryGenerationRateCompletedMissionIndex, m_iGenerationRateCompletedMissionIndex); 
            
            AchievementManager.Instance.GoldMissionCount++;
		}
	}


	/// <summary>
	/// Returns nothing; it moves the completed index past each mission whose star threshold is met,
	/// adding one pending payout for each. Thresholds 10, 25 and 50 with 30 stars, starting at
	/// index 0, stop at index 2 and add 2.
	/// </summary>
	public void IsGenerationRateMissionComplete()
	{
		if(m_iGenerationRateCompletedMissionIndex >= MAX_MISSIONS)
			return;

		int playerTotalStarCount = PlayerProgression.Instance.PlayerTotalStarCount(); 

		while(playerTotalStarCount >= m_generationRateMissionData[m_iGenerationRateCompletedMissionIndex].ConditionValue)
		{
			m_iGenerationRateCompletedMissionIndex++;
			CustomPlayerPref.SetInt(Key_SalaryGenerationRateCompletedMissionIndex, m_iGenerationRateCompletedMissionIndex);

			RemainingPayoutToCollect++;  

			if(m_iGenerationRateCompletedMissionIndex >= MAX_MISSIONS)
				break;
		}
	}

    
    
	/// <summary>
	/// Differs from UpgradeGenerationRate only in leaving the completed index unchanged.
	/// </summary>
	public void IncreaseGenerationRate()
	{
		if(m_iGenerationRateMissionIndex < MAX_MISSIONS)
		{
			GererationRate = m_iGenerationRate + m_generationRateMissionData[m_iGenerationRateMissionIndex].IncrementValue;
			m_iGenerationRateMissionIndex++;

			CustomPlayerPref.SetInt(Key_SalaryGenerationRateMissionIndex, m_iGenerationRateMissionIndex);

            AchievementManager.Instance.GoldMissionCount++;
		}
	}



    public void UpgradeStorageCapacity()
	{
		if(m_iStorageCapacityMissionIndex < MAX_MISSIONS)
		{
			StorageCapacity = m_iStorageCapacity + m_storageCapacityMissionData[m_iStorageCapacityMissionIndex].IncrementValue;
			m_iStorageCapacityMissionIndex++;

            CustomPlayerPref.SetInt(Key_SalaryStorageCapacityMissionIndex, m_iStorageCapacityMissionIndex);
        
			m_iStorageCapacityCompletedMissionIndex++; //oalso set it automatically done
			CustomPlayerPref.SetInt(Key_SalaryStorageCapacityCompletedMissionIndex, m_iStorageCapacityCompletedMissionIndex);

            AchievementManager.Instance.StorageMissionCount++;
		}
	}


	/// <summary>
	/// Same loop as the rate track, but measured against Globals.TotalUpgradeCount.
	/// </summary>
	public void IsStorageCapacityMissionComplete()
	{
		if(m_iStorageCapacityCompletedMissionIndex >= MAX_MISSIONS)
			return;

		while(Globals.TotalUpgradeCount >= m_storageCapacityMissionData[m_iStorageCapacityCompletedMissionIndex].ConditionValue)
		{
			m_iStorageCapacityCompletedMissionIndex++;
			CustomPlayerPref.SetInt(Key_SalaryStorageCapacityCompletedMissionIndex, m_iStorageCapacityCompletedMissionIndex);
			
			RemainingPayoutToCollect++;  
			
			if(m_iStorageCapacityCompletedMissionIndex >= MAX_MISSIONS)
				break;
		}
	}

    
    
	/// <summary>
	/// Differs from UpgradeStorageCapacity only in leaving the completed index unchanged.
	/// </summary>
	public void IncreaseStorageCapacity()
	{
		if(m_iStorageCapacityMissionIndex < MAX_MISSIONS)
		{
			StorageCapacity = m_iStorageCapacity + m_storageCapacityMissionData[m_iStorageCapacityMissionIndex].IncrementValue;
			m_iStorageCapacityMissionIndex++;

            CustomPlayerPref.SetInt(Key_SalaryStorageCapacityMissionIndex, m_iStorageCapacityMissionIndex);

            AchievementManager.Instance.StorageMissionCount++;
		}
	}


	public int CollectSalary()
	{
		// Brings the saved amount up to date, then zeroes it. The saved time stays at the last
		// update, so accrual restarts from there.
		int payout = SalaryAccumulated;

		CustomPlayerPref.SetInt(Key_SalaryAccumulated, 0);

        m_isPayoutDialogueShown = false;

		return payout;
	}


    /// <summary>
    /// Returns true once per full period, because the flag stays set until CollectSalary clears it.
    /// </summary>
    public bool CanShowPayoutFullDialogue()
    {
        if (IsPayoutFull && !m_isPayoutDialogueShown)
        {
            m_isPayoutDialogueShown = true;
            return true;
        }

		return false;
    }
    


    /// <summary>
    /// Returns true once while payouts are pending; the RemainingPayoutToCollect setter clears the
    /// flag when the count reaches zero.
    /// </summary>
    public bool CanShowMissionCompletionDialogue()
    {
		if(RemainingPayoutToCollect > 0 && !m_isMissionCompletionDialogueShown)
        {
            m_isMissionCompletionDialogueShown = true;
            return true;
        }

        return false;
    }



}
