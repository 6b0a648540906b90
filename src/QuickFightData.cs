/*
 * Stores one robot's name, health, light and heavy damage, block defence and reward as plain
 * read/write properties over private fields, with no range checks.
 */
using UnityEngine;

public class QuickFightData {
	string m_robotName;
	/// <summary>
	/// Until a setter runs, these numbers stay 0 and the name stays null.
	/// </summary>
	int m_health, m_lightDamage, m_heavyDamage, m_blockDefence, m_reward;
	public string RobotName{
		get{ return m_robotName; }
		set{ m_robotName = value; }
	}
	public int Health{
		get{ return m_health; }
		set{ m_health= value; }
	}
	public int LightDamage{
		get{ return m_lightDamage; }
		set{ m_lightDamage= value; }
	}
	public int HeavyDamage{
		get{ return m_heavyDamage; }
		set{ m_heavyDamage= value; }
	}
	public int BlockDefence{
		get{ return m_blockDefence; }
		set{ m_blockDefence= value; }
	}
	public int Reward{
		get{ return m_reward; }
		set{ m_reward= value; }
	}


}
