// Stand-in for the Prime31 Play Game Services plugin: a local player signs in, and cloud-save snapshots are files in the save folder
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public static class PlayGameServices
	{
		private static GPGPlayerInfo s_player;
		private static HashSet<string> s_unlockedAchievements = new HashSet<string>();

		public static void authenticate()
		{
			SignIn();
		}

		public static void attemptSilentAuthentication()
		{
			SignIn();
		}

		// GAME_SIGNIN_FAIL=1 makes sign-in fail; GAME_PLAYER_NAME names the local player.
		private static void SignIn()
		{
			if (Environment.GetEnvironmentVariable("GAME_SIGNIN_FAIL") == "1")
			{
				s_player = null;
				if (GPGManager.authenticationFailedEvent != null)
					GPGManager.authenticationFailedEvent("sign-in failed (GAME_SIGNIN_FAIL=1)");
				return;
			}

			s_player = new GPGPlayerInfo();
			s_player.name = Utils.LocalPlayerName();
			Debug.Log("Play Game Services: signed in as " + s_player.name);
			if (GPGManager.authenticationSucceededEvent != null)
				GPGManager.authenticationSucceededEvent(s_player.name);
		}

		public static bool isSignedIn()
		{
			return s_player != null;
		}

		public static void signOut()
		{
			s_player = null;
			if (GPGManager.userSignedOutEvent != null)
				GPGManager.userSignedOutEvent();
		}

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			return s_player;
		}

		/// <summary>
		/// Unlocks are held only in this static set, so they are lost when the run ends, and
		/// showsCompletionNotification is ignored.
		/// </summary>
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			if (s_player == null)
			{
				if (GPGManager.unlockAchievementFailedEvent != null)
					GPGManager.unlockAchievementFailedEvent(achievementId, "not signed in");
				return;
			}

			bool newlyUnlocked = s_unlockedAchievements.Add(achievementId);
			if (GPGManager.unlockAchievementSucceededEvent != null)
				GPGManager.unlockAchievementSucceededEvent(achievementId, newlyUnlocked);
		}

		/// <summary>
		/// Writes the unlocked ids to the log instead of opening the achievements screen.
		/// </summary>
		public static void showAchievements()
		{
			Debug.Log("Play Game Services: achievements unlocked: " + string.Join(", ", s_unlockedAchievements));
		}

		/// <summary>
		/// createIfMissing, description and conflictPolicy are ignored, and the data overwrites the
		/// file.
		/// </summary>
		public static void saveSnapshot(string name, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
		{
			if (s_player == null)
			{
				if (GPGManager.saveSnapshotFailedEvent != null)
					GPGManager.saveSnapshotFailedEvent("not signed in");
				return;
			}

			File.WriteAllBytes(SnapshotPath(name), data);
			if (GPGManager.saveSnapshotSucceededEvent != null)
				GPGManager.saveSnapshotSucceededEvent();
		}

		// A snapshot not saved yet opens empty, as the service creates it on first open.
		public static void loadSnapshot(string name)
		{
			if (s_player == null)
			{
				if (GPGManager.loadSnapshotFailedEvent != null)
					GPGManager.loadSnapshotFailedEvent("not signed in");
				return;
			}

			string path = SnapshotPath(name);
			GPGSnapshot snapshot = new GPGSnapshot();
			snapshot.snapshotData = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
			if (GPGManager.loadSnapshotSucceededEvent != null)
				GPGManager.loadSnapshotSucceededEvent(snapshot);
		}

		public static void deleteSnapshot(string name)
		{
			File.Delete(SnapshotPath(name));
			Debug.Log("Play Game Services: snapshot " + name + " deleted");
		}

		/// <summary>
		/// Only logs the snapshot files: no picker is shown, and maxSaveGames, allowDelete and
		/// allowAdd are ignored.
		/// </summary>
		public static void showSnapshotList(int maxSaveGames, string title, bool allowDelete, bool allowAdd)
		{
			Debug.Log("Play Game Services: snapshot list \"" + title + "\": " + string.Join(", ", Directory.GetFiles(Engine.SaveFolder, "snapshot-*.bin")));
		}

		private static string SnapshotPath(string name)
		{
			return Path.Combine(Engine.SaveFolder, "snapshot-" + name + ".bin");
		}
	}
}
