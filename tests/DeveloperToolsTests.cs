/*
 * Runs the game from command strings and checks the text it prints. In the first two tests the
 * cheat setting follows the script as the name "GAME_CHEATS" and the value "1". Each test picks
 * the screens it needs from the output, either by splitting on the "> show" marker or with
 * Game.LastScreen. The simulation test also reads back the file written to a save folder it
 * creates.
 */
using System.IO;
using Xunit;

// The developer build's debug paths (GAME_CHEATS=1) and the balancing simulation scene.
public class DeveloperToolsTests
{
	[Fact]
	public void DebugStartButtonAndTheCheatMenusQuickFightReachItsResultScreenAndItsRetry()
	{
		string output = Game.Play("wait 10; show; press Play Without FTUE; wait 3; tap Google Play Menu/first_time_screen/new_user; wait 5; "
			+ "tap GarageScreen/BC/bottom_bar/comingsoon_button; wait 2; tap FightModePopup/fightmode/junkyard; wait 100; show; "
			+ "tap QuickFightResultScreen/fightresult/lose/retry_button; wait 2; show", null, null, "GAME_CHEATS", "1");

		Assert.Contains("GUI \"Play Without FTUE\": button", output);
		// The script holds three shows, so splitting on "> show" leaves index 2 as the text
		// printed by the second show, after the 100-second wait: the quick fight result screen, up
		// to the third marker.
		string result = output.Split("> show")[2];
		Assert.Contains("QuickFightResultScreen/fightresult/panel_1/player_card/card_holder/robot_name (placeholder): \"SUMOIST NOODLE\"", result);
		Assert.Contains("QuickFightResultScreen/fightresult/panel_2/fight_reward/reward_gold (placeholder): \"∞ 25", result);
		Assert.Contains("QuickFightResultScreen/fightresult/lose/retry_button", result);
		// The final show comes after the retry tap, so the map's exhibition button and the fight
		// mode popup must both be present on it.
		string retry = Game.LastScreen(output);
		Assert.Contains("MapScreen/BR/exhibition_button", retry);
		Assert.Contains("FightModePopup/fightmode/junkyard", retry);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ACheatWinAfterASharedResultCanBeSharedAgain()
	{
		string social = "ExhibitionFightResultScreen/fightresult/panel_3/social/";
		// This fight script runs twice: once before the two share taps and once after Continue, so
		// the last screen is the result of a fresh win.
		string win = "tap MapScreen/BR/exhibition_button; wait 2; tap ExhibitionFightPopUpScreen/fightinfo/fightType/default_fight; wait 5; ";
		string output = Game.Play("wait 10; press Play Without FTUE; wait 3; tap Google Play Menu/first_time_screen/new_user; wait 5; "
			+ "tap GarageScreen/BC/bottom_bar/play_button; wait 3; " + win + "tap " + social + "facebook_button; wait 1; tap " + social
			+ "facebook_button; wait 1; tap ExhibitionFightResultScreen/fightresult/continue_button; wait 3; " + win + "show",
			Game.Save(", \"TierUpdate\": 1"), null, "GAME_CHEATS", "1", "GAME_ONLINE", "1");

		// At least one share must have paid gold. The next assert then needs the share button to
		// be on the second win's result, after two taps on the first.
		Assert.Contains("GOLD:FB Result Share", output);
		Assert.Contains(social + "facebook_button (placeholder): button", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SimulationToATypedLeagueWritesItsCsvEndingInTheSummary()
	{
		// A new temporary folder per run makes the simulationData.csv read below one that this run
		// wrote.
		string save = Directory.CreateTempSubdirectory("game-save").FullName;
		string output = Game.PlayScene("Simulation", "type MaxLeagueNum 10; tap SimulateButton; wait 5; show", null, save);

		Assert.Contains("SimulateButton: button", Game.LastScreen(output));
		string[] lines = File.ReadAllLines(Path.Combine(save, "simulationData.csv"));
		// The 10 typed into MaxLeagueNum must show up as a League Fight row that counts 10.
		Assert.Contains(lines, line => line.Contains(",League Fight,10 : "));
		// The summary is expected on the file's last line, and its total of 10 league fights
		// matches the typed MaxLeagueNum.
		Assert.Contains(",Summary,Session Count : 1 - Total League Fight : 10 - ", lines[lines.Length - 1]);
		Assert.DoesNotContain("Exception", output);
	}
}
