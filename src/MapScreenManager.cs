/*
 * Loads the league table from a comma-separated resource once, when the lazily built singleton is
 * first reached, and exposes it as MapData rows in file order. Rows whose fight type is BOSS also
 * yield a BossBonusData built from columns 4 and 5, which are read only for those rows. Other
 * code, such as the exhibition rewards, indexes MapDataList by progression level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;

public class MapScreenManager {

	#region Data Members
	private static MapScreenManager m_instance;
	private List<MapData>	m_mapDataList			= new List<MapData>();
	private List<BossBonusData>	m_bossBonusDataList			= new List<BossBonusData>();
	#endregion

	#region Constructors
	private MapScreenManager() {
		ReadTextFile();
	}

	#endregion

	#region Private Methods
	private void ReadTextFile() {
		TextAsset textAsset = (TextAsset) Resources.Load("data/map/league");
		string[] lines = textAsset.text.Split('\n');
		foreach (string line in lines) {
			// Lines are trimmed only for this test, so a lone carriage return counts as empty. Any
			// line containing '#' is skipped.
			if(line.Trim().Contains("#") || string.IsNullOrEmpty(line.Trim())) continue;
			string[] lineSplits = line.Split(',');
			int						progressLevel		= int.Parse(lineSplits[0].Trim());
			// Upper-casing the text before Enum.Parse, which is case-sensitive in this form, lets
			// the file use any case but matches only enum members spelled in upper case.
			eFightType				fightType			= (eFightType) Enum.Parse(typeof(eFightType), lineSplits[1].ToUpper().Trim());
			string					fighterName1		= lineSplits[2].Trim();
			string					fighterName2		= lineSplits[3].Trim();
			// Invariant culture makes '.' the decimal separator whatever the device locale.
			float					fightTime			= float.Parse(lineSplits[6].Trim(), CultureInfo.InvariantCulture);
			string					mapImageName		= lineSplits[7].Trim();
			float					scoreToWin			= float.Parse(lineSplits[8].Trim(), CultureInfo.InvariantCulture);
			float					enemySpeedText			= float.Parse(lineSplits[9].Trim(), CultureInfo.InvariantCulture);
			float					enemyActualSpeed		= float.Parse(lineSplits[10].Trim(), CultureInfo.InvariantCulture);
			
			int						reward				= int.Parse(lineSplits[11].Trim());
			int						replayReward		= int.Parse(lineSplits[12].Trim());
			int						loseReward			= int.Parse(lineSplits[13].Trim());
			int						growthRateMax		= int.Parse(lineSplits[14].Trim());
			string					robotPrefab1		= lineSplits[15].Trim();
			string					robotPrefab2		= lineSplits[16].Trim();
			int						repairCost1			= int.Parse(lineSplits[17].Trim());
			int						repairCost2			= int.Parse(lineSplits[18].Trim());
			string					custom				= string.Empty;
			// Column 19 is optional; shorter rows get an empty custom value.
			if(lineSplits.Length > 19) {
				custom				= lineSplits[19].Trim();
			}

			MapData data = new MapData(progressLevel, fightType, fighterName1, fighterName2,
			                       	fightTime, mapImageName, scoreToWin, enemySpeedText, enemyActualSpeed,
			                       	reward, replayReward, loseReward, growthRateMax,
			                       	robotPrefab1, robotPrefab2, repairCost1, repairCost2, custom);
			m_mapDataList.Add(data);

			if(fightType == eFightType.BOSS) {
				int originalReward				= int.Parse(lineSplits[4]);
				int rangedPercent				= int.Parse(lineSplits[5]);

				BossBonusData bbd = new BossBonusData(progressLevel, originalReward, rangedPercent);
				m_bossBonusDataList.Add(bbd);
			}
		}
	}

	private eFightType GetFightType(int progressionLevel) {
		// Levels start at 1 while the list starts at 0, so level 1 reads the first row. This
		// relies on the file listing levels in order with no gaps.
		int index					= progressionLevel - 1;
		return m_mapDataList[index].FightType;
	}
	#endregion

	#region Properties
	public static MapScreenManager Instance {
		get { 
			if(m_instance == null) m_instance = new MapScreenManager(); 
			return m_instance;
		}
	}

	/// <summary>
	/// Returns the list itself, so callers see and can change the loaded rows.
	/// </summary>
	public List<MapData> MapDataList {
		get { return m_mapDataList; }
	}

	public List<BossBonusData> BossBonusDataList {
		get { return m_bossBonusDataList; }
	}
	#endregion
}
