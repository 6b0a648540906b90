// Stand-in for the Prime31 Play Game Services plugin: the events the plugin raises (PlayGameServices raises them)
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GPGManager
	{
		/// <summary>
		/// These are plain delegate fields, unlike the plugin's static events: assigning with =
		/// drops every handler already attached, and any class can invoke them directly.
		/// </summary>
		public static Action<string> authenticationSucceededEvent;
		public static Action<string> authenticationFailedEvent;
		public static Action licenseCheckFailedEvent;
		public static Action<string> profileImageLoadedAtPathEvent;
		public static Action<string> finishedSharingEvent;
		public static Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
		public static Action userSignedOutEvent;

		public static Action<string> reloadDataForKeyFailedEvent;
		public static Action<string> reloadDataForKeySucceededEvent;

		public static Action<string, string> unlockAchievementFailedEvent;
		public static Action<string, bool> unlockAchievementSucceededEvent;
		public static Action<string, string> incrementAchievementFailedEvent;
		public static Action<string, bool> incrementAchievementSucceededEvent;
		public static Action<string, string> revealAchievementFailedEvent;
		public static Action<string> revealAchievementSucceededEvent;

		public static Action<string, string> submitScoreFailedEvent;
		public static Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static Action<string, string> loadScoresFailedEvent;
		public static Action<List<GPGScore>> loadScoresSucceededEvent;
		public static Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
		public static Action<string, string> loadCurrentPlayerLeaderboardScoreFailedEvent;

		public static Action<List<GPGEvent>> allEventsLoadedEvent;

		public static Action<GPGQuest> questListLauncherAcceptedQuestEvent;
		public static Action<GPGQuestMilestone> questClaimedRewardsForQuestMilestoneEvent;
		public static Action<GPGQuest> questCompletedEvent;
		public static Action<List<GPGQuest>> allQuestsLoadedEvent;

		public static Action<GPGSnapshotMetadata> snapshotListUserSelectedSnapshotEvent;
		public static Action snapshotListUserRequestedNewSnapshotEvent;
		public static Action snapshotListCanceledEvent;
		public static Action<GPGSnapshot> loadSnapshotSucceededEvent;
		public static Action<string> loadSnapshotFailedEvent;
		public static Action saveSnapshotSucceededEvent;
		public static Action<string> saveSnapshotFailedEvent;
	}
}
