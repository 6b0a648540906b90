/*
 * Bridges Play Game Services callbacks to the rest of the game. While the component is enabled it
 * subscribes to every GPGManager event, and on disable it removes the same handlers. Sign-in
 * results and snapshot load or save failures are rebroadcast as named NotificationCenter messages
 * for other screens. A loaded snapshot is decoded with Convertor into
 * FileSystem.Instance.GameDataList, and each entry is written into CustomPlayerPref by its
 * declared type before a load-success message is posted. A successful save clears the global
 * offline-session flag, and most other handlers only log their payload or do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Prime31 {
	public class GPEventListener : MenuBaseScreen
	{
		/// <summary>
		/// Runs every time the component is enabled, and every += here has a matching -= in
		/// OnDisable. A handler added here without its removal there keeps being called by the
		/// GPGManager events, which are reached through the type, after this object is disabled.
		/// </summary>
		void OnEnable()
		{
			// Listen to all events
			GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
			GPGManager.authenticationFailedEvent += authenticationFailedEvent;
			GPGManager.licenseCheckFailedEvent += licenseCheckFailedEvent;
			GPGManager.profileImageLoadedAtPathEvent += profileImageLoadedAtPathEvent;
			GPGManager.finishedSharingEvent += finishedSharingEvent;
			GPGManager.loadPlayerCompletedEvent += loadPlayerCompletedEvent;
			GPGManager.userSignedOutEvent += userSignedOutEvent;
			
			GPGManager.reloadDataForKeyFailedEvent += reloadDataForKeyFailedEvent;
			GPGManager.reloadDataForKeySucceededEvent += reloadDataForKeySucceededEvent;
			GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
			GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;
			GPGManager.incrementAchievementFailedEvent += incrementAchievementFailedEvent;
			GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceededEvent;
			GPGManager.revealAchievementFailedEvent += revealAchievementFailedEvent;
			GPGManager.revealAchievementSucceededEvent += revealAchievementSucceededEvent;
			GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
			GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
			GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
			GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
			GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += loadCurrentPlayerLeaderboardScoreSucceededEvent;
			GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent += loadCurrentPlayerLeaderboardScoreFailedEvent;
			
			GPGManager.allEventsLoadedEvent += allEventsLoadedEvent;
			
			GPGManager.questListLauncherAcceptedQuestEvent += questListLauncherAcceptedQuestEvent;
			GPGManager.questClaimedRewardsForQuestMilestoneEvent += questClaimedRewardsForQuestMilestoneEvent;
			GPGManager.questCompletedEvent += questCompletedEvent;
			GPGManager.allQuestsLoadedEvent += allQuestsLoadedEvent;
			

			GPGManager.snapshotListUserSelectedSnapshotEvent += snapshotListUserSelectedSnapshotEvent;
			GPGManager.snapshotListUserRequestedNewSnapshotEvent += snapshotListUserRequestedNewSnapshotEvent;
			GPGManager.snapshotListCanceledEvent += snapshotListCanceledEvent;
			GPGManager.loadSnapshotSucceededEvent += loadSnapshotSucceededEvent;
			GPGManager.loadSnapshotFailedEvent += loadSnapshotFailedEvent;
			GPGManager.saveSnapshotSucceededEvent += saveSnapshotSucceededEvent;
			GPGManager.saveSnapshotFailedEvent += saveSnapshotFailedEvent;
		}

		
		/// <summary>
		/// This must mirror OnEnable exactly. Removing a handler that is not attached does nothing,
		/// but a missing removal means the next enable adds a second subscription, so that handler
		/// runs twice per event.
		/// </summary>
		void OnDisable()
		{
			// Remove all the event handlers
			GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
			GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
			GPGManager.licenseCheckFailedEvent -= licenseCheckFailedEvent;
			GPGManager.profileImageLoadedAtPathEvent -= profileImageLoadedAtPathEvent;
			GPGManager.finishedSharingEvent -= finishedSharingEvent;
			GPGManager.loadPlayerCompletedEvent -= loadPlayerCompletedEvent;
			GPGManager.userSignedOutEvent -= userSignedOutEvent;
			
			GPGManager.reloadDataForKeyFailedEvent -= reloadDataForKeyFailedEvent;
			GPGManager.reloadDataForKeySucceededEvent -= reloadDataForKeySucceededEvent;
			GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
			GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
			GPGManager.incrementAchievementFailedEvent -= incrementAchievementFailedEvent;
			GPGManager.incrementAchievementSucceededEvent -= incrementAchievementSucceededEvent;
			GPGManager.revealAchievementFailedEvent -= revealAchievementFailedEvent;
			GPGManager.revealAchievementSucceededEvent -= revealAchievementSucceededEvent;
			GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
			GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
			GPGManager.loadScoresFailedEvent -= loadScoresFailedEvent;
			GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
			GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= loadCurrentPlayerLeaderboardScoreSucceededEvent;
			GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent -= loadCurrentPlayerLeaderboardScoreFailedEvent;
			
			GPGManager.allEventsLoadedEvent -= allEventsLoadedEvent;
			
			GPGManager.questListLauncherAcceptedQuestEvent -= questListLauncherAcceptedQuestEvent;
			GPGManager.questClaimedRewardsForQuestMilestoneEvent -= questClaimedRewardsForQuestMilestoneEvent;
			GPGManager.questCompletedEvent -= questCompletedEvent;
			GPGManager.allQuestsLoadedEvent -= allQuestsLoadedEvent;

			GPGManager.snapshotListUserSelectedSnapshotEvent -= snapshotListUserSelectedSnapshotEvent;
			GPGManager.snapshotListUserRequestedNewSnapshotEvent -= snapshotListUserRequestedNewSnapshotEvent;
			GPGManager.snapshotListCanceledEvent -= snapshotListCanceledEvent;
			GPGManager.loadSnapshotSucceededEvent -= loadSnapshotSucceededEvent;
			GPGManager.loadSnapshotFailedEvent -= loadSnapshotFailedEvent;
			GPGManager.saveSnapshotSucceededEvent -= saveSnapshotSucceededEvent;
			GPGManager.saveSnapshotFailedEvent -= saveSnapshotFailedEvent;
		
		}
		#region Authentication Event Handlers
		
		void authenticationSucceededEvent( string param )
		{
			// The param string is not used; listeners only learn that sign-in succeeded.
			NotificationCenter.Instance.PostNotification(this, "GPLoginSuccessful");
		}
		
		void authenticationFailedEvent( string error )
		{
			// The error text is dropped; only the fact of failure is broadcast.
			NotificationCenter.Instance.PostNotification(this, "GPLoginFailed");
		}
		
		void licenseCheckFailedEvent()
		{
		}
		
		void profileImageLoadedAtPathEvent( string path )
		{
		}
		
		void finishedSharingEvent( string errorOrNull )
		{
		}
		
		void loadPlayerCompletedEvent( GPGPlayerInfo playerInfo, string error )
		{
			// Logs the player info when it is present, otherwise the error string; nothing else
			// reads the result.
			if( playerInfo != null )
				Utils.logObject( playerInfo );
			else
				Debug.Log( error );
		}

		void userSignedOutEvent()
		{
		}
		
		#endregion

		#region Data Event Handlers
		
		void reloadDataForKeyFailedEvent( string error )
		{
		}
		
		void reloadDataForKeySucceededEvent( string param )
		{
		}
		
		#endregion

		#region Achievement Event Handlers
		void unlockAchievementFailedEvent( string achievementId, string error )
		{
		}
		
		void unlockAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
		{
		}
		
		void incrementAchievementFailedEvent( string achievementId, string error )
		{
		}
		
		void incrementAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
		{
		}
		
		void revealAchievementFailedEvent( string achievementId, string error )
		{
		}
		
		void revealAchievementSucceededEvent( string achievementId )
		{
		}
		#endregion

		#region Leaderboard Event Handlers
		void submitScoreFailedEvent( string leaderboardId, string error )
		{
		}
		
		void submitScoreSucceededEvent( string leaderboardId, Dictionary<string,object> scoreReport )
		{
			Utils.logObject( scoreReport );
		}
		
		void loadScoresFailedEvent( string leaderboardId, string error )
		{
		}
		
		void loadScoresSucceededEvent( List<GPGScore> scores )
		{
			Utils.logObject( scores );
		}
		

		void loadCurrentPlayerLeaderboardScoreSucceededEvent( GPGScore score )
		{
			Utils.logObject( score );
		}

		
		void loadCurrentPlayerLeaderboardScoreFailedEvent( string leaderboardId, string error )
		{
		}
		#endregion

		#region Event Handlers
		void allEventsLoadedEvent( List<GPGEvent> events )
		{
			Utils.logObject( events );
		}

		#endregion

		#region Quest Event Handlers
		
		void questListLauncherAcceptedQuestEvent( GPGQuest quest )
		{
			Utils.logObject( quest );
		}
		
		void questClaimedRewardsForQuestMilestoneEvent( GPGQuestMilestone milestone )
		{
			Utils.logObject( milestone );
		}
		
		void questCompletedEvent( GPGQuest quest )
		{
			Utils.logObject( quest );
		}
		
		void allQuestsLoadedEvent( List<GPGQuest> quests )
		{
			Utils.logObject( quests );
		}
	
		#endregion

		#region Snapshot Event Handlers

		void snapshotListUserSelectedSnapshotEvent( GPGSnapshotMetadata metadata )
		{
			// Only logs the chosen snapshot's metadata; no load is started from this handler.
			Utils.logObject( metadata );
		}
		
		void snapshotListUserRequestedNewSnapshotEvent()
		{
		}
		
		void snapshotListCanceledEvent()
		{
		}
		
		void loadSnapshotSucceededEvent( GPGSnapshot snapshot )
		{
            // The try stops at the first exception and reports a failed load. This happens on a
            // null snapshot or data, bytes the binder rejects, a payload that is not a
            // List<GameData> (the as cast gives null and Count throws), or a value that will not
            // parse. Entries applied before the failure stay applied.
            try
            {
                // Empty data skips the restore entirely, and the success message below is
                // posted.
                if (snapshot.snapshotData.Length > 0)
                {
                    // Replaces the shared list on FileSystem.Instance before any preference is
                    // written, so the list holds the loaded entries even if a later parse fails.
                    FileSystem.Instance.GameDataList = (Convertor.ByteArrayToObject(snapshot.snapshotData)) as List<GameData>;
                    for (int i = 0; i < FileSystem.Instance.GameDataList.Count; i++)
                    {
                        // VALUE is always stored as text, and the enum decides how it is parsed.
                        // For example, KEY "k" with VALUE "3" and TYPE_INT calls SetInt("k", 3),
                        // and VALUE "2.5" with TYPE_FLOAT calls SetFloat("k", 2.5f).
                        switch (FileSystem.Instance.GameDataList[i].VALUE_TYPE)
                        {
                            case eValueType.TYPE_INT:
                                // A value such as "2.5" or an empty string makes int.Parse throw,
                                // which ends the loop in the catch below.
                                CustomPlayerPref.SetInt(FileSystem.Instance.GameDataList[i].KEY, int.Parse(FileSystem.Instance.GameDataList[i].VALUE));
                                break;
                            case eValueType.TYPE_FLOAT:
                                CustomPlayerPref.SetFloat(FileSystem.Instance.GameDataList[i].KEY, float.Parse(FileSystem.Instance.GameDataList[i].VALUE));
                                break;
                            case eValueType.TYPE_STRING:
                                CustomPlayerPref.SetString(FileSystem.Instance.GameDataList[i].KEY, FileSystem.Instance.GameDataList[i].VALUE);
                                break;
                            // An enum value outside the three known ones is skipped without
                            // stopping the load.
                            default:
                                break;
                        }
                    }
                }
            }
            catch
            {
                NotificationCenter.Instance.PostNotification(this, "GPLoadingFailed");
                return;
            }

            // This is posted only when the try ran to its end, whether it restored data or found
            // none.
            NotificationCenter.Instance.PostNotification(this, "GPLoadingSuccessful");

		}
		
		void loadSnapshotFailedEvent( string error )
		{
            // Only the failure message is posted, and local preferences are left unchanged.
            NotificationCenter.Instance.PostNotification(this, "GPLoadingFailed");
		}
		
		void saveSnapshotSucceededEvent()
		{
            // Only this handler clears the offline flag; a failed save leaves it as it was.
            Globals.IsSessionPlayedOffline = false;
		}
		
		void saveSnapshotFailedEvent( string error )
		{
            // The error string is not forwarded with the message.
            NotificationCenter.Instance.PostNotification(this, "GPSaveSnapShotFailed");
		}

		#endregion
	}
}
