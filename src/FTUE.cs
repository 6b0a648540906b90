/*
 * Tracks the first-time-user tutorial stage, which is kept in CustomPlayerPref and reported to
 * analytics each time it is saved. FTUE is a lazily built singleton whose constructor loads the
 * stored stage and stores START_STAGE when that is the stage found. CheckVersionFTUE runs
 * upgrades: when the stored version is below 6, it marks players past REPAIR_ROBOT_FIRST_TIME as
 * complete and zeroes pending salary. When the league marker key is absent, it renumbers old
 * league progress once, then writes the marker and the version.
 */
using UnityEngine;

public class FTUE {

	#region Constants
	private const string Key_FTUESTAGE			= "FTUESTAGE";
	private const string Key_FTUEVERSION		= "FTUEVERSION";
	private const int m_iCurrentVerisonFTUE		= 6;
	private const string Key_LEAGUEPROGRESSCHANGE		= "LEAGUEPROGRESSCHANGE";

	#endregion

	#region Data Members 

	private static FTUE m_instance;
	private eFTUE_STAGE m_currentStageFTUE 		= eFTUE_STAGE.START_STAGE;

	#endregion

	#region Constructors

	private FTUE() {
		m_currentStageFTUE			= (eFTUE_STAGE) CustomPlayerPref.GetInt(Key_FTUESTAGE, (int) m_currentStageFTUE);
		if(m_currentStageFTUE == eFTUE_STAGE.START_STAGE) SaveCurrentFTUEStage();
	}

	#endregion

	#region Properties 
	public static FTUE Instance {
		get {
			if(m_instance == null) m_instance = new FTUE();
			return m_instance;
		}
	}

	public void CheckVersionFTUE() {
		int savedVersion		= CustomPlayerPref.GetInt(Key_FTUEVERSION, 0);
		// The stage is read again from storage, so an in-memory change that was never saved is
		// discarded here.
		m_currentStageFTUE		= (eFTUE_STAGE) CustomPlayerPref.GetInt(Key_FTUESTAGE, (int) m_currentStageFTUE);
		if(savedVersion < m_iCurrentVerisonFTUE) {
			if(m_currentStageFTUE > eFTUE_STAGE.REPAIR_ROBOT_FIRST_TIME) {
				m_currentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
				SaveCurrentFTUEStage();
			}

			SalaryPayoutSystem.Instance.RemainingPayoutToCollect = 0;
		}

		if(!CustomPlayerPref.HasKey(Key_LEAGUEPROGRESSCHANGE)) {
			UpdateOldLeagueProgression();
		}

		CustomPlayerPref.SetInt(Key_LEAGUEPROGRESSCHANGE, 1);
		CustomPlayerPref.SetInt(Key_FTUEVERSION, m_iCurrentVerisonFTUE);
	}

	public eFTUE_STAGE CurrentStageFTUE {
		get { return m_currentStageFTUE; }
		// Setting does not persist; call SaveCurrentFTUEStage to write the value.
		set { m_currentStageFTUE	= value; }
	}

	public void SaveCurrentFTUEStage() {
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_time_user_experience_v2", "current_stage", m_currentStageFTUE.ToString(), 0);
		CustomPlayerPref.SetInt(Key_FTUESTAGE, (int) m_currentStageFTUE);
	}

	/// <summary>
	/// Persists and reports the given stage without changing m_currentStageFTUE, so
	/// CurrentStageFTUE and IsFTUEComplete keep the old value until the stage is next read from
	/// storage.
	/// </summary>
	public void SaveCurrentFTUEStage(eFTUE_STAGE stage) {
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_time_user_experience_v2", "current_stage", stage.ToString(), 0);
		CustomPlayerPref.SetInt(Key_FTUESTAGE, (int) stage);
	}

	public bool IsFTUEComplete {
		get {
			if(m_currentStageFTUE == eFTUE_STAGE.COMPLETE_STAGE) 
				return true;
			else 
				return false;
		}
	}

	#endregion

	/// <summary>
	/// Moves star counts from old level numbers to a compacted numbering that drops the 30 listed
	/// levels. Each old level below the current one has its stars read and deleted; kept levels are
	/// saved again and advance SelectedProgressionLevel from 1. For example, at current level 8,
	/// old levels 1 to 4 and 7 are kept, which ends at level 6 with ReachFightOnMap 5.
	/// </summary>
	private void UpdateOldLeagueProgression() {
		int currentProgresssionLevel		= PlayerProgression.Instance.CurrentProgressionLevel;
		int starCount		= 0;
		PlayerProgression.Instance.SelectedProgressionLevel				= 1;
		
		for (int i = 1; i < currentProgresssionLevel; i++)
		{
			starCount = PlayerProgression.Instance.GetStarCount(i);
			PlayerProgression.Instance.DeleteStarCount(i);

			if(i == 5 || i == 6 || i == 12 || i == 13 || i == 14 || i == 20 || i == 21 || i == 27 || i == 28 || i == 29 || i == 35 
			   || i == 36 || i == 42 || i == 43 || i == 44 || i == 50 || i == 51 || i == 57 || i == 58 || i == 59
			   || i == 65 || i == 66 || i == 72 || i == 73 || i == 74 || i == 80 || i == 81 || i == 87 || i == 88 || i == 89) continue;
			PlayerProgression.Instance.SaveStarCount(starCount);
			PlayerProgression.Instance.SelectedProgressionLevel++;
		}

		PlayerProgression.Instance.CurrentProgressionLevel			= PlayerProgression.Instance.SelectedProgressionLevel;
		AchievementManager.Instance.ReachFightOnMap				= PlayerProgression.Instance.CurrentProgressionLevel - 1;

		// starCount still holds the stars of the last old level read, even when that level was one
		// of the dropped ones.
		if(PlayerProgression.Instance.CurrentProgressionLevel == 60 && starCount > 0) {
			PlayerProgression.Instance.SaveStarCount(starCount);
			AchievementManager.Instance.ReachFightOnMap				= PlayerProgression.Instance.CurrentProgressionLevel;
		}
	}
}
