/*
 * Loads robot names from two comma-separated text resources and answers lookups by faction and by
 * tier. Each line's first field names an enum value and the rest are robot names. Through the
 * lazily created singleton, the constructor runs ReadRobotData. That method must build the faction
 * list first, because MakeRobotList filters it. The tier table loads on its own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RobotDataReader {
	private static RobotDataReader m_instance;
	
	private List<FactionRobot> m_robotFactionList;
	
	private List<string> m_factionAmericaRobotList;
	private List<string> m_factionAsiaRobotList;
	private List<string> m_factionAfricaRobotList;

    /// <summary>
    /// Maps each tier named in the tier file to its robot names, in file order.
    /// </summary>
    private Dictionary<eTierType, List<string>> m_tierBasedRobotList;

    private RobotDataReader()
	{
        ReadRobotData();
    }
	
	/// <summary>
	/// Each line yields one entry per name, so "AMERICA,a,b" adds two. The first field is parsed
	/// untrimmed, and Enum.Parse throws if it matches no eFactionType. Names are trimmed, which
	/// strips a trailing carriage return.
	/// </summary>
	private void MakeRobotListWithFaction() {
		m_robotFactionList = new List<FactionRobot>();
		TextAsset tAsset = (TextAsset)Resources.Load("data/robot/faction");
        string[] lines = tAsset.text.Split('\n');
		for (int i = 0; i < lines.Length; i ++) {
			if (string.IsNullOrEmpty(lines[i])) {
				continue;
			}
			string[] data = lines[i].Split(',');
			for (int j = 1; j < data.Length; j ++) {
				eFactionType faction = (eFactionType)Enum.Parse(typeof(eFactionType), data[0]);
				FactionRobot fRobot = new FactionRobot(faction, data[j].Trim());
				m_robotFactionList.Add(fRobot);
			}
		}
	}

	/// <summary>
	/// Each list is replaced by a new filtered list from GetRobotNameList, which keeps file order.
	/// </summary>
	private void MakeRobotList() {
		m_factionAmericaRobotList = new List<string>();
		m_factionAmericaRobotList = GetRobotNameList(eFactionType.AMERICA);
		
		m_factionAsiaRobotList = new List<string>();
		m_factionAsiaRobotList = GetRobotNameList(eFactionType.ASIA);
		
		m_factionAfricaRobotList = new List<string>();
		m_factionAfricaRobotList = GetRobotNameList(eFactionType.AFRICA);
	}

    /// <summary>
    /// Lines that are blank after trimming are skipped. An unknown tier name makes Enum.Parse
    /// throw, and a tier on two lines makes Dictionary.Add throw.
    /// </summary>
    private void LoadTierBasedRobotList()
    {
        TextAsset tAsset = (TextAsset)Resources.Load("data/robot/tier");
        string[] lines = tAsset.text.Split('\n');
            

        m_tierBasedRobotList = new Dictionary<eTierType, List<string>>();
        for (int i = 0; i < lines.Length; i++){
            if (!string.IsNullOrEmpty(lines[i].Trim())) {
	            string[] data = lines[i].Split(',');
				string tierType = (data[0].Trim());
				eTierType eTier = (eTierType)(Enum.Parse(typeof(eTierType), tierType));

				m_tierBasedRobotList.Add(eTier, new List<string>());

                for (int j = 1; j < data.Length; j ++)
                {
                   m_tierBasedRobotList[eTier].Add(data[j].Trim());
                }             
            }
        }
    }

    /// <summary>
    /// A tier absent from the file returns false rather than throwing.
    /// </summary>
    private bool IsRobotInTier(eTierType tierType, string robotName)
    {
        if (m_tierBasedRobotList.ContainsKey(tierType))
        {
            List<string> robotList = m_tierBasedRobotList[tierType];
            if ( robotList.Contains(robotName))
            {
                return true;
            }
        }
        return false;
    }

	private List<string> GetRobotNameList(eFactionType factionType) {
		List<string> robotNameList = new List<string>();
		foreach (FactionRobot robot in m_robotFactionList) {
			if (robot.faction == factionType) {
				robotNameList.Add(robot.robotName);
			}
		}
		return robotNameList;
	}

	public static RobotDataReader Instance
	{
		get {
			if (m_instance == null)
			{
				m_instance = new RobotDataReader ();    
				
			}	
			return m_instance;
		}
	}
	
	public List<string> FactionAmericaRobotList
	{
		get {
			return m_factionAmericaRobotList;
		}
	}
	
	public List<string> FactionAsiaRobotList
	{
		get {
			return m_factionAsiaRobotList;
		}
	}
	
	public List<string> FactionAfricaRobotList
	{
		get {
			return m_factionAfricaRobotList;
		}
	}

	public List<FactionRobot> AllRobotList { 
		get {
			return m_robotFactionList;
		}
	}

	public Dictionary<eTierType, List<string>> RobotListByTier
	{
		get 
		{
			return m_tierBasedRobotList;
		}
	}

    /// <summary>
    /// Works on a new list built from the stored one, so removals leave the table intact. Names
    /// containing "_se" are dropped, and i steps back after each removal so the shifted next
    /// element is still checked: ["a","b_se","c"] gives ["a","c"]. An unknown tier yields an empty
    /// list.
    /// </summary>
    public List<string> GetNormalRobotsList(eTierType tierType)
    {	         			
        List<string> robotList = new List<string>();
        if (m_tierBasedRobotList.ContainsKey(tierType))
        {
            robotList = new List<string>(m_tierBasedRobotList[tierType]);
        }

        for(int i = 0; i < robotList.Count;i++)
        {
            if(robotList[i].Contains("_se"))
            {
                robotList.RemoveAt(i);
                i--;
            }
        }
        return robotList;
    }
	
    /// <summary>
    /// Unlike GetNormalRobotsList, this returns the stored list itself, so a caller's changes alter
    /// the table. An unknown tier gives a new empty list.
    /// </summary>
    public List<string> GetRobotsList(eTierType tierType)
    {	         			
        List<string> robotList = new List<string>();
        if (m_tierBasedRobotList.ContainsKey(tierType))
        {
            robotList = m_tierBasedRobotList[tierType];
        }
 
        return robotList;
    }

    public bool IsRobotInList(string robotName)
    {
        if (IsRobotInTier(eTierType.TIER_I, robotName)
            || IsRobotInTier(eTierType.TIER_II, robotName)
            || IsRobotInTier(eTierType.TIER_III, robotName)
            || IsRobotInTier(eTierType.TIER_IV, robotName))
        {
            return true;
        }
        return false;      
    }

    public eTierType GetTier(string robotName)
    {
        if(IsRobotInTier(eTierType.TIER_I,robotName))
        {
            return eTierType.TIER_I;
        }
        else if (IsRobotInTier(eTierType.TIER_II, robotName))
        {
            return eTierType.TIER_II;
        }
        else if (IsRobotInTier(eTierType.TIER_III, robotName))
        {
            return eTierType.TIER_III;
        }
        else if (IsRobotInTier(eTierType.TIER_IV, robotName))
        {
            return eTierType.TIER_IV;
        }
        return eTierType.NONE;
    }

    private void ReadRobotData()
    {			
        MakeRobotListWithFaction ();
		MakeRobotList ();
		LoadTierBasedRobotList ();
   
    }
}
