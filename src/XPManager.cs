/*
 * The player's experience: XP inside the current level and the level, both saved in prefs. An item
 * is worth its instant price in gems as XP: a support card, an upgrade stage
 * ("<robot>_<health|lightdamage|heavydamage>_<stage>") or a robot. The XP each level needs and the
 * gems paid on reaching it are read from data/xp_levels. A level-up adds its gems to CombineReward
 * (paid by the level-up popup or the purchase) and names what the new level unlocks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class XPManager
{
	private const string Key_PlayerLevel = "PlayerLevel";
	private const string Key_PlayerXP = "PlayerXP";

	private static XPManager m_instance;

	private int m_currentLevel;
	private int m_currentXP;
	private string m_unlockContent = string.Empty;

	// Index 0 is level 1: the XP it needs to reach the next level, and the gems paid on reaching it.
	private List<int> m_targetXPList = new List<int>();
	private List<int> m_levelRewardList = new List<int>();

	private XPManager()
	{
		ReadDataFromFile();
		m_currentLevel = CustomPlayerPref.GetInt(Key_PlayerLevel, 1);
		m_currentXP = CustomPlayerPref.GetInt(Key_PlayerXP, 0);
		NewContentUnlock = string.Empty;
	}

	public static XPManager Instance
	{
		get
		{
			if(m_instance == null)
				m_instance = new XPManager();

			return m_instance;
		}
	}

	void ReadDataFromFile()
	{
		TextAsset data = (TextAsset)Resources.Load("data/xp_levels");
		string[] lines = data.text.Split('\n');

		// Rows are in level order: level, XP to the next level, gems on reaching this level.
		foreach (string str in lines)
		{
			if (str.Contains("#") || string.IsNullOrEmpty(str.Trim()))
				continue;

			string[] attributes = str.Split(',');
			m_targetXPList.Add(int.Parse(attributes[1].Trim()));
			m_levelRewardList.Add(int.Parse(attributes[2].Trim()));
		}
	}

	public int CurrentLevel
	{
		get { return m_currentLevel; }
	}

	public int CurrentXP
	{
		get { return m_currentXP; }
	}

	public int TargetXP
	{
		get { return m_targetXPList[Mathf.Min(m_currentLevel, m_targetXPList.Count) - 1]; }
	}

	public int CombineReward
	{
		get;
		set;
	}

	public string UnlockContent
	{
		get { return m_unlockContent; }
	}

	public string NewContentUnlock
	{
		get;
		set;
	}

	public bool AddCurrentXP(string id, bool save)
	{
		return AddXP(GetItemXP(id), save);
	}

	// The robot being fully upgraded is the selected one; its stages are still the ones it has.
	public bool AddXPFullyUpgradedRobot(string robotName)
	{
		RobotStats stats = UserData.Instance.SelectedRobot.Stats;
		return AddXP(GetRemainingUpgradeXP(stats.Health) + GetRemainingUpgradeXP(stats.LightDamage) + GetRemainingUpgradeXP(stats.HeavyDamage), true);
	}

	public int ProjectedXP(string id)
	{
		return Mathf.Min(m_currentXP + GetItemXP(id), TargetXP);
	}

	private bool AddXP(int xp, bool save)
	{
		bool levelUp = false;
		m_currentXP += xp;

		while(m_currentLevel < m_targetXPList.Count && m_currentXP >= TargetXP)
		{
			m_currentXP -= TargetXP;
			m_currentLevel++;

			if(!levelUp)
				m_unlockContent = string.Empty;
			levelUp = true;

			CombineReward += m_levelRewardList[m_currentLevel - 1];

			string unlock = GetUnlockContent(m_currentLevel);
			if(unlock != string.Empty)
			{
				m_unlockContent = unlock;
				NewContentUnlock = unlock;
			}
		}

		// At the last level the bar stays full.
		m_currentXP = Mathf.Min(m_currentXP, TargetXP);

		if(save)
		{
			CustomPlayerPref.SetInt(Key_PlayerLevel, m_currentLevel);
			CustomPlayerPref.SetInt(Key_PlayerXP, m_currentXP);
		}

		return levelUp;
	}

	private int GetItemXP(string id)
	{
		if(string.IsNullOrEmpty(id))
			return 0;

		SupportCardData card = SupportCardManager.Instance.GetCardDetails(id);
		if(card != null)
			return card.InstantBuyCost;

		string[] parts = id.Split('_');
		int stage;
		if(parts.Length > 2 && int.TryParse(parts[parts.Length - 1], out stage))
		{
			string upgrade = parts[parts.Length - 2];
			string robotName = id.Substring(0, id.Length - upgrade.Length - parts[parts.Length - 1].Length - 2);
			RobotStats stats = new RobotInfo(robotName).Stats;

			Stat stat = stats.HeavyDamage;
			if(upgrade == eUpgradeType.Health.ToString().ToLower())
				stat = stats.Health;
			else if(upgrade == eUpgradeType.LightDamage.ToString().ToLower())
				stat = stats.LightDamage;

			return stat.UpgradeStaticDataList[stage - 1].InstantPrice;
		}

		// A robot; the base name of a pro robot is worth nothing unless it is a robot too.
		if(Resources.Load("data/robot/" + id, typeof(TextAsset)) == null)
			return 0;

		return new RobotInfo(id).InstantBuyPrice;
	}

	private int GetRemainingUpgradeXP(Stat stat)
	{
		int xp = 0;
		for(int i = stat.UpgradeStage; i < stat.MAX_UPGRADE; i++)
			xp += stat.UpgradeStaticDataList[i].InstantPrice;

		return xp;
	}

	private string GetUnlockContent(int level)
	{
		foreach(FactionRobot robot in RobotDataReader.Instance.AllRobotList)
		{
			if(new RobotInfo(robot.robotName).UnlockLevel == level)
				return "robots";
		}

		List<SupportCardData> cards = new List<SupportCardData>(SupportCardManager.Instance.AllCards);
		cards.AddRange(SupportCardManager.Instance.FactionCards);
		cards.AddRange(SupportCardManager.Instance.GenCards);
		if(cards.Exists(card => card.UnlockLevel == level))
			return "supportcard";

		return string.Empty;
	}
}
