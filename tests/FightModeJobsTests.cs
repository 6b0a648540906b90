/*
 * Drives the game with command strings through Game.Play and checks the printed screens. Each test
 * starts from a save given as JSON: built by Level7, by Game.Save, or written inline. All but the
 * damage-meter test start their script with ToMap, or with ToLeagueFight, which extends it. Where
 * a script has several shows, the output is split on "> show", so index n holds what the nth show
 * printed and index 0 holds what came before the first show.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// The fight modes beside the league: exhibition, event, special event and restriction fights, the in-fight pause,
// retrying a lost fight, the daily fight-win bonus and the tutorial fight replay (the tutorial itself: TutorialTests).
public class FightModeJobsTests
{
	const string ToMap = "wait 10; tap Google Play Menu/first_time_screen/new_user; wait 5; tap GarageScreen/BC/bottom_bar/play_button; wait 3; ";
	/// <summary>
	/// Continues ToMap into the first league node's fight and starts it. Callers add their own
	/// waits after it.
	/// </summary>
	const string ToLeagueFight = ToMap + "tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button; wait 2; "
		+ "tap LeagueFightInfoPopupScreen/fightinfo/fight_button; ";
	// a minute of light attacks: enough to win the first fights of every mode
	static readonly string Attack = string.Concat(Enumerable.Repeat("tap ControlSystem/BC/InputManager/light_attack; wait 0.4; ", 150));

	// Past the tutorial, at league level 7 (events open at 6, the first restriction node at 5), owning the coyote
	// that the first restriction fight asks for.
	static string Level7(string selected, string extraInts = "", string extraStrings = "")
	{
		// The save's ints, floats and strings sections. Extra fragments are spliced in after the
		// last entry of a section, so a non-empty extraInts or extraStrings must begin with ", ".
		// Empty ones keep the JSON valid. For example, Level7("coyote") gives SelectedRobotName
		// "coyote".
		return "{ \"ints\": { \"FTUESTAGE\": 20, \"FTUEVERSION\": 6, \"LEAGUEPROGRESSCHANGE\": 1, \"OwnedRobotCount\": 2, "
			+ "\"PlayerProgressionLevel\": 7, \"ClearedBossCount\": 1" + extraInts + " }, \"floats\": {}, \"strings\": { "
			+ "\"OwnedRobotItem0\": \"sumoistnoodle\", \"OwnedRobotItem1\": \"coyote\", \"SelectedRobotName\": \"" + selected + "\"" + extraStrings + " } }";
	}

	[Fact]
	public void ExhibitionFightPaysGoldAndUsesUpTheSlot()
	{
		string output = Game.Play(ToMap + "tap MapScreen/BR/exhibition_button; wait 2; tap ExhibitionFightPopUpScreen/fightinfo/fight_button; wait 120; show; "
			+ "tap ExhibitionFightResultScreen/fightresult/continue_button; wait 5; tap MapScreen/BR/exhibition_button; wait 2; show", Game.AfterTutorial);

		// With two shows in the script, the text from the first marker up to the last one is just
		// the result screen. The map screen is taken separately below.
		string result = output.Substring(output.IndexOf("> show"), output.LastIndexOf("> show") - output.IndexOf("> show"));
		Assert.Contains("ExhibitionFightResultScreen/fightresult/continue_button (placeholder): button", result);
		Assert.Contains("CLEAVER", result);
		string map = Game.LastScreen(output);
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"50,075\"", map);
		Assert.Contains("EXHIBITION FIGHT", map);
		// After one fight the exhibition popup no longer offers its fight button.
		Assert.DoesNotContain("ExhibitionFightPopUpScreen/fightinfo/fight_button", map);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void FifthEventWinPaysTheDailyBonusAndTheBlockReward()
	{
		// DailyWinFightCounts 4 makes this win the fifth of the day. CurrentEventFightLevel 5
		// makes it "Event fight 5" and brings the block to 5/5. The assignment time is the current
		// time, written in the invariant culture.
		string prefs = Level7("sumoistnoodle", ", \"EventAssigned\": 1, \"CurrentEventFightLevel\": 5, \"PlayedEventCount\": 1, \"DailyWinFightCounts\": 4",
			", \"CurrentEvent\": \"EVENT_1\", \"PlayedEvents_1\": \"EVENT_1\", \"EventAssignedTime\": \"" + DateTime.Now.ToString(CultureInfo.InvariantCulture) + "\"");
		string output = Game.Play(ToMap + "tap MapScreen/BR/event_button; wait 2; show; tap EventFightInfoPopupScreen/fightinfo/fight_button; wait 5; " + Attack
			+ "tap EventFightResultScreen/fightresult/continue_button; wait 2; show; tap GenericPopup/confirm_button; wait 2; show; "
			+ "tap EventRewardScreen/eventreward/collect_button; wait 2; show", prefs);

		// Four shows are split out as: [1] the event popup, [2] after Continue (the daily bonus
		// popup), [3] after confirming it (the reward screen), and [4] after Collect.
		string[] screens = output.Split("> show");
		Assert.Contains("\"Event fight 5\"", screens[1]);
		Assert.Contains("\"You won 5 fights today! Here is your bonus.\"", screens[2]);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"12\"", screens[3]);
		Assert.Contains("EventRewardScreen/eventreward/progress (placeholder): \"5/5\"", screens[3]);
		Assert.Contains("EventRewardScreen/eventreward/reward (placeholder): \"∞ 2000\"", screens[3]);
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"52,550\"", screens[4]);
		// Once collected, the reward screen's collect button is gone from the last screen.
		Assert.DoesNotContain("EventRewardScreen/eventreward/collect_button", screens[4]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WinningTheLastSpecialEventFightGivesItsRobot()
	{
		// Only the coyote is owned, and the special event stands at its fifth fight, so a win here
		// finishes it.
		string prefs = "{ \"ints\": { \"FTUESTAGE\": 20, \"FTUEVERSION\": 6, \"LEAGUEPROGRESSCHANGE\": 1, \"OwnedRobotCount\": 1, \"CurrentSpecialEventFightLevel\": 5 }, "
			+ "\"floats\": {}, \"strings\": { \"OwnedRobotItem0\": \"coyote\", \"SelectedRobotName\": \"coyote\" } }";
		string output = Game.Play(ToMap + "tap MapScreen/BR/special_event_button; wait 2; tap SpecialEventFightInfoPopupScreen/fightinfo/fight_button; wait 5; "
			+ Attack + "show; tap SpecialEventFightResultScreen/fightresult/continue_button; wait 2; show; tap EventRewardScreen/eventreward/collect_button; wait 3; show", prefs);

		// [1] is printed after the attack, on the result screen. [2] is printed after Continue, on
		// the reward screen, with the map's special event button no longer present. [3] is printed
		// after Collect, on the robot card screen.
		string[] screens = output.Split("> show");
		Assert.Contains("SpecialEventFightResultScreen/fightresult/continue_button", screens[1]);
		Assert.Contains("EventRewardScreen/eventreward/reward (placeholder): \"Sumoist Noodle\"", screens[2]);
		Assert.DoesNotContain("MapScreen/BR/special_event_button", screens[2]);
		Assert.Contains("\"You won Sumoist Noodle!\"", screens[3]);
		Assert.Contains("RobotCardsScreen/CR/RobotInfoPopUp/RobotInfo/upgrade_panel/select/select_button", screens[3]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WinningTheLastSpecialEventFightWithItsRobotOwnedPaysTheAlternateReward()
	{
		// The same fight as above but from Game.Save's progress, which the test name says already
		// owns the event robot. The expected reward is 100 of the other currency instead of the
		// robot.
		string output = Game.Play(ToMap + "tap MapScreen/BR/special_event_button; wait 2; tap SpecialEventFightInfoPopupScreen/fightinfo/fight_button; wait 5; " + Attack
			+ "tap SpecialEventFightResultScreen/fightresult/continue_button; wait 2; show; tap EventRewardScreen/eventreward/collect_button; wait 3; show",
			Game.Save(", \"LEAGUEPROGRESSCHANGE\": 1, \"CurrentSpecialEventFightLevel\": 5"));

		string[] screens = output.Split("> show");
		Assert.Contains("EventRewardScreen/eventreward/reward (placeholder): \"‰ 100\"", screens[1]);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"110\"", screens[2]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void RestrictionFightWithTheRequiredRobotPaysAndCountsTowardsTheBlock()
	{
		// Level7("coyote") selects the robot the first restriction node asks for. One win brings
		// the block to 1/5.
		string output = Game.Play(ToMap + "tap MapScreen/BC/map/map_areas/restriction_nodes/node_1; wait 2; tap RestrictionFightInfoPopupScreen/fightinfo/fight_button; wait 5; "
			+ Attack + "tap RestrictedFightResultScreen/fightresult/continue_button; wait 2; show", Level7("coyote"));

		string screen = Game.LastScreen(output);
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"50,550\"", screen);
		Assert.Contains("EventRewardScreen/eventreward/progress (placeholder): \"1/5\"", screen);
		Assert.Contains("EventRewardScreen/eventreward/reward (placeholder): \"∞ 3000\"", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void RestrictionFightIsClosedToOtherRobots()
	{
		// With sumoistnoodle selected, tapping the node gives the refusal text and no fight
		// button.
		string screen = Game.LastScreen(Game.Play(ToMap + "tap MapScreen/BC/map/map_areas/restriction_nodes/node_1; wait 2; show", Level7("sumoistnoodle")));

		Assert.Contains("\"Only Coyote can enter this fight.\"", screen);
		Assert.DoesNotContain("RestrictionFightInfoPopupScreen/fightinfo/fight_button", screen);
	}

	[Fact]
	public void PauseOffersHelpRestartForOneEnergyAndQuitToTheMap()
	{
		string output = Game.Play(ToLeagueFight + "wait 5; tap IGMController/HUD/pause_button; wait 1; tap PauseScreen/BC/bottom_bar/help_button; wait 1; show; "
			+ "tap PauseScreen/InGameHelp/help/bg/close_button; wait 1; tap PauseScreen/BC/bottom_bar/resume_button; wait 1; show; "
			+ "tap IGMController/HUD/pause_button; wait 1; tap PauseScreen/BC/bottom_bar/restart_button; wait 6; tap IGMController/HUD/pause_button; wait 1; show; "
			+ "tap PauseScreen/BC/bottom_bar/exit_button; wait 6; show", Game.AfterTutorial);

		// [1] is the help list opened from pause. [2] follows Resume: the pause button is back and
		// resume is gone. [3] is the pause menu after a restart. [4] follows Exit, back in the
		// garage scene with the map and no result screen.
		string[] screens = output.Split("> show");
		Assert.Contains("PauseScreen/InGameHelp/help/bg/close_button", screens[1]);
		Assert.Contains("PauseScreen/InGameHelp/help/help_list/HelpContainer(Clone)#0/title (placeholder): \"Fighting\"", screens[1]);
		Assert.Contains("PauseScreen/InGameHelp/help/help_list/HelpContainer(Clone)#3/desc (placeholder): \"Support cards boost", screens[1]);
		Assert.Contains("PauseScreen/BC/bottom_bar/restart_button/energy_bg (placeholder): energy 4/5", screens[1]);
		Assert.DoesNotContain("PauseScreen/BC/bottom_bar/resume_button (placeholder)", screens[2]);
		Assert.Contains("IGMController/HUD/pause_button", screens[2]);
		// The restart's energy goes from 4/5 before to 3/5 after, so it costs one energy.
		Assert.Contains("PauseScreen/BC/bottom_bar/restart_button/energy_bg (placeholder): energy 3/5", screens[3]);
		Assert.Contains("[grade1_garage_ld]", screens[4]);
		Assert.Contains("MapScreen/BR/exhibition_button", screens[4]);
		Assert.DoesNotContain("ResultScreen", screens[4]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ExhibitionFightCannotBeRestarted()
	{
		string screen = Game.LastScreen(Game.Play(ToMap + "tap MapScreen/BR/exhibition_button; wait 2; tap ExhibitionFightPopUpScreen/fightinfo/fight_button; wait 5; "
			+ "tap IGMController/HUD/pause_button; wait 1; tap PauseScreen/BC/bottom_bar/restart_button; wait 6; show", Game.AfterTutorial));

		// Exhibition shows 0/5 on the restart energy, and after the restart tap the pause menu's
		// resume button is still there.
		Assert.Contains("PauseScreen/BC/bottom_bar/restart_button/energy_bg (placeholder): energy 0/5", screen);
		Assert.Contains("PauseScreen/BC/bottom_bar/resume_button", screen);
	}

	[Fact]
	public void RetryAfterALostFightPlaysItAgain()
	{
		string output = Game.Play(ToLeagueFight + "wait 120; tap LeagueFightResultScreen/fightresult/lose/retry_button; wait 2; show; "
			+ "tap LeagueFightInfoPopupScreen/fightinfo/fight_button; wait 120; show", Game.AfterTutorial);

		string[] screens = output.Split("> show");
		Assert.Contains("\"League fight\"", screens[1]);
		Assert.Contains("LeagueFightResultScreen/fightresult/lose/retry_button", screens[2]);
		// Splitting on the gold log line and subtracting one counts its occurrences. Two means
		// both fights, the lost one and its retry, paid a league reward.
		Assert.Equal(2, output.Split("GOLD:League Fight Reward").Length - 1);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TutorialFightReplaysFromTheMapAndReturnsToIt()
	{
		// The first show, after 2 seconds, is taken in the arena scene. The second, after 120
		// seconds, is back in the garage with the map's tutorial node and no result screen.
		string output = Game.Play(ToMap + "tap MapScreen/BC/map/map_areas/nodes/node0/tutorial_fight(Clone)/fight_button; wait 2; show; wait 120; show", Game.AfterTutorial);

		string[] screens = output.Split("> show");
		Assert.Contains("[special_event_arena_ld]", screens[1]);
		Assert.Contains("[grade1_garage_ld]", screens[2]);
		Assert.Contains("MapScreen/BC/map/map_areas/nodes/node0/tutorial_fight(Clone)/fight_button", screens[2]);
		Assert.DoesNotContain("ResultScreen", screens[2]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TutorialFightsMeterWaitsAtEachRangeForATouchThatRaisesTheDamage()
	{
		// No save is passed, so this plays from a new user into the tutorial fight. Four
		// special-move taps 0.1 seconds apart open the meter, followed by one touch, then two
		// more.
		string output = Game.Play("wait 10; tap Google Play Menu/first_time_screen/new_user; wait 12; "
			+ string.Concat(Enumerable.Repeat("tap ControlSystem/BC/InputManager/special_move; wait 0.1; ", 4))
			+ "wait 5; show; touch; show; wait 1; touch; wait 1; touch; wait 0.5; show");

		string[] screens = output.Split("> show");
		// The meter reads 100% before any touch, 120% after one, and 160% after three. The
		// opponent damage notice follows the third.
		Assert.Contains("IGMController/special_qte (placeholder): \"100% damage\"", screens[1]);
		Assert.Contains("IGMController/special_qte (placeholder): \"120% damage\"", screens[2]);
		Assert.Contains("IGMController/special_qte (placeholder): \"160% damage\"", screens[3]);
		Assert.Contains("NotificationManager/opponent/damage_SD", screens[3]);
		Assert.DoesNotContain("Exception", output);
	}

}
