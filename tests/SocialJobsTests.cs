/*
 * Drives the game with scripted input strings and checks the text output it returns for settings,
 * social sign-in and sharing, language, help, the hit list, news, quitting and cloud-save sign-in.
 * Most tests build one script from Game.ToGarage and the shared fragments Settings and PhotoShare,
 * then start a run with prefs from Save. They assert on lines of the output, or on the
 * PlayerPrefs.json left in a folder from NewFolder. Online adds the online flag and a player name,
 * so only tests that call it, or pass GAME_ONLINE themselves, reach the social and cloud services.
 * Every test also checks that no "Exception" text appears.
 */
using System.IO;
using Xunit;

// Social, settings and misc: sound settings, Facebook and Twitter sign-in, language, credits, help, photo and result
// sharing, the hit list, the news ticker, quitting, and signing in to the cloud save from the first-time menu.
public class SocialJobsTests
{
	/// <summary>
	/// Opens the settings popup from the garage; the one-second wait comes before the next tap,
	/// which names one of the popup's buttons.
	/// </summary>
	const string Settings = "tap GarageScreen/BL/settings_button; wait 1; ";
	/// <summary>
	/// Opens photo mode from the garage and takes a picture; the share tests tap PhotoSharePopUp
	/// buttons after the closing three-second wait.
	/// </summary>
	const string PhotoShare = "tap GarageScreen/BC/camera_button; wait 1; tap PhotoMode/BR/camera_button; wait 3; ";

	// The tutorial is done and the one-time tier-update popup was seen, so the garage opens no popup by itself.
	static string Save(string ints = "")
	{
		// Extra ints are appended after the TierUpdate entry, so callers pass them with a leading
		// comma, as in Save(", \"BalanceGems\": 77").
		return Game.Save(", \"TierUpdate\": 1" + ints);
	}

	/// <summary>
	/// Passes GAME_ONLINE "1" and GAME_PLAYER_NAME "Ann" as name-value pairs after the save folder;
	/// that name later shows upper-cased as "ANN" and in "signed in as Ann".
	/// </summary>
	static string Online(string input, string prefs, string saveFolder = null)
	{
		return Game.Play(input, prefs, saveFolder, "GAME_ONLINE", "1", "GAME_PLAYER_NAME", "Ann");
	}

	static string NewFolder()
	{
		// Each call makes a new, empty temp directory, so a test that reads PlayerPrefs.json or
		// snapshot files sees only what its own run wrote.
		return Directory.CreateTempSubdirectory("game-save").FullName;
	}

