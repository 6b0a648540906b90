/*
 * A scene component that exposes static achievement helpers. ReterieveID builds an ID from an
 * achievement key and a star count. ReportAchievement records each reported ID in a '~'-separated,
 * duplicate-free list in CustomPlayerPref. On Start it schedules Authenticate two seconds later,
 * but only once FTUE reports completion.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomGCManager : TorriMexBehaviour
{
	public static CustomGCManager Instance;

	protected override void Awake()
	{
		base.Awake ();

		// Instance points at the most recently awakened component.
		Instance = this;
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();

		if(FTUE.Instance.IsFTUEComplete)
			Invoke ("_Authenticate", 2);
	}
	
	public void _Authenticate()
	{
		Authenticate ();
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
	}
	
	#region Static Interface
	
	public static void Authenticate()
	{
	}

	public static string GetGCUserName()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// Example: ("achievement_win_fights", 2) gives "ironkill.winfights2", while an unknown key
	/// gives only the digits, such as "2".
	/// </summary>
	public static string ReterieveID(string achievementKey, int starCount)
	{
		string achievementID = string.Empty;
		
		switch (achievementKey)
		{
          case "achievement_win_fights":
				achievementID = "ironkill.winfights";
				break;
            case "achievement_gold_increase":
			achievementID = "ironkill.goldincrease";
				break;
            case "achievement_capacity_increase":
			achievementID = "ironkill.capacityincrease";
				break;
			case "achievement_bought_robots":
			achievementID = "ironkill.robotsbought";
				break;
            case "achievement_earn_gold":
			achievementID = "ironkill.earngold";
				break;
            case "achievement_reached_node":
			achievementID = "ironkill.nodereached";
			break;
		}
		
		achievementID += starCount.ToString();
		
		return achievementID;
	}
	
	/// <summary>
	/// Example: with "x1~y2" stored, reporting "x1" builds "x1~y2~x1", and the dedup loop turns it
	/// back into "x1~y2", keeping first-seen order. The first report creates the key with the bare
	/// ID. The progress argument is not read.
	/// </summary>
	public static void ReportAchievement( string id, double progress )
	{
		string currentCompletedAch = id;

		if(CustomPlayerPref.HasKey("_kCompletedAchList"))
		{
			currentCompletedAch = CustomPlayerPref.GetString("_kCompletedAchList", string.Empty);
			currentCompletedAch = currentCompletedAch + '~' + id;

			string[] currenntFailedAchList = currentCompletedAch.Split('~'); 

			if(currenntFailedAchList.Length > 0)
			{
				List<string> listWithoutDups = new List<string>();

				foreach(string str in currenntFailedAchList)
				{
					if(!listWithoutDups.Contains(str))
					{
						listWithoutDups.Add(str);
					}
				}

				currentCompletedAch = listWithoutDups[0];

				for(int i=1; i<listWithoutDups.Count; i++)
				{
					currentCompletedAch = currentCompletedAch + '~' + listWithoutDups[i];
				}

				CustomPlayerPref.SetString("_kCompletedAchList", currentCompletedAch);
			}
		}
		else
		{
			CustomPlayerPref.SetString("_kCompletedAchList", currentCompletedAch);
		}
	}
	
	public static void ShowAchivements()
	{
	}

	public static void ResetAllAchievements()
	{
	}
	
	public static void LoadCompletedAchievements()
	{
	}

	public static void RePostPreviouslyFailedCompletedAchievements()
	{
		if(!CustomPlayerPref.HasKey("_kCompletedAchList"))
			return;
	}

	#endregion
}
