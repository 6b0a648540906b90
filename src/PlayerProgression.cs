/*
 * Holds the player's progression level, cleared boss count and per-level star data, persisted
 * under fixed CustomPlayerPref keys, plus a selected level kept only in memory. The lazily created
 * instance loads the level and boss count once. Stars and star rewards are read or written per
 * level on each call.
 */
using UnityEngine;

public class PlayerProgression {
	private const string Key_PlayerProgrssionLevel = "PlayerProgressionLevel";
	private const string Key_PlayerProgrssionStar = "PlayerProgressionStar_";
	private const string Key_PlayerGotStarReward = "PlayerGotStarReward_";
	private const string Key_ClearedBossCount = "ClearedBossCount";

	private static PlayerProgression m_Instance;
	private int m_iClearedBossCount;
	private int m_iCurrentProgressionLevel = 1;
	private int m_iSelectedProgressionLevel = 1;

	public PlayerProgression()
	{
		m_iCurrentProgressionLevel = CustomPlayerPref.GetInt(Key_PlayerProgrssionLevel, 1);
		m_iClearedBossCount = CustomPlayerPref.GetInt(Key_ClearedBossCount, 0);
	}


	public static PlayerProgression Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new PlayerProgression();
			}

			return m_Instance;
		}
	}
	
	// Progression member functions
	public int CurrentProgressionLevel
	{
		// Stored values above 60 are reported as 60, which also bounds PlayerTotalStarCount and
		// GetPlayerTier.
		get
		{
			// Even if player gets more levels more than 60 which is not possible. Added just to be safe.
			if(m_iCurrentProgressionLevel > 60)
			{
				return 60;
			}
			return m_iCurrentProgressionLevel;
		}

		set
		{
			m_iCurrentProgressionLevel = value;
			CustomPlayerPref.SetInt(Key_PlayerProgrssionLevel, m_iCurrentProgressionLevel);
		}
	}

	/// <summary>
	/// Not persisted, so it resets to 1 with each new instance. It must be set before
	/// SaveStarCount, which writes under this level.
	/// </summary>
	public int SelectedProgressionLevel
	{
		get
		{
			return m_iSelectedProgressionLevel;
		}

		set
		{
			m_iSelectedProgressionLevel = value;
		}
	}

	public int ClearedBossCount
	{
		get
		{
			return m_iClearedBossCount;
		}

		set
		{
			m_iClearedBossCount = value;
			CustomPlayerPref.SetInt(Key_ClearedBossCount, m_iClearedBossCount);
		}
	}

	public int GetStarCount(int levelNum)
	{
		return CustomPlayerPref.GetInt(Key_PlayerProgrssionStar + levelNum.ToString(), 0);
	}

	public void SaveStarCount(int starCount)
	{
		CustomPlayerPref.SetInt(Key_PlayerProgrssionStar + SelectedProgressionLevel.ToString(), starCount);
	}

	public void DeleteStarCount(int level)
	{
		CustomPlayerPref.DeleteKey (Key_PlayerProgrssionStar + level.ToString());
	}

	/// <summary>
	/// Levels with nothing saved report NO.
	/// </summary>
	public eGotFullStarReward GetStarReward(int levelNum)
	{
		int iReward = CustomPlayerPref.GetInt(Key_PlayerGotStarReward + levelNum.ToString(), (int)eGotFullStarReward.NO);
		return (eGotFullStarReward)iReward;
	}

	public void SaveStarReward(int levelNum)
	{
		CustomPlayerPref.SetInt(Key_PlayerGotStarReward + levelNum.ToString(), (int)eGotFullStarReward.YES);
	}

	/// <summary>
	/// Sums stars for levels 1 through the current level. For level 3 with 3, 2 and 0 stars saved,
	/// this returns 5.
	/// </summary>
	public int PlayerTotalStarCount() 
	{
		int iTotalStarCount = 0;
		for (int levelNum = 1; levelNum <= CurrentProgressionLevel; ++levelNum)
		{
			iTotalStarCount += GetStarCount (levelNum);
		}
		return iTotalStarCount;
	}

	/// <summary>
	/// Levels 1–15 map to tier I, 16–30 to II and 31–45 to III; anything higher gives IV. Level 0
	/// or below also gives tier I.
	/// </summary>
	public eTierType GetPlayerTier
    {
        get
        {
            if (CurrentProgressionLevel <= 15)
            {
                return eTierType.TIER_I;
            }
            else if (CurrentProgressionLevel <= 30)
            {
                return eTierType.TIER_II;
            }
            else if (CurrentProgressionLevel <= 45)
            {
                return eTierType.TIER_III;
            }
            else
            {
                return eTierType.TIER_IV;
            }
        }
    }


}