	[Fact]
	public void MusicAndSoundEffectsTurnOffWithOneTapEach()
	{
		// Music is turned off while it still fades in, a few seconds after the garage opens.
		string folder = NewFolder();
		// Starts from the first-time menu and passes the folder, so the prefs written by the
		// toggles can be read afterwards; the last show, after credits opens, is the screen whose
		// audio levels are checked.
		string output = Game.Play("wait 10; tap Google Play Menu/first_time_screen/new_user; wait 3; tap GarageScreen/BL/settings_button; show; "
			+ "tap SettingsPopupScreen/settings/music_toggleBtn; wait 5; tap SettingsPopupScreen/settings/sfx_toggleBtn; wait 1; "
			+ "tap SettingsPopupScreen/settings/credits_btn; show", Save(", \"_kDoneShowingPlayerNPC\": 1"), folder);

		// Both toggles must be saved as "DISABLED" in this run's own folder.
		string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
		Assert.Contains("\"Music\": \"DISABLED\"", prefs);
		Assert.Contains("\"SFX\": \"DISABLED\"", prefs);
		// The "menu" clip at 1.00 shows that sound was on earlier in the output; the last screen
		// must then report bg_music and the quick button tap at 0.00.
		Assert.Contains(": audio \"menu\" 1.00", output);
		Assert.Contains(": audio \"bg_music\" 0.00", Game.LastScreen(output));
		Assert.Contains(": audio \"button_tap_quick\" 0.00", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void FacebookToggleSignsInWithTheUsersNameAndOut()
	{
		// Each toggle tap ends with a show, so the output has one screen after signing in and one
		// after signing out.
		string toggle = "tap SettingsPopupScreen/settings/facebook_toggleBtn; wait 1; show; ";
		string output = Online(Game.ToGarage + Settings + toggle + toggle, Save());

		// Splits the output at the logout line: before it the name reads "ANN", and the last
		// screen reads "GUEST". If that line is missing, IndexOf gives -1 and Substring throws,
		// which fails the test.
		int logout = output.IndexOf("Facebook: logged out");
		Assert.Contains("player_name/name (placeholder): \"ANN\"", output.Substring(0, logout));
		Assert.Contains("player_name/name (placeholder): \"GUEST\"", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void FacebookToggleOfflineSaysThereIsNoConnection()
	{
		// This run does not set GAME_ONLINE, so the toggle must show the "No connection" popup and
		// must not log in.
		string output = Game.Play(Game.ToGarage + Settings + "tap SettingsPopupScreen/settings/facebook_toggleBtn; wait 1; show", Save());

		Assert.Contains("GenericPopup/title (placeholder): \"No connection\"", Game.LastScreen(output));
		Assert.DoesNotContain("Facebook: logged in", output);
	}

	[Fact]
	public void FirstTwitterLoginGivesGemsAndPostsThePendingPhoto()
	{
		// The Twitter tap is the first social action in the run, so the post and the gem count of
		// "15" must follow from it; going home shows the UserDataBar that is checked.
		string output = Online(Game.ToGarage + PhotoShare + "tap PhotoSharePopUp/photoshare/twitter_button; wait 1; "
			+ "tap PhotoSharePopUp/photoshare/bg/close_button; wait 1; tap PhotoMode/BL/home_button; wait 1; show", Save());

		Assert.Contains("Twitter: posted \"My Sumoist Noodle in the garage.", output);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"15\"", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ChoosingFrenchChangesTheTextsAndEnglishChangesThemBack()
	{
		// Prefix of one entry in the language list; the number after "#" picks the clone, with 0
		// English and 1 French in the assertions below.
		string language = "LanguagePopUp/language/language_scroll_list/Language_container(Clone)#";
		// {0} takes the list index; each pass shows the list, picks that entry, goes back and
		// shows settings.
		string choose = "tap SettingsPopupScreen/settings/language_btn; wait 1; show; tap " + language + "{0}/language_button; wait 1; "
			+ "tap LanguagePopUp/language/back_button; wait 1; show; ";
		string output = Game.Play(Game.ToGarage + Settings + string.Format(choose, 1) + string.Format(choose, 0), Save());

		// screens[0] is the text before the first show, so screens[1] is the language list,
		// screens[2] settings in French ("Français", "INVITÉ"), screens[3] the list again and
		// screens[4] settings back in English ("GUEST").
		string[] screens = output.Split("> show");
		Assert.Contains(language + "1/language_button/lang_label (placeholder): \"Français\"", screens[1]);
		Assert.Contains("SettingsPopupScreen/settings/language_btn/language_label (placeholder): \"Français\"", screens[2]);
		Assert.Contains("player_name/name (placeholder): \"INVITÉ\"", screens[2]);
		Assert.Contains("SettingsPopupScreen/settings/language_btn/language_label (placeholder): \"English\"", screens[4]);
		Assert.Contains("player_name/name (placeholder): \"GUEST\"", screens[4]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void CreditsOpenFromSettingsAndGoBack()
	{
		// The first show holds the credits popup with its back button, and the second holds
		// settings again.
		string output = Game.Play(Game.ToGarage + Settings + "tap SettingsPopupScreen/settings/credits_btn; wait 1; show; "
			+ "tap CreditsPopup/credits/back_button; wait 1; show", Save());

		Assert.Contains("CreditsPopup/credits/back_button (placeholder): button", output);
		Assert.Contains("SettingsPopupScreen/settings/credits_btn (placeholder): button", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void HelpListsTopicsAndOpensSupportMailPrivacyAndTerms()
	{
		// Help is closed with its back button before the privacy and terms taps, which have no
		// wait between them; each link is checked only by its Application.OpenURL line.
		string output = Game.Play(Game.ToGarage + Settings + "tap SettingsPopupScreen/settings/help_btn; wait 1; show; "
			+ "tap HelpPopUp/help/contactus_button; wait 1; tap HelpPopUp/help/back_button; wait 1; "
			+ "tap SettingsPopupScreen/settings/privacy_policy_btn; tap SettingsPopupScreen/settings/terms_services_btn", Save());

		// The first help topic, clone #0, is titled "Fighting"; the contact button is checked only
		// for a mailto: URL.
		Assert.Contains("HelpPopUp/help/help_list/HelpContainer(Clone)#0/title (placeholder): \"Fighting\"", output);
		Assert.Contains("Application.OpenURL: mailto:", output);
		// Both URLs carry lang=English, matching the language this run never changes.
		Assert.Contains("Application.OpenURL: http://www.studio.example/policy.php?lang=English", output);
		Assert.Contains("Application.OpenURL: http://studio.example/terms.php?lang=English", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void OneFacebookTapLogsInAndSharesThePhotoForGold()
	{
		// One Facebook tap on the share popup must both sign in and post the image, leaving gold
		// at "50,002" after going home.
		string output = Online(Game.ToGarage + PhotoShare + "tap PhotoSharePopUp/photoshare/facebook_button; wait 1; "
			+ "tap PhotoSharePopUp/photoshare/bg/close_button; wait 1; tap PhotoMode/BL/home_button; wait 1; show", Save());

		Assert.Contains("Facebook: posted an image of", output);
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"50,002\"", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WonLeagueFightIsSharedOnFacebookAndTwitter()
	{
		// Path shared by the share buttons on the result screen of a league fight.
		string social = "LeagueFightResultScreen/fightresult/panel_3/social/";
		string fight = "tap GarageScreen/BC/bottom_bar/play_button; wait 3; tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button; "
			+ "wait 2; tap LeagueFightInfoPopupScreen/fightinfo/fight_button; wait 8; ";
		// 40 light attacks 0.3 seconds apart, about 12 seconds of input; the 30-second wait that
		// follows comes before any result screen button is tapped.
		for (int i = 0; i < 40; i++) fight += "tap ControlSystem/BC/InputManager/light_attack; wait 0.3; ";
		// Facebook is tapped twice and Twitter once; the test checks for a share dialog, a
		// "GOLD:FB Result Share" entry and a tweet naming the robot.
		string output = Online(Game.ToGarage + fight + "wait 30; tap " + social + "facebook_button; wait 1; tap " + social + "facebook_button; wait 1; "
			+ "tap " + social + "twitter_button; wait 1", Save());

		Assert.Contains("Facebook: share dialog", output);
		// The search starts at the tweet, so the robot name must appear in it or later; a missing
		// tweet gives IndexOf -1 and Substring throws.
		Assert.Contains("Sumoist Noodle", output.Substring(output.IndexOf("Twitter: posted")));
		Assert.Contains("GOLD:FB Result Share", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void FriendsAreOnTheMapAndWinningPastOneOpensTheTauntWhoseSharesPay()
	{
		string taunt = "FriendTaunt/taunt/";
		// Turns on Facebook from settings and closes settings before going to the map and fighting
		// node 1.
		string fight = "tap GarageScreen/BL/settings_button; wait 1; tap SettingsPopupScreen/settings/facebook_toggleBtn; wait 1; "
			+ "tap SettingsPopupScreen/settings/bg/close_button; wait 1; tap GarageScreen/BC/bottom_bar/play_button; wait 3; "
			+ "tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button; wait 2; tap LeagueFightInfoPopupScreen/fightinfo/fight_button; wait 8; ";
		for (int i = 0; i < 40; i++) fight += "tap ControlSystem/BC/InputManager/light_attack; wait 0.3; ";
		// GAME_FB_FRIENDS lists comma-separated name:number entries. After the win and continue,
		// the taunt for "Bob Stone" (shown as "BOB") must open, and sharing it on both networks
		// must leave gold at "50,504".
		string output = Game.Play(Game.ToGarage + fight + "wait 30; tap LeagueFightResultScreen/fightresult/continue_button; wait 5; show; "
			+ "tap " + taunt + "panel_3/facebook_button; wait 1; tap " + taunt + "panel_3/twitter_button; wait 1; show", Save(), null,
			"GAME_ONLINE", "1", "GAME_FB_FRIENDS", "Bob Stone:1,Carla:3");

		Assert.Contains("MapScreen/BC/map/FacebookImage(Clone)#1 (placeholder): button", output);
		Assert.Contains(taunt + "friendname_text (placeholder): \"BOB\"", output);
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"50,504\"", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void HitListJumpsToTheChosenMapPage()
	{
		// The first show is the map for a player at PlayerProgressionLevel 30, on "TIER 2". The
		// hit list then picks entry t1/1, and the last screen must be "TIER 1" with
		// IntermediatePopUp gone.
		string output = Game.Play(Game.ToGarage + "tap GarageScreen/BC/bottom_bar/play_button; wait 3; show; "
			+ "tap MapScreen/BC/bottom_bar/league_list/hitlist_button; wait 2; tap IntermediatePopUp/BC/intermediate/t1/1; wait 2; show",
			Save(", \"PlayerProgressionLevel\": 30"));

		Assert.Contains("MapScreen/BL/screen_tier_name (placeholder): \"TIER 2\"", output);
		Assert.Contains("MapScreen/BL/screen_tier_name (placeholder): \"TIER 1\"", Game.LastScreen(output));
		Assert.DoesNotContain("IntermediatePopUp", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void NewsTickerShowsNewsAndTurnsOff()
	{
		string folder = NewFolder();
		// The show comes before the tap, so the news text is seen while the ticker is on;
		// afterwards the folder's prefs must hold NewsFeedActivation 0.
		string output = Game.Play(Game.ToGarage + "show; tap NewsCast/news_button; wait 1", Save(), folder);

		Assert.Contains("NewsCast/news_scroll_list/news_container/News_Text(Clone) (placeholder): \"", output);
		Assert.Contains("\"NewsFeedActivation\": 0", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void BackKeyAsksAndYesQuitsTheGame()
	{
		string output = Game.Play(Game.ToGarage + "back; wait 1; show; tap GenericPopup/yes_button; wait 1; show", Save());

		Assert.Contains("GenericPopup/msg1 (placeholder): \"Do you really want to quit?\"", output);
		// The script still asks for "wait 1; show" after yes, but the output must end at the yes
		// tap, so no later command ran.
		Assert.EndsWith("> tap GenericPopup/yes_button", output.TrimEnd());
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SignInFromTheFirstTimeMenuLoadsTheCloudSave()
	{
		// A signed-in player's game is saved to the cloud; on a new phone, signing in brings it back.
		string first = NewFolder(), second = NewFolder();
		// Runs online on the first folder with CallForGPAuthentication set and 77 gems, only
		// waiting, so that this run's files are written there.
		Online("wait 15", Save(", \"CallForGPAuthentication\": 1, \"BalanceGems\": 77"), first);
		// Only files named snapshot-* are copied, so the second folder gets no PlayerPrefs.json
		// from the first run.
		foreach (string snapshot in Directory.GetFiles(first, "snapshot-*"))
			File.Copy(snapshot, Path.Combine(second, Path.GetFileName(snapshot)));

		// Null prefs start from the first-time menu; the google_play tap must bring back the
		// garage and the 77 gems from the copied snapshots.
		string output = Online("wait 10; tap Google Play Menu/first_time_screen/google_play; wait 10; show", null, second);

		Assert.Contains("[grade1_garage_ld]", Game.LastScreen(output));
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"77\"", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void FailedSignInStillStartsTheGame()
	{
		// GAME_SIGNIN_FAIL makes sign-in fail, with no save and no folder; the run must still
		// leave the menu and reach the special_event_arena_ld scene.
		string output = Game.Play("wait 10; tap Google Play Menu/first_time_screen/google_play; wait 10; show", null, null,
			"GAME_ONLINE", "1", "GAME_SIGNIN_FAIL", "1");

		Assert.DoesNotContain("signed in as", output);
		Assert.Contains("[special_event_arena_ld]", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AchievementsGooglePlayButtonSignsInAndOpensTheAchievementsList()
	{
		// The achievements popup's Google Play button must sign in as "Ann", the name from Online,
		// and then report the unlocked achievements.
		string output = Online(Game.ToGarage + "tap UserDataBar/TL/player_stats/achievement_button; wait 1; "
			+ "tap AchievementsPopupScreen/achievements/googleplay_button; wait 1", Save());

		Assert.Contains("Play Game Services: signed in as Ann", output);
		Assert.Contains("Play Game Services: achievements unlocked:", output);
		Assert.DoesNotContain("Exception", output);
	}
}
