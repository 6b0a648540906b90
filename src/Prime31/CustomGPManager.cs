/*
 * Wraps Prime31's PlayGameServices calls for sign-in, achievements and cloud saves behind a lazily
 * created singleton. Two flags, whether sign-in was requested and whether the login prompt was
 * shown, are stored as 0 or 1 in CustomPlayerPref and re-read on every get. ReterieveID turns an
 * achievement key and star count into one of the constant IDs that ReportAchievement unlocks, so
 * AchievementManager calls the two in that order. Save, load and delete all use one fixed snapshot
 * name, so they all address the same snapshot.
 */
using UnityEngine;
using Prime31;

namespace Prime31
{
	public class CustomGPManager
	{
		private static CustomGPManager m_instance;
		private const string KEY_CALL_GP_AUTHENTICATION = "CallForGPAuthentication";
		private const string KEY_ASKGPPERMISSION = "AskForGPPermission";

		private bool	m_bIsGPLoginShown;						// if GP login had been shown to user
		private bool	m_isSendCallForGPAuthentication;		// if GP login had been called by user
		
		private string	m_snapShotName 	= "ironkillSavedFile";	// snapshot variable
		private string	m_snapShotDesc 	= "Robot Fighting Game";
		
		/// <summary>
		/// Static cache of the last player info fetched by GetGPUserName.
		/// </summary>
		private static GPGPlayerInfo playerInfo;

		private CustomGPManager()
		{

		}
		#region	GP

		public static CustomGPManager Instance
		{
			get
			{
				if(m_instance == null)
				{
					m_instance = new CustomGPManager();
				}
				return m_instance;
			}
		}

		public bool IsSendCallForGPAuthentication
		{
			set
			{
				m_isSendCallForGPAuthentication = value;
				global::CustomPlayerPref.SetInt(KEY_CALL_GP_AUTHENTICATION, System.Convert.ToInt32(m_isSendCallForGPAuthentication));
			}
			
			get
			{				
				// The in-memory value is only the default for when nothing is stored, so a stored
				// value wins.
				m_isSendCallForGPAuthentication = System.Convert.ToBoolean(global::CustomPlayerPref.GetInt(KEY_CALL_GP_AUTHENTICATION,System.Convert.ToInt32(m_isSendCallForGPAuthentication)));
				return m_isSendCallForGPAuthentication;
			}
		}

		public bool IsUserAuthenticated {
			get {
				// Asks the plugin on each read; nothing is cached here.
				return PlayGameServices.isSignedIn();
			}
		}
		
		public bool IsGPLoginShown
		{
			set
			{
				m_bIsGPLoginShown = value;
				global::CustomPlayerPref.SetInt(KEY_ASKGPPERMISSION, System.Convert.ToInt32(m_bIsGPLoginShown));
			}
			
			get
			{				
				// Same read-through pattern as IsSendCallForGPAuthentication, under its own key.
				m_bIsGPLoginShown = System.Convert.ToBoolean(global::CustomPlayerPref.GetInt(KEY_ASKGPPERMISSION,System.Convert.ToInt32(m_bIsGPLoginShown)));
				return m_bIsGPLoginShown;
			}
		}
		
		/// <summary>
		/// Starts authentication only when not already signed in, so calling it while signed in
		/// does nothing.
		/// </summary>
		public void Initialize()
		{
			if(!IsUserAuthenticated)
				AuthenticateUser ();
		}

		public string GetGPUserName()
		{
			// Refreshes the cached player info on each call and returns an empty string when the
			// plugin has none.
			playerInfo = PlayGameServices.getLocalPlayerInfo();
			if(playerInfo != null)
				return playerInfo.name;

			return string.Empty;
		}
		
		public void SaveFileToCloud(byte[] data)
		{
			// Saves the bytes under the fixed snapshot name and description with the
			// MostRecentlyModified conflict policy.
			PlayGameServices.saveSnapshot( m_snapShotName, true, data, m_snapShotDesc,GPGSnapshotConflictPolicy.MostRecentlyModified );
		}
		
		public void LoadFromCloud()
		{
			PlayGameServices.loadSnapshot( m_snapShotName);
		}
		
		public void DeleteSnapShot()
		{
			PlayGameServices.deleteSnapshot( m_snapShotName);
		}
		
