/*
 * Decides whether a free robot can be offered and which one, through a lazily created singleton.
 * Each read of IsFreeRobotGiveAwayFeatureAvailable reruns the check. The answer is false after the
 * first Facebook login and true when the player owns no robots. Otherwise it is true only while
 * SetGiveAwayRobot finds a robot that is neither owned nor bought. The chosen name is loaded from
 * player prefs at construction and saved only through the GiveAwayRobotName setter.
 */
using UnityEngine;

public class FreeRobotGiveAway
{	
	private const string Key_giveAwayRobotName = "k_GiveAwayRobotName";

	private static FreeRobotGiveAway m_instance;
	private bool m_isFreeRobotGiveAwayFeatureAvailable;
	private string m_giveAwayRobotName = string.Empty;
	/// <summary>
	/// Candidates are scanned in this order, and the first one that is neither owned nor bought
	/// becomes the pick.
	/// </summary>
	private string[] m_giveAwayRobots = new string[]{"sumoistnoodle","sandman","bayonetpete"};

	private FreeRobotGiveAway()
	{ 
		_ReadData();
	}

	void _ReadData()
	{
		m_giveAwayRobotName = CustomPlayerPref.GetString(Key_giveAwayRobotName,m_giveAwayRobotName);
	}

	private bool CheckGiveAwayAvailability()
	{
		if (FreeGemsManager.Instance.FacebookFirstTimeLoginDone) {
			m_isFreeRobotGiveAwayFeatureAvailable = false;
			return m_isFreeRobotGiveAwayFeatureAvailable;
		}

		if (UserData.Instance.OwnedRobots.Count > 0) {

			string giveAwayRobname = SetGiveAwayRobot ();

			if (string.IsNullOrEmpty (giveAwayRobname))
				m_isFreeRobotGiveAwayFeatureAvailable = false;
			else
				m_isFreeRobotGiveAwayFeatureAvailable = true;
		} else
			m_isFreeRobotGiveAwayFeatureAvailable = true;
		
		return m_isFreeRobotGiveAwayFeatureAvailable;
	}

	string SetGiveAwayRobot()
	{
		// A remembered pick is kept only while it is still unowned. If it has been taken, it is
		// cleared below, and the list is scanned on the next call, not this one.
		if (!string.IsNullOrEmpty (m_giveAwayRobotName)) {
			if (!UserData.Instance.OwnedRobots.Contains (m_giveAwayRobotName) && !UserData.Instance.IsRobotInBoughtList (m_giveAwayRobotName))
				return m_giveAwayRobotName;

		} else {
			for (int i = 0; i < m_giveAwayRobots.Length; i++) {
				if (!UserData.Instance.OwnedRobots.Contains (m_giveAwayRobots [i]) && !UserData.Instance.IsRobotInBoughtList (m_giveAwayRobots [i])) {
					m_giveAwayRobotName = m_giveAwayRobots [i];
					return m_giveAwayRobotName;
				}
			}
		} 

		// Clears the pick in memory only, so the saved pref keeps its old value.
		m_giveAwayRobotName = string.Empty;

		return m_giveAwayRobotName;
	}

	public static FreeRobotGiveAway Instance{
		get
		{
			if(m_instance == null)
				m_instance = new FreeRobotGiveAway();

			return m_instance;
		}
	}

	public bool IsFreeRobotGiveAwayFeatureAvailable
	{
		get
		{
			return CheckGiveAwayAvailability();
		}
		set
		{
			m_isFreeRobotGiveAwayFeatureAvailable = value;
		}
	}

	public string GiveAwayRobotName
	{
		get
		{
			return m_giveAwayRobotName;
		}
		set
		{
			m_giveAwayRobotName = value;
			CustomPlayerPref.SetString(Key_giveAwayRobotName,m_giveAwayRobotName);
		}
	}
}
