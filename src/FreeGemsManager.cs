/*
 * Keeps the player's free-gem task flags and the gem reward table in one lazily created shared
 * instance. On first access to Instance, the constructor reads the five flags from
 * CustomPlayerPref as 0/1 ints. It then parses the text resource data/freeGems into a list of
 * ShareData. Each flag property writes through to CustomPlayerPref on every set, so the field and
 * the stored value stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FreeGemsManager
{
	// ********* Const Variables *********
	const string 	Key_fbLogin 					= "FacebookLogin";
	const string 	Key_twitterLogin				= "TwitterLogin";
	const string 	Key_rateUs 						= "RateUs";
	const string 	Key_fbLike 						= "Facebook_Like";
	const string 	Key_twitterFollow 				= "TwitterFollow";
	
	// ********* Static Variables *********
	private static FreeGemsManager m_instance;
	
	// ********* Variables *********
	bool 			m_bPlayerLoginOnFacebook		= false;
	bool 			m_bPlayerLoginOnTwitter			= false;
	bool 			m_bPlayerRateUsTheGame			= false;
	bool 			m_bPlayerLikeOnFacebook			= false;
	bool 			m_bPlayerFollowOnTwitter		= false;
	
	/// <summary>
	/// Filled once by ReadGemsData in file order; GemsCountList hands out this same list and
	/// GetRewardAmount searches it.
	/// </summary>
	List<ShareData>	m_gemsCountList					= new List<ShareData>();
	
	
	// ***** Constructor *****
	FreeGemsManager()
	{
		GetDetails();
		ReadGemsData();
	}
	
	void GetDetails()
	{		
		// Each field's initial value, false, is passed as the default, so a key never saved reads
		// as false; Convert.ToBoolean maps any non-zero stored int to true.
		m_bPlayerLoginOnFacebook 	= Convert.ToBoolean(CustomPlayerPref.GetInt(Key_fbLogin, Convert.ToInt32(m_bPlayerLoginOnFacebook)));
		m_bPlayerLoginOnTwitter 	= Convert.ToBoolean(CustomPlayerPref.GetInt(Key_twitterLogin, Convert.ToInt32(m_bPlayerLoginOnTwitter)));
		m_bPlayerRateUsTheGame 		= Convert.ToBoolean(CustomPlayerPref.GetInt(Key_rateUs, Convert.ToInt32(m_bPlayerRateUsTheGame)));
		m_bPlayerLikeOnFacebook 	= Convert.ToBoolean(CustomPlayerPref.GetInt(Key_fbLike, Convert.ToInt32(m_bPlayerLikeOnFacebook)));
		m_bPlayerFollowOnTwitter 	= Convert.ToBoolean(CustomPlayerPref.GetInt(Key_twitterFollow, Convert.ToInt32(m_bPlayerFollowOnTwitter)));
	}
	
	void ReadGemsData()
	{
		TextAsset txtAsset = (TextAsset) Resources.Load("data/freeGems");
		
		// Lines are split on '\n' only, so a trailing '\r' can stay on a line; the Trim calls on
		// each field below remove it. A line with '#' anywhere in it is skipped whole.
		string[] lines = txtAsset.text.Split('\n');
		foreach (string line in lines) {			
			if (line.Contains("#") || string.IsNullOrEmpty(line)) {
				// this line is comment
				continue;
			}
			
			String [] arr = line.Split(',');
			
			// For a line such as 'Name, 25', the first field is parsed as an eShareRewardType name
			// and the second as the amount 25. Enum.Parse and int.Parse throw on text they can't
			// read, and any fields past the second are ignored.
			eShareRewardType rewardType = (eShareRewardType)Enum.Parse(typeof(eShareRewardType), arr[0].Trim());
			int rewardAmount = int.Parse(arr[1].Trim());
			
			m_gemsCountList.Add(new ShareData(rewardType, rewardAmount));
		}
	}
	
	/*-----------------------------------------------------*/
	// Static Methods
	/*-----------------------------------------------------*/
	public static FreeGemsManager Instance
	{
		get
		{
			// Created on first access, which is also when the flags and the reward file are read.
			if (m_instance == null) 
			{
				m_instance = new FreeGemsManager();
			}
			return m_instance;
		}
	}
	
	/*-----------------------------------------------------*/ 
	// Properties
	/*-----------------------------------------------------*/
	public bool FacebookFirstTimeLoginDone
	{
		get
		{
			return m_bPlayerLoginOnFacebook;
		}
		
		set
		{
			m_bPlayerLoginOnFacebook = value;
			CustomPlayerPref.SetInt(Key_fbLogin, Convert.ToInt32(m_bPlayerLoginOnFacebook));
		}
	}
	
	public bool PlayerLoginOnTwitter
	{
		get
		{
			return m_bPlayerLoginOnTwitter;
		}
		
		set
		{
			m_bPlayerLoginOnTwitter = value;
			CustomPlayerPref.SetInt(Key_twitterLogin, Convert.ToInt32(m_bPlayerLoginOnTwitter));
		}
	}
	
	public bool PlayerRateUsTheGame
	{
		get
		{
			return m_bPlayerRateUsTheGame;
		}
		
		set
		{
			m_bPlayerRateUsTheGame = value;
			CustomPlayerPref.SetInt(Key_rateUs, Convert.ToInt32(m_bPlayerRateUsTheGame));
		}
	}
	
	public bool PlayerLikeOnFacebook
	{
		get
		{
			return m_bPlayerLikeOnFacebook;
		}
		
		set
		{
			m_bPlayerLikeOnFacebook = value;
			CustomPlayerPref.SetInt(Key_fbLike, Convert.ToInt32(m_bPlayerLikeOnFacebook));
		}
	}
	
	public bool PlayerFollowOnTwitter
	{
		get
		{
			return m_bPlayerFollowOnTwitter;
		}
		
		set
		{
			m_bPlayerFollowOnTwitter = value;
			CustomPlayerPref.SetInt(Key_twitterFollow, Convert.ToInt32(m_bPlayerFollowOnTwitter));
		}
	}
	
	public List<ShareData> GemsCountList
	{
		get
		{
			return m_gemsCountList;
		}
	}
	
	/*-----------------------------------------------------*/
	//  Public Functions
	/*-----------------------------------------------------*/
	public int GetRewardAmount(eShareRewardType rewardType)
	{
		// FindIndex returns the first match, so if a type appears twice in the file the earlier
		// line wins. A type absent from the list gives -1, which the list indexer rejects with
		// ArgumentOutOfRangeException.
		int index = m_gemsCountList.FindIndex(a => a.RewardType == rewardType); 
		return m_gemsCountList[index].RewardAmount;
	}
}
//EOF
