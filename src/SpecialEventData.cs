/*
 * Immutable record of the active row from the special event list, built by
 * SpecialEventManager.ReadCurrentEvent and read only through getters.
 */
using UnityEngine;

public class SpecialEventData 
{
	#region "Private Variables"
	private string m_strEventName;
	private string m_strEventStartDate;
	private string m_strEventEndDate;
	private string m_strReward;

	private eRewardType m_eAlternateRewardType;
	private int m_iAlternateRewardAmount;
	
	#endregion

	/// <summary>
	/// The start and end dates are kept as the row's raw trimmed text, not as DateTime values, so
	/// any caller comparing dates must parse them again; the alternate reward type and amount
	/// arrive already parsed.
	/// </summary>
	public SpecialEventData(string eventName, 
	                        string startDate, 
	                        string endDate, 
	                        string reward,
	                        eRewardType alternateRewardType,
	                        int alternateRewardAmount)
	{
		m_strEventName = eventName;
		m_strEventStartDate = startDate;
		m_strEventEndDate = endDate;
		m_strReward = reward;
		
		m_eAlternateRewardType = alternateRewardType;
		m_iAlternateRewardAmount = alternateRewardAmount;
	}
	
	#region "Public Properties"
	public string EventName
	{
		get
		{
			return m_strEventName;
		}
	}
	
	public string EventStartDate
	{
		get
		{
			return m_strEventStartDate;
		}
	}
	
	public string EventEndDate
	{
		get
		{
			return m_strEventEndDate;
		}
	}
	
	public string Reward
	{
		get
		{
			return m_strReward;
		}
	}
	
	public eRewardType AlternateRewardType
	{
		get
		{
			return m_eAlternateRewardType;
		}
	}
	
	public int AlternateRewardAmount
	{
		get
		{
			return m_iAlternateRewardAmount;
		}
	}
	
	#endregion
}
