/*
 * Loads achievement definitions from a text resource, restores progress counters from
 * CustomPlayerPref, and turns counter updates into star awards. Each counter property saves its
 * new value and then calls CheckAchieveCondition with a fixed list index. Because of this, the
 * order of rows in the data file must match those indexes, from 0 for win fights through 5 for map
 * reach. An award raises the row's state by one star, bumps the reward and completion totals, and
 * shows a notification when ShowAchievementNotification is present. It also reports the star to
 * CustomGCManager and to CustomGPManager. The single instance is built lazily on first access to
 * Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager
{
	/// <summary>
	/// Created by Instance; the constructor is private, so no other instance can exist.
	/// </summary>
	private static AchievementManager m_instance;
	/// <summary>
	/// One entry per accepted line of the achievements resource, in file order;
	/// CheckAchieveCondition addresses entries only by this position.
	/// </summary>
	private List<AchievementData> m_achievementDataList = new List<AchievementData>();
	
	/// <summary>
	/// Prefix for the stored star state of each achievement; the achievement name from the data
	/// file is appended to it.
	/// </summary>
	private const string key_achievementStatus = "AchievementStatus_";
	
	/// <summary>
	/// Count of star awards not yet collected; CheckAchieveCondition raises it by one per star.
	/// </summary>
	private int m_iRemainingAchievementRewardToCollect;
	private int m_iWinFightCount;
	private int m_iGoldMissionsCount;
	private int m_iStorageMissionsCount;
	private int m_iBuyRobotCount;
	private int m_iEarnGoldCount;
	private int m_iReachFightOnMapCount;
	/// <summary>
	/// Raw stored total; the TotalCompleteAchievements getter caps what callers see at
	/// TotalAchievements.
	/// </summary>
	private int m_iTotalCompleteAchievements;
	
	private AchievementManager()
	{
		// Both loads finish before Instance returns, so every property already sees file and
		// stored data.
		ReadTextFile();
		ReadFromPlayerPrefs();
	}
	
	private void ReadTextFile()
	{
		string[] achievementValuesPerLine;
		string achievementName;
        int winFightCount;
		int goldMissionsCount;
		int storageMissionsCount;
		int buyRobotCount;
		int earnGoldCount;
		int reachFightOnMap;
		int achievementStatus;
		eAchievementState achievementState;
		
		// Resources.Load returns null when the asset is missing, and the cast then makes the .text
		// access throw.
		TextAsset textAsset = (TextAsset)Resources.Load("data/achievements");
		string[] allLines = textAsset.text.Split('\n');

		foreach(string line in allLines)
		{
			// A '#' anywhere on the line skips it, not only at the start; blank or whitespace-only
			// lines are skipped too. Splitting on '\n' can leave a trailing '\r', which the Trim
			// calls on each field remove.
			if(line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
				continue;
			
			// Each row needs at least seven comma-separated fields: a name and six integers. Fewer
			// fields throw IndexOutOfRangeException, and a non-integer throws FormatException from
			// int.Parse.
			achievementValuesPerLine = line.Split(',');
			achievementName = achievementValuesPerLine[0].Trim();
            winFightCount = int.Parse(achievementValuesPerLine[1].Trim());
			goldMissionsCount = int.Parse(achievementValuesPerLine[2].Trim());
			storageMissionsCount = int.Parse(achievementValuesPerLine[3].Trim());
			buyRobotCount = int.Parse(achievementValuesPerLine[4].Trim());
			earnGoldCount = int.Parse(achievementValuesPerLine[5].Trim());
			reachFightOnMap = int.Parse(achievementValuesPerLine[6].Trim());
			
			//read its achievement state from playerpref
			achievementStatus = CustomPlayerPref.GetInt(key_achievementStatus + achievementName, 0);
			// With no stored value, the default 0 is cast to the enum, so a new achievement starts
			// in whatever state has value 0.
			achievementState = (eAchievementState)achievementStatus;
			
			AchievementData achievementData = new AchievementData(achievementName, winFightCount, goldMissionsCount, storageMissionsCount, buyRobotCount, earnGoldCount, reachFightOnMap, achievementState);
			m_achievementDataList.Add(achievementData);
		}
	}
	
	private void ReadFromPlayerPrefs()
	{
		// The fields still hold 0 at this point, so 0 is the default for every counter never
		// stored. The reward counter is stored under the key "TotalAchievementRewardToCollect".
		m_iRemainingAchievementRewardToCollect = CustomPlayerPref.GetInt("TotalAchievementRewardToCollect", m_iRemainingAchievementRewardToCollect);
		m_iWinFightCount = CustomPlayerPref.GetInt("WinFightCount", m_iWinFightCount);
		m_iGoldMissionsCount = CustomPlayerPref.GetInt("GoldMissionsCount", m_iGoldMissionsCount);
		m_iStorageMissionsCount = CustomPlayerPref.GetInt("StorageMissionsCount", m_iStorageMissionsCount);
		m_iBuyRobotCount = CustomPlayerPref.GetInt("BuyRobotCount", m_iBuyRobotCount);
		m_iEarnGoldCount = CustomPlayerPref.GetInt("EarnGoldCount", m_iEarnGoldCount);
		m_iReachFightOnMapCount = CustomPlayerPref.GetInt("ReachFightOnMapCount", m_iReachFightOnMapCount);
		m_iTotalCompleteAchievements = CustomPlayerPref.GetInt("TotalCompleteAchievements", m_iTotalCompleteAchievements);
	}
	
	public static AchievementManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new AchievementManager();
			}
			
			return m_instance;
		}
	}
	
	/// <summary>
	/// Example: WinFightCount++ reads the counter, adds one, and through this setter saves the
	/// result and re-checks row 0.
	/// </summary>
	public int WinFightCount
	{
		get
		{
			return m_iWinFightCount;
		}
		set
		{
			m_iWinFightCount = value;
			CustomPlayerPref.SetInt("WinFightCount", m_iWinFightCount);
			
			//check whether next star awarded
			CheckAchieveCondition(0, m_iWinFightCount);
		}
	}
	
	/// <summary>
	/// Same save-then-check pattern as WinFightCount, against row 1.
	/// </summary>
	public int GoldMissionCount
	{
		get
		{
			return m_iGoldMissionsCount;
		}
		set
		{
			m_iGoldMissionsCount = value;
			CustomPlayerPref.SetInt("GoldMissionsCount", m_iGoldMissionsCount);
			
			//check whether next star awarded
			CheckAchieveCondition(1, m_iGoldMissionsCount);
		}
	}
	
	public int StorageMissionCount
	{
		get
		{
			return m_iStorageMissionsCount;
		}
		set
		{
			m_iStorageMissionsCount = value;
			CustomPlayerPref.SetInt("StorageMissionsCount", m_iStorageMissionsCount);
			
			//check whether next star awarded
			CheckAchieveCondition(2, m_iStorageMissionsCount);
		}
	}
	
	/// <summary>
	/// Same pattern, against row 3.
	/// </summary>
	public int BuyRobotCount
	{
		get
		{
			return m_iBuyRobotCount;
		}
		set
		{
			m_iBuyRobotCount = value;
			CustomPlayerPref.SetInt("BuyRobotCount", m_iBuyRobotCount);
			
			//check whether next star awarded
			CheckAchieveCondition(3, m_iBuyRobotCount);
		}
	}
	
	public int EarnGoldCount
	{
		get
		{
			return m_iEarnGoldCount;
		}
		set
		{
			m_iEarnGoldCount = value;
			CustomPlayerPref.SetInt("EarnGoldCount", m_iEarnGoldCount);
			
			//check whether next star awarded
			CheckAchieveCondition(4, m_iEarnGoldCount);
		}
	}
	
	/// <summary>
	/// Saved under "ReachFightOnMapCount" and checked against row 5.
	/// </summary>
	public int ReachFightOnMap
	{
		get
		{
			return m_iReachFightOnMapCount;
		}
		set
		{
			m_iReachFightOnMapCount = value;
			CustomPlayerPref.SetInt("ReachFightOnMapCount", m_iReachFightOnMapCount);
			
			//check whether next star awarded
			CheckAchieveCondition(5, m_iReachFightOnMapCount);
		}
	}
	
	/// <summary>
	/// Each call checks only the next star for the row's current state, and it calls itself after
	/// each award, so one large jump can award several stars. Example: state ZERO_STAR, thresholds
	/// 10, 50 and 100, value 60. The first star is awarded; the second pass sees ONE_STAR and 60
	/// &gt;= 50 and awards the second; the third pass sees TWO_STAR and 60 &lt; 100 and stops.
	/// Reward and completion totals each rise by 2. indexOnList must be a valid list index,
	/// otherwise the list access throws.
	/// </summary>
	public void CheckAchieveCondition(int indexOnList, int CardCurrentValue)
	{
		switch(m_achievementDataList[indexOnList].AchievementState)
		{
		case eAchievementState.ZERO_STAR:
            // Reads the threshold through Instance, which is this same object because the
            // constructor is private.
            if (CardCurrentValue >= Instance.AchievementDataList[indexOnList].OneStarCondition)
            {
                m_achievementDataList[indexOnList].AchievementState = eAchievementState.ONE_STAR;

                // Going through the properties rather than the fields saves the new totals to
                // CustomPlayerPref.
                RemainingAchievementRewardToCollect++;
                TotalCompleteAchievements++;

                // The popup may not exist in the current scene; the star is still awarded and
                // reported without it.
                if(ShowAchievementNotification.Instance != null)
                {
                    ShowAchievementNotification.Instance.ShowNotification(m_achievementDataList[indexOnList].AchivementName, 1);
                }

                // report the achievement
                CustomGCManager.ReportAchievement (CustomGCManager.ReterieveID (m_achievementDataList [indexOnList].AchivementName, 1), 100);
                // The same star is also unlocked through CustomGPManager, using its own ID for the
                // name and star count.
                Prime31.CustomGPManager.Instance.ReportAchievement(Prime31.CustomGPManager.Instance.ReterieveID(m_achievementDataList [indexOnList].AchivementName, 1));

                // the same value may also meet the next star
                CheckAchieveCondition(indexOnList, CardCurrentValue);
            }
			break;
		case eAchievementState.ONE_STAR:
            if (CardCurrentValue >= Instance.AchievementDataList[indexOnList].TwoStarCondition)
            {
                m_achievementDataList[indexOnList].AchievementState = eAchievementState.TWO_STAR;

                RemainingAchievementRewardToCollect++;
                TotalCompleteAchievements++;

                if(ShowAchievementNotification.Instance != null)
                {
                    ShowAchievementNotification.Instance.ShowNotification(m_achievementDataList[indexOnList].AchivementName, 2);
                }

                // report the achievement
                CustomGCManager.ReportAchievement (CustomGCManager.ReterieveID (m_achievementDataList [indexOnList].AchivementName, 2), 100);
                Prime31.CustomGPManager.Instance.ReportAchievement(Prime31.CustomGPManager.Instance.ReterieveID(m_achievementDataList [indexOnList].AchivementName, 2));

                // the same value may also meet the next star
                CheckAchieveCondition(indexOnList, CardCurrentValue);
            }
			break;
		case eAchievementState.TWO_STAR:
            // THREE_STAR is the last state, so this branch does not call itself again after the
            // award.
            if (CardCurrentValue >= Instance.AchievementDataList[indexOnList].ThreeStarCondition)
            {
                m_achievementDataList[indexOnList].AchievementState = eAchievementState.THREE_STAR;

                RemainingAchievementRewardToCollect++;
                TotalCompleteAchievements++;

                if(ShowAchievementNotification.Instance != null)
                {
                    ShowAchievementNotification.Instance.ShowNotification(m_achievementDataList[indexOnList].AchivementName, 3);
                }

                // report the achievement
                CustomGCManager.ReportAchievement (CustomGCManager.ReterieveID (m_achievementDataList [indexOnList].AchivementName, 3), 100);
                Prime31.CustomGPManager.Instance.ReportAchievement(Prime31.CustomGPManager.Instance.ReterieveID(m_achievementDataList [indexOnList].AchivementName, 3));
            }
			break;
		case eAchievementState.THREE_STAR:
			//dont do anything, user has collected all 3 stars
			break;
		}
	}

	/// <summary>
	/// Saved under "TotalAchievementRewardToCollect" on every set.
	/// </summary>
	public int RemainingAchievementRewardToCollect
	{
		get
		{
			return m_iRemainingAchievementRewardToCollect;
		}
		set 
		{
			m_iRemainingAchievementRewardToCollect = value;
			CustomPlayerPref.SetInt("TotalAchievementRewardToCollect", m_iRemainingAchievementRewardToCollect);
		}
	}
	
	public int TotalCompleteAchievements
	{
		get
		{
			// Example: 6 rows give TotalAchievements 18, so a stored 20 reads as 18.
			if(m_iTotalCompleteAchievements > TotalAchievements)
				return TotalAchievements;
			
			return m_iTotalCompleteAchievements;
		}
		
		set
		{
			m_iTotalCompleteAchievements = value;
			CustomPlayerPref.SetInt("TotalCompleteAchievements", m_iTotalCompleteAchievements);
		}
	}
	
	public List<AchievementData> AchievementDataList
	{
		get
		{
			return m_achievementDataList;
		}
	}
	
	public int TotalAchievements
	{
		get
		{
			// Three stars per achievement row.
			return AchievementDataList.Count * 3;
		}
	}
}
