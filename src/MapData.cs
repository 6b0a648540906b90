/*
 * Holds one fight level's settings, set once by the constructor and exposed through getter-only
 * properties, so no code outside the class can change a built instance. ReadEventFile in
 * EventManager builds one per line of an event map file, passing 0 for the full-star and replay
 * rewards and an empty taunt id.
 */
using UnityEngine;

public class MapData
{
    /// <summary>
    /// Taken as given from the file; nothing here checks it against the entry's position in a list.
    /// </summary>
    private int m_iLevelNumber;
    private eFightType m_eFightType;

    private string m_strBossName;
    private string m_strOwnerName;
    /// <summary>
    /// Fight time, health and both damage values are floats that ReadEventFile parses with
    /// invariant culture.
    /// </summary>
    private float m_fFightTime;
    private string m_sOpponentRobotName;
    private float m_fHealth;
    private float m_fLightDamage;
    private float m_fHeavyDamage;

    /// <summary>
    /// Of the four rewards, win and lose come from map file columns; full-star and replay are zero
    /// for event fights.
    /// </summary>
    private int m_iFightWinReward;
    private int m_iFullStarReward;
    private int m_iReplayReward;
    private int m_iLoseReward;
	


    private string m_strArena;
    private string m_strAIFile;

    /// <summary>
    /// Passed through unchanged from the last two numeric columns of a map row.
    /// </summary>
    private int m_smartLevelUpPoints;
    private int m_smartLevelDownPoints;

    /// <summary>
    /// Empty for fights built by ReadEventFile.
    /// </summary>
    private string m_opponent_taunt_id;

    /// <summary>
    /// Arguments are stored in order with no validation, so nulls or negative amounts pass straight
    /// through. Callers must keep the positional order of all 18 parameters, since neighbours often
    /// share a type and a swap would still compile.
    /// </summary>
    public MapData(int levelNum, eFightType type, string bossName, string ownerName, float fightTime, string opponentName,
		float health, float lightDamage, float heavyDamage, int fightWinReward, int starReward, int replayReward, int loseReward,
		string arena, string aifile,int smartLevelUpPoints,int smartLevelDownPoints,string tauntId)
    {
        m_iLevelNumber = levelNum;
        m_eFightType = type;
        m_strBossName = bossName;
        m_strOwnerName = ownerName;
        m_fFightTime = fightTime;
        m_sOpponentRobotName = opponentName;
        m_fHealth = health;
        m_fLightDamage = lightDamage;
        m_fHeavyDamage = heavyDamage;
        m_iFightWinReward = fightWinReward;
        m_iFullStarReward = starReward;
        m_iReplayReward = replayReward;
        m_iLoseReward = loseReward;
        m_strArena = arena;
        m_strAIFile = aifile;
        m_smartLevelUpPoints = smartLevelUpPoints;
        m_smartLevelDownPoints = smartLevelDownPoints;
        m_opponent_taunt_id = tauntId; 
    }

    public int LevelNumber
    {
        get
        {
            return m_iLevelNumber;
        }
    }

    public eFightType FightType
    {
        get
        {
            return m_eFightType;
        }
    }

    public string BossName
    {
        get
        {
            return m_strBossName;
        }
    }

    /// <summary>
    /// Holds the constructor's ownerName argument under a different property name.
    /// </summary>
    public string RobotOwnerName
    {
        get
        {
            return m_strOwnerName;
        }
    }

    public float FightTime
    {
        get
        {
            return m_fFightTime;
        }
    }

    public string OpponentRobotName
    {
        get
        {
            return m_sOpponentRobotName;
        }
    }

    public float Health
    {
        get
        {
            return m_fHealth;
        }
    }

    public float LightDamage
    {
        get
        {
            return m_fLightDamage;
        }
    }

    public float HeavyDamage
    {
        get
        {
            return m_fHeavyDamage;
        }
    }

    public int FightWinReward
    {
        get
        {
            return m_iFightWinReward;
        }
    }

    public int FullStarReward
    {
        get
        {
            return m_iFullStarReward;
        }
    }

    public int ReplayReward
    {
        get
        {
            return m_iReplayReward;
        }
    }

    public int LoseReward
    {
        get
        {
            return m_iLoseReward;
        }
    }

    public string Arena
    {
        get
        {
            return m_strArena;
        }
    }

    public string AIFile
    {
        get
        {
            return m_strAIFile;
        }
    }

    public int SmartLevelUpPoints
    {
        get
        {
            return m_smartLevelUpPoints;
        }
    }

    public int SmartLevelDownPoints
    {
        get
        {
            return m_smartLevelDownPoints;
        }
    }

    public string OpponentTauntId
    {
        get
        {
            return m_opponent_taunt_id;
        }
    }
}
