/*
 * The robot packs sold in the shop, read from data/RobotsShop. Buying or restoring a pack under any
 * of its product ids gives the pack's robots the player does not own yet, with their XP; the gems of
 * a level-up are paid at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotPacksManager
{
	static RobotPacksManager m_instance = null;

	List<RobotsPackData> m_robotPacks;

	private RobotPacksManager()
	{
		ReadDataFromFile();
	}

	public static RobotPacksManager Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new RobotPacksManager();

			return m_instance;
		}
	}

	public List<RobotsPackData> RobotPacks
	{
		get
		{
			return m_robotPacks;
		}
	}

	void ReadDataFromFile()
	{
		m_robotPacks = new List<RobotsPackData>();
		TextAsset data = (TextAsset)Resources.Load("data/RobotsShop");
		string[] lines = data.text.Split('\n');

		foreach (string str in lines)
		{
			if (str.Contains("#") || string.IsNullOrEmpty(str.Trim()))
				continue;

			string[] attributes = str.Split(',');

			RobotsPackData pack = new RobotsPackData(attributes[0].Trim(), attributes[1].Trim(),
				attributes[2].Trim(), attributes[3].Trim(), attributes[4].Trim(), attributes[5].Trim(),
				int.Parse(attributes[6].Trim()), attributes[7].Trim(), attributes[8].Trim(), attributes[9].Trim());

			m_robotPacks.Add(pack);
		}
	}

	public void RestoreRobotPack(string productId)
	{
		RobotsPackData pack = m_robotPacks.Find(a => a.RobotsProductID == productId || a.RobotsOfferProductID == productId ||
			a.OldRobotProductID == productId || a.OldRobotOfferProductID == productId);

		// Other products (the buffs) also end up here.
		if (pack == null)
			return;

		GiveRobot(pack.RobotName1);
		GiveRobot(pack.RobotName2);
		GiveRobot(pack.RobotName3);

		UserData.Instance.BalanceCurrency.AddGems(XPManager.Instance.CombineReward);
		XPManager.Instance.CombineReward = 0;
	}

	void GiveRobot(string robotName)
	{
		if (string.IsNullOrEmpty(robotName) || UserData.Instance.OwnedRobots.Contains(robotName))
			return;

		UserData.Instance.OwnRobotInRealMoney(robotName, false);

		string robName = robotName;
		if (robName.Contains("_"))
			robName = robotName.Substring(0, robName.IndexOf('_'));

		XPManager.Instance.AddCurrentXP(robName, true);
	}
}