		public void ShowSnapShotList()
		{
			// Lists up to five saves, with both the delete and add dialogs enabled.
			int maxSaveGames = 5;
			bool wantsDeleteDialog = true;
			bool wantsAddDialog = true;
			PlayGameServices.showSnapshotList( maxSaveGames, "Ironkill", wantsDeleteDialog, wantsAddDialog);
		}
		
		/// <summary>
		/// Authenticates the user and sets the logged in user
		/// </summary>
		public void AuthenticateUser()
		{
			PlayGameServices.authenticate();
		}
		
		/// <summary>
		/// Tries to log in the user without any user interaction. This is good to call from your Activity
		/// onResume method to ensure the user is always logged in.
		/// </summary>
		public void SilentAuthenticateUser()
		{
			PlayGameServices.attemptSilentAuthentication();
		}
		
		/// <summary>
		/// Any starCount other than 1 or 2, including 0 and 4, maps to the third-star ID, and an
		/// unknown key returns an empty string. Example: ("achievement_earn_gold", 2) gives
		/// "ACHIEVEMENT_ID_EARN_GOLD_2". Unlike CustomGCManager.ReterieveID, no digit is appended;
		/// each star has its own constant.
		/// </summary>
		public string ReterieveID(string achievementKey, int starCount)
		{
			string achievementID = string.Empty;
			
			switch (achievementKey)
			{
			case "achievement_win_fights":
                if(starCount == 1)
                {
                    achievementID = "ACHIEVEMENT_ID_WIN_FIGHTS_1";
                }
                else if(starCount == 2)
                {
                    achievementID = "ACHIEVEMENT_ID_WIN_FIGHTS_2";
                }
                else
                {
                    achievementID = "ACHIEVEMENT_ID_WIN_FIGHTS_3";
                }
				break;
			case "achievement_gold_increase":
                if(starCount == 1)
                {
                    achievementID = "ACHIEVEMENT_ID_GOLD_INCREASE_1";
                }
                else if(starCount == 2)
                {
                    achievementID = "ACHIEVEMENT_ID_GOLD_INCREASE_2";
                }
                else
                {
                    achievementID = "ACHIEVEMENT_ID_GOLD_INCREASE_3";
                }
				break;
			case "achievement_capacity_increase":
                if(starCount == 1)
                {
                    achievementID = "ACHIEVEMENT_ID_CAPACITY_INCREASE_1";
                }
                else if(starCount == 2)
                {
                    achievementID = "ACHIEVEMENT_ID_CAPACITY_INCREASE_2";
                }
                else
                {
                    achievementID = "ACHIEVEMENT_ID_CAPACITY_INCREASE_3";
                }
                break;
            case "achievement_bought_robots":
                if(starCount == 1)
                {
                    achievementID = "ACHIEVEMENT_ID_BOUGHT_ROBOTS_1";
                }
                else if(starCount == 2)
                {
                    achievementID = "ACHIEVEMENT_ID_BOUGHT_ROBOTS_2";
                }
                else
                {
                    achievementID = "ACHIEVEMENT_ID_BOUGHT_ROBOTS_3";
                }
                break;
            case "achievement_earn_gold":
                if(starCount == 1)
                {
                    achievementID = "ACHIEVEMENT_ID_EARN_GOLD_1";
                }
                else if(starCount == 2)
                {
                    achievementID = "ACHIEVEMENT_ID_EARN_GOLD_2";
                }
                else
                {
                    achievementID = "ACHIEVEMENT_ID_EARN_GOLD_3";
                }
				break;
            case "achievement_reached_node":
                if(starCount == 1)
                {
                    achievementID = "ACHIEVEMENT_ID_REACHED_NODE_1";
                }
                else if(starCount == 2)
                {
                    achievementID = "ACHIEVEMENT_ID_REACHED_NODE_2";
                }
                else
                {
                    achievementID = "ACHIEVEMENT_ID_REACHED_NODE_3";
                }
            break;
			}
			
			return achievementID;
		}
		
		public void ReportAchievement(string achievementID)
		{
			// AchievementManager.CheckAchieveCondition calls this once per awarded star, passing
			// the ID from ReterieveID.
			PlayGameServices.unlockAchievement(achievementID,true);
		}
		
		/// <summary>
		/// shows the default Google Play Services achievement UI panel with all the possible achievements for the signed in user
		/// </summary>
		public void ShowAchievements()
		{
			PlayGameServices.showAchievements();
		}
		
		public void SignOut()
		{
			PlayGameServices.signOut();
		}
		#endregion
	}
}
