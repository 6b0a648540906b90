/*
 * Picks, stores and times a player-versus-opponent exhibition fight. ExhibitionFightManager is a
 * lazily built singleton whose constructor reads the availability flag and the two chosen robot
 * names from CustomPlayerPref, then compares the stored next-fight time with the clock and
 * re-enables the fight once that time has passed. Robot rows come from a comma-separated resource
 * file and are loaded into ExhibitionRobotData objects. An empty stored name triggers a random
 * pick, while stored names are looked up again in the file. ExhibitionTimeSlots splits the day
 * into six four-hour slots and supplies the slot boundary that SetNextExhibitionFightTime stores
 * as the next fight time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExhibitionFightManager {

	#region Constants
	/// <summary>
	/// Keys in CustomPlayerPref for the flag (1 or 0), the next fight time as a DateTime.ToBinary
	/// string, and the two robot names.
	/// </summary>
	private const string Key_exhibitionFightAvailable			= "ExhibitionFightAvailable";
	private const string Key_nextExhibitionTime					= "NextExhibitionTime";
	private const string Key_exhibitionFightPlayerRobot			= "ExhibitionFightPlayerRobot";
	private const string Key_exhibitionFightOpponentRobot		= "ExhibitionFightOpponentRobot";

	#endregion

	#region Data Members
	private static ExhibitionFightManager m_instance;

	/// <summary>
	/// In-memory copies of the stored flag and names; the setters of the matching properties write
	/// them through to CustomPlayerPref.
	/// </summary>
	private bool m_exhibitionFightAvailable 						= true;
	private string m_exhibitionPlayerRobotName						= string.Empty;
	private string m_exhibitoinOpponentRobotName					= string.Empty;

	/// <summary>
	/// Rows matched to the stored names. Only _SetData fills them, so they stay null until it runs.
	/// </summary>
	private ExhibitionRobotData				m_erd_PlayerRobo				= null;
	private ExhibitionRobotData				m_erd_opponent					= null;
	private List<ExhibitionRobotData>		m_list_exhibitionRobots			= new List<ExhibitionRobotData>();

	/// <summary>
	/// Overwritten on every read of WinReward and LoseReward, so they hold only the last computed
	/// value.
	/// </summary>
	private static int			m_winReward;
	private static int			m_loseReward;

	#endregion

	#region Constructors
	private ExhibitionFightManager() {
		_ReadData();
	}

	#endregion

	#region Private Methods
	/// <summary>
	/// Rebuilds the robot list from the resource text, one row per line with ten comma-separated
	/// columns: name, generation, category, player health/light/heavy, opponent health/light/heavy
	/// and probability. A line containing '#' anywhere is skipped, as is an empty line. The name
	/// column is not trimmed, so later name matching compares its exact text. The numeric columns
	/// are trimmed, parsed as integers and cast to the enums with no range check.
	/// </summary>
	private void _CreateDataFromFile() {
		// Clearing first stops repeated calls from duplicating rows, since every availability
		// check with a stored time reloads the file.
		m_list_exhibitionRobots.Clear();
		TextAsset textAsset = (TextAsset) Resources.Load("data/exhibition_mode/exhibition");
		string[] lines = textAsset.text.Split('\n');
		foreach (string line in lines) {
			if (line.Contains("#") || string.IsNullOrEmpty(line)) continue;
			string[] lineSplits = line.Split(',');
			string					name			= lineSplits[0];
			eGenerationType			generation		= (eGenerationType) (int.Parse(lineSplits[1].Trim()));
			eGenCategoryType		category		= (eGenCategoryType) (int.Parse(lineSplits[2].Trim()));
			int						playerHealth	= int.Parse(lineSplits[3].Trim());
			int						playerLight		= int.Parse(lineSplits[4].Trim());
			int						playerHeavy		= int.Parse(lineSplits[5].Trim());
			int						opponentHealth	= int.Parse(lineSplits[6].Trim());
			int						opponentLight	= int.Parse(lineSplits[7].Trim());
			int						opponentHeavy	= int.Parse(lineSplits[8].Trim());
			int						probability		= int.Parse(lineSplits[9].Trim());

			ExhibitionRobotData data = new ExhibitionRobotData(name, generation, category, playerHealth, playerLight, playerHeavy, opponentHealth, opponentLight, opponentHeavy, probability);
			m_list_exhibitionRobots.Add(data);
		}
	}

	private void _ReadData() {
		// Missing keys fall back to available (1) and to the current empty names.
		m_exhibitionFightAvailable			= CustomPlayerPref.GetInt(Key_exhibitionFightAvailable, 1) == 1 ? true : false;
		m_exhibitionPlayerRobotName			= CustomPlayerPref.GetString(Key_exhibitionFightPlayerRobot, m_exhibitionPlayerRobotName);
		m_exhibitoinOpponentRobotName		= CustomPlayerPref.GetString(Key_exhibitionFightOpponentRobot, m_exhibitoinOpponentRobotName);

		_CheckExhibitionAvailability();
	}

	private void _SetNextExhibitionFightTime() {
		// Stores the end of the slot holding the current local time; for example, at 14:30 it
		// stores today at 16:00, and _CheckExhibitionAvailability later compares the clock against
		// it.
		CustomPlayerPref.SetString(Key_nextExhibitionTime, ExhibitionTimeSlots.Instance.GetNextExhibitionFightTime(System.DateTime.Now).ToBinary().ToString());
	}

	/// <summary>
	/// A stored time earlier than now re-enables the fight, and a time still ahead leaves the flag
	/// unchanged. With no stored time yet, it stores today's midnight, which has already passed,
	/// and enables the fight without loading robots.
	/// </summary>
	private void _CheckExhibitionAvailability () {
		if(CustomPlayerPref.HasKey(Key_nextExhibitionTime)) {
			long eTime 		= System.Convert.ToInt64(CustomPlayerPref.GetString(Key_nextExhibitionTime, "0"));
			// Despite its name, now is a flag: 0 once the stored time has passed and 1 while it is
			// still ahead.
			long now		= System.DateTime.FromBinary(eTime).Subtract(System.DateTime.Now).TotalSeconds < 0 ? 0 : 1;

			if(now == 0) EnableExhibitionFight();
			_SetData();
		}
		else {
			CustomPlayerPref.SetString(Key_nextExhibitionTime, System.DateTime.Now.Date.Add(new TimeSpan(0, 0, 0)).ToBinary().ToString());
			EnableExhibitionFight();
		}
	}

	/// <summary>
	/// Reloads the file on each call. If either name is empty, both robots are chosen again, so a
	/// lone stored name is replaced; otherwise both rows are found again by name.
	/// </summary>
	private void _SetData() {
		_CreateDataFromFile();
		if(m_exhibitionPlayerRobotName == string.Empty || m_exhibitoinOpponentRobotName == string.Empty) {
			SelectPlayerRobot();
			SelectOpponentRobot();
		}
		else {
			SetPreviouslySelectedPlayerRobots();
		}
	}

	/// <summary>
	/// FirstOrDefault leaves a field null when no row has the stored name. Reading the name
	/// properties here does not recurse into _SetData, because both names are non-empty on this
	/// path.
	/// </summary>
	private void SetPreviouslySelectedPlayerRobots() {
		m_erd_PlayerRobo = (from robot in m_list_exhibitionRobots
		                    where robot.Name == ExhibitionPlayerRobotName
		                    select robot).FirstOrDefault();
		m_erd_opponent = (from robot in m_list_exhibitionRobots
		                  where robot.Name == ExhibitionOpponentRobotName
		                  select robot).FirstOrDefault();
	}

	/// <summary>
	/// Ordering by a fresh Guid per row shuffles the list, so the first element is a random row.
	/// Its name is saved through the property setter.
	/// </summary>
	private void SelectPlayerRobot() {
		m_erd_PlayerRobo = (from emp in m_list_exhibitionRobots
		                    orderby Guid.NewGuid()
		                    select emp into robot
		                    select robot).FirstOrDefault();
		ExhibitionPlayerRobotName = m_erd_PlayerRobo.Name;
	}

	/// <summary>
	/// Random pick limited to rows with a different name, the same generation and a category whose
	/// enum value is at most the player's. For example, a player row with category value 2 allows
	/// opponents with values 0, 1 or 2. It must run after SelectPlayerRobot, which sets
	/// m_erd_PlayerRobo.
	/// </summary>
	private void SelectOpponentRobot() {
		m_erd_opponent = (from emp in m_list_exhibitionRobots
		                  orderby Guid.NewGuid()
		                  select emp into robot
		                  where robot.Name != m_erd_PlayerRobo.Name && robot.Generation == m_erd_PlayerRobo.Generation && robot.Category <= m_erd_PlayerRobo.Category
		                  select robot).FirstOrDefault();
		ExhibitionOpponentRobotName = m_erd_opponent.Name;
	}

	#endregion

	#region Properties

	public static ExhibitionFightManager Instance {
		get { 
			if(m_instance == null) m_instance = new ExhibitionFightManager(); 
			return m_instance;
		}
	}

	/// <summary>
	/// Reading re-runs the time check before answering, so the flag turns true as soon as the
	/// stored time passes; with a stored time, that check also reloads the robot file. Writing
	/// persists 1 or 0.
	/// </summary>
	public bool IsExhibitionFightAvailable {
		get { 
			_CheckExhibitionAvailability();
			return m_exhibitionFightAvailable; 
		}
		set { 
			m_exhibitionFightAvailable			= value;
			CustomPlayerPref.SetInt(Key_exhibitionFightAvailable, m_exhibitionFightAvailable ? 1: 0);
		}
	}

	/// <summary>
	/// An empty name triggers _SetData, which chooses and stores both robots before the value is
	/// returned.
	/// </summary>
	public string ExhibitionPlayerRobotName {
		get {
			if(string.IsNullOrEmpty(m_exhibitionPlayerRobotName)) _SetData();
			return m_exhibitionPlayerRobotName;
		} 
		set {
			m_exhibitionPlayerRobotName	= value; 
			CustomPlayerPref.SetString(Key_exhibitionFightPlayerRobot, m_exhibitionPlayerRobotName);
		}
	}

	/// <summary>
	/// Uses the same lazy selection as the player name.
	/// </summary>
	public string ExhibitionOpponentRobotName {
		get {
			if(string.IsNullOrEmpty(m_exhibitoinOpponentRobotName)) _SetData();
			return m_exhibitoinOpponentRobotName;
		} 
		set {
			m_exhibitoinOpponentRobotName = value; 
			CustomPlayerPref.SetString(Key_exhibitionFightOpponentRobot, m_exhibitoinOpponentRobotName);
		}
	}

	/// <summary>
	/// Builds a new RobotInfo from the player columns of the matched row on each read. Reading the
	/// name first makes sure a selection exists.
	/// </summary>
	public RobotInfo ExhibitionPlayerRobot {
		get {
			if(!string.IsNullOrEmpty(ExhibitionPlayerRobotName)) {
				RobotInfo robot = new RobotInfo(m_erd_PlayerRobo.Name,
				                                m_erd_PlayerRobo.PlayerHealth,
				                                    m_erd_PlayerRobo.PlayerLight,
				                                    m_erd_PlayerRobo.PlayerHeavy);
				return robot;
			}

			return null;
		}
	}

	/// <summary>
	/// Uses the opponent columns of the opponent row.
	/// </summary>
	public RobotInfo ExhibitionOpponentRobot {
		get {
			if(!string.IsNullOrEmpty(ExhibitionOpponentRobotName)) {
				RobotInfo robot = new RobotInfo(m_erd_opponent.Name,
				                                m_erd_opponent.OpponentHealth,
				                                m_erd_opponent.OpponentLight,
				                                m_erd_opponent.OpponentHeavy);
				return robot;
			}

			return null;
		}
	}

	/// <summary>
	/// Three times the ReplayReward of the MapData entry at index CurrentProgressionLevel.
	/// Convert.ToInt32 rounds to the nearest integer, so a ReplayReward of 50 gives 150.
	/// </summary>
	public static int WinReward {
		get {
			m_winReward = System.Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].ReplayReward * 3f);
			return m_winReward;
		}
	}

	/// <summary>
	/// Three quarters of that entry's LoseReward, rounded by Convert.ToInt32 with ties going to
	/// even: 10 gives 7.5, which becomes 8, and 30 gives 22.5, which becomes 22.
	/// </summary>
	public static int LoseReward {
		get {
			m_loseReward = System.Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].LoseReward * 0.75f);
			return m_loseReward;
		}
	}

	#endregion

	#region Public Methods
	public void SetNextExhibitionFightTime() {
		_SetNextExhibitionFightTime();
	}

	public void EnableExhibitionFight() {
		IsExhibitionFightAvailable = true;
	}

	/// <summary>
	/// Clearing both names makes the next name read pick a fresh random pair.
	/// </summary>
	public void DisableExhibitionFight() {
		IsExhibitionFightAvailable = false;
		ExhibitionPlayerRobotName = string.Empty;
		ExhibitionOpponentRobotName = string.Empty;
	}
	#endregion

}

/// <summary>
/// Read-only holder for one row of the exhibition file. Its player and opponent stat sets let the
/// same robot appear on either side.
/// </summary>
public class ExhibitionRobotData {

	#region Data Members

	private string m_name;
	private eGenerationType m_generation;
	private eGenCategoryType m_category;
	private int m_player_health;
	private int m_player_light_attack;
	private int m_player_heavy_attack;
	private int m_opponent_health;
	private int m_opponent_light_attack;
	private int m_opponent_heavy_attack;
	private int m_probability;

	#endregion

	#region Constructors
	public ExhibitionRobotData(string n, eGenerationType gen, eGenCategoryType cat, int playerHealth, int playerLight, int playerHeavy, int opponentHealth, int opponentLight, int opponentHeavy, int probability) {
		m_name					= n;
		m_generation			= gen;
		m_category				= cat;
		m_player_health			= playerHealth;
		m_player_light_attack	= playerLight;
		m_player_heavy_attack	= playerHeavy;
		m_opponent_health		= opponentHealth;
		m_opponent_light_attack	= opponentLight;
		m_opponent_heavy_attack	= opponentHeavy;
		m_probability			= probability;
	}
	#endregion

	#region Properties
	public string Name {
		get { return m_name; }
	}

	public eGenerationType Generation {
		get { return m_generation; }
	}

	public eGenCategoryType Category {
		get { return m_category; }
	}

	public int PlayerHealth {
		get { return m_player_health; }
	}

	public int PlayerLight {
		get { return m_player_light_attack; }
	}

	public int PlayerHeavy {
		get { return m_player_heavy_attack; }
	}

	public int OpponentHealth {
		get { return m_opponent_health; }
	}

	public int OpponentLight {
		get { return m_opponent_light_attack; }
	}

	public int OpponentHeavy {
		get { return m_opponent_heavy_attack; }
	}

	public int Probability {
		get { return m_probability; }
	}
	#endregion

	public override string ToString() {
		return string.Format("[ExhibitionRobot [: name: {0}, generation: {1}, category: {2}, player_health: {3}, player_light: {4}, player_heavy: {5}, opponent_health: {6}, opponent_light: {7}, opponent_heavy: {8}, probability: {9}]", m_name, m_generation, m_category, m_player_health, m_player_light_attack, m_player_heavy_attack, m_opponent_health, m_opponent_light_attack, m_opponent_heavy_attack, m_probability);

	}
}

/// <summary>
/// Maps a time of day to the end of its four-hour slot. Slot_6 ends at midnight, which is stored as
/// hour 0 and pushed to the next day by the callers.
/// </summary>
public class ExhibitionTimeSlots {
	#region Enums
	private enum eTimeSlots {
		Slot_1							= 1,	// 0000 - 0400
		Slot_2							= 2,	// 0400 - 0800
		Slot_3							= 3,	// 0800 - 1200
		Slot_4							= 4,	// 1200 - 1600
		Slot_5							= 5,	// 1600 - 2000
		Slot_6							= 6		// 2000 - 0000
	}

	#endregion

	#region Data Members

	private static ExhibitionTimeSlots m_instance;

	/// <summary>
	/// Maps each slot to the hour at which it ends; the constructor fills it with all six slots.
	/// </summary>
	private Dictionary<eTimeSlots, int> m_dict_FourHourTimeSlots= new Dictionary<eTimeSlots, int>();

	private eTimeSlots m_nextTimeSlot;
	#endregion

	#region Constructors
	private ExhibitionTimeSlots() {
		_CreateTimeSlots();
	}

	#endregion

	#region Private Methods
	private void _CreateTimeSlots() {
		m_dict_FourHourTimeSlots.Clear();
		m_dict_FourHourTimeSlots.Add(eTimeSlots.Slot_1, 4);
		m_dict_FourHourTimeSlots.Add(eTimeSlots.Slot_2, 8);
		m_dict_FourHourTimeSlots.Add(eTimeSlots.Slot_3, 12);
		m_dict_FourHourTimeSlots.Add(eTimeSlots.Slot_4, 16);
		m_dict_FourHourTimeSlots.Add(eTimeSlots.Slot_5, 20);
		m_dict_FourHourTimeSlots.Add(eTimeSlots.Slot_6, 0);
	}

	/// <summary>
	/// Returns the slot that contains the given hour, not the one after it, so 14:xx falls in
	/// Slot_4. DateTime.Hour runs from 0 to 23, so one of the branches always returns.
	/// </summary>
	private eTimeSlots _GetNextTimeSlot(System.DateTime time) {
		int hour		= time.Hour;
		if(hour >= 0 && hour < 4) {
			return eTimeSlots.Slot_1;
		}
		else if(hour >= 4 && hour < 8) {
			return eTimeSlots.Slot_2;
		}
		else if(hour >= 8 && hour < 12) {
			return eTimeSlots.Slot_3;
		}
		else if(hour >= 12 && hour < 16) {
			return eTimeSlots.Slot_4;
		}
		else if(hour >= 16 && hour < 20) {
			return eTimeSlots.Slot_5;
		}
		else if(hour >= 20) {
			return eTimeSlots.Slot_6;
		}
		return eTimeSlots.Slot_6;
	}

	/// <summary>
	/// Falls back to 0 for a slot not in the dictionary; all six slots are added, so lookups find
	/// their entry.
	/// </summary>
	private int _GetHourValueForScheduleTimeForTimeSlot(eTimeSlots slot) {
		if(m_dict_FourHourTimeSlots.ContainsKey(slot)) return m_dict_FourHourTimeSlots[slot];
		return 0;
	}
	#endregion

	#region Properties
	public static ExhibitionTimeSlots Instance {
		get { 
			if(m_instance == null) m_instance = new ExhibitionTimeSlots(); 
			return m_instance;
		}
	}

	/// <summary>
	/// The date part comes from DateTime.Now, and only the hour of currentTime is used. For
	/// example, 14:30 gives today at 16:00. At 21:00 the slot end is hour 0, and today's 00:00 is
	/// not after 21:00, so a day is added for tomorrow at 00:00. An exact boundary such as 16:00
	/// falls in Slot_5 and gives 20:00.
	/// </summary>
	public System.DateTime GetNextExhibitionFightTime(System.DateTime currentTime) {
		int slotHour 			= _GetHourValueForScheduleTimeForTimeSlot(_GetNextTimeSlot(currentTime));
		System.DateTime nextTime = System.DateTime.Now.Date.Add(new TimeSpan(slotHour, 0,0));
		if(nextTime <= currentTime) {
			nextTime = nextTime.AddDays(1);
		}
		return nextTime;
	}

	/// <summary>
	/// Same computation as GetNextExhibitionFightTime, returned as whole seconds with the fraction
	/// cut off by the cast; 14:30:00 gives 5400.
	/// </summary>
	public int GetSecondsRemainingForNextExhibitionFight(System.DateTime currentTime) {
		int slotHour 			= _GetHourValueForScheduleTimeForTimeSlot(_GetNextTimeSlot(currentTime));
		System.DateTime nextTime = System.DateTime.Now.Date.Add(new TimeSpan(slotHour, 0,0));
		if(nextTime <= currentTime) {
			nextTime = nextTime.AddDays(1);
		}
		TimeSpan ts = nextTime.Subtract(currentTime);
		double pendingTime = ts.TotalSeconds;
		return (int) pendingTime;
	}
	#endregion
}
