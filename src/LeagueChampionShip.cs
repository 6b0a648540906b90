/*
 * Counts down a time-limited boss bonus. The start moment is stored in CustomPlayerPref as a
 * string, so it survives restarts, and the limit comes from the BossBonusData entry indexed by the
 * cleared boss count. LeagueChampionShip shows the remaining seconds on a label and removes the
 * bonus display at zero, while ChampionShipSystem does the timing arithmetic. Update only ticks
 * after UpdateTimer has found the label, and its result depends on ResetBossTimer or IsTimeOver
 * having loaded the start time.
 */
using UnityEngine;
using System;

public class LeagueChampionShip : MenuBaseScreen
{
	private SpriteText m_time;
	private ChampionShipSystem m_championShipSystem;

	private void Awake()
	{
		if (m_championShipSystem == null) {
			m_championShipSystem = new ChampionShipSystem();
		}
	}

	public bool IsTimeOver()
	{
		// Stores a start time only if none exists, so the first call starts the countdown and
		// later calls measure from it.
		StartBossTimer ();
		// ClearedBossCount must be a valid index into BossBonusDataList.
		int lsTimeInSec = MapScreenManager.Instance.BossBonusDataList [PlayerProgression.Instance.ClearedBossCount].TimeInSec;
		return m_championShipSystem.IsTimeOver (lsTimeInSec);

	}

	public void StartBossTimer()
	{
		m_championShipSystem.StartBossTimer ();
	}

	/// <summary>
	/// Restarts the countdown from now with the current limit. It creates the system itself if
	/// Awake has not yet done so.
	/// </summary>
	public void ResetBossTimer()
	{
		int lsTimeInSec = MapScreenManager.Instance.BossBonusDataList [PlayerProgression.Instance.ClearedBossCount].TimeInSec;
		if (m_championShipSystem == null)
						m_championShipSystem = new ChampionShipSystem ();
		m_championShipSystem.ResetBossTimer (lsTimeInSec);
	}

	/// <summary>
	/// Shows the full limit. Assigning m_time here is what lets Update start counting.
	/// </summary>
	public void UpdateTimer()
	{
		m_time = transform.Find("fight_button/bonus/bonus_time").GetComponent<SpriteText>();
		int lsTimeInSec = MapScreenManager.Instance.BossBonusDataList [PlayerProgression.Instance.ClearedBossCount].TimeInSec;
		m_time.Text = Utility.FormatTime(lsTimeInSec);
	}

	private void Update ()
	{
		if(m_time != null)
		{
			int lsTimeInSec = m_championShipSystem.Update();
			m_time.Text = Utility.FormatTime(lsTimeInSec);
			// At zero or below, the bonus display is hidden and this component is destroyed, not
			// its GameObject, so Update stops.
			if(lsTimeInSec <= 0)
			{
				transform.Find("fight_button/bonus").gameObject.SetActive(false);
				UnityEngine.Object.Destroy (this);
			}
		}
	}
}

public class ChampionShipSystem
{
	private const string Key_bossBonusStartTime = "BossBonusStartTime";
	private int m_timeInSec;

	public ChampionShipSystem()
	{
	}
	
	public void StartBossTimer()
	{
		string lstrStartTime = CustomPlayerPref.GetString (Key_bossBonusStartTime, string.Empty);
		if (string.IsNullOrEmpty(lstrStartTime))
		{
			// Written with DateTime.ToString and read back with TryParse, both using the current
			// culture, and the default format keeps only whole seconds.
			string lstrTemp = DateTime.Now.ToString();
			CustomPlayerPref.SetString (Key_bossBonusStartTime, lstrTemp);
		}
	}

	public void ResetBossTimer(int timeInsec) {
		m_timeInSec = timeInsec;
		string lstrTemp = DateTime.Now.ToString();
		CustomPlayerPref.SetString (Key_bossBonusStartTime, lstrTemp);
		// Reads the saved string back instead of keeping DateTime.Now, so the in-memory start
		// matches what IsTimeOver later loads, both without fractions of a second.
		DateTime.TryParse(lstrTemp, out  m_savedBossBonusTime);
	}
	
	private DateTime m_savedBossBonusTime;

	public bool IsTimeOver(int timeInSec) {
		m_timeInSec = timeInSec;
		string lstrData = CustomPlayerPref.GetString (Key_bossBonusStartTime, string.Empty);
		DateTime.TryParse(lstrData, out  m_savedBossBonusTime);
		
		DateTime loNow = DateTime.Now;
		// Example: with a limit of 600, an elapsed 600.9 seconds truncates to 600, which is not
		// over, while 601 returns true.
		if((int)(loNow - m_savedBossBonusTime).TotalSeconds > timeInSec)
		{	
			return true;
			
		}
		return false;
	}

	/// <summary>
	/// Returns the remaining whole seconds, which go negative past the limit. Example: a limit of
	/// 300 with 120.5 seconds elapsed gives 300 - 120 = 180.
	/// </summary>
	public int Update () {
		DateTime loNow = DateTime.Now;
		TimeSpan loTs = loNow - m_savedBossBonusTime;
		
		return m_timeInSec - (int)loTs.TotalSeconds;		
	}
}

public class BossBonusData
{
	private int m_LevelNumber;
	private int m_timeInSec;
	private int m_rewardInGold;

	public BossBonusData (int levelNumber, int timeInSec, int goldReward)
	{
		m_LevelNumber = levelNumber;
		m_timeInSec = timeInSec;
		m_rewardInGold = goldReward;
	}

	public int LevelNumber {
		get {
			return m_LevelNumber;
		}
	}

	public int TimeInSec {
		get {
			return m_timeInSec;
		}
	}

	public int GoldReward {
		get {
			return m_rewardInGold;
		}
	}
}
