/*
 * Plays the tutorial and later boss fights with long scripted inputs, chaining the fragments below
 * between NPC taps, fights and upgrades. The main test runs the whole tutorial in one session and
 * splits the output on "> show", so each numbered screen matches one point in the tutorial. The
 * other two start past the tutorial from hand-written prefs JSON with ints, floats and strings
 * sections, and check the boss bonus on the map and the rating prompt. Say builds the NPC message
 * line expected in the output.
 */
using System.IO;
using System.Linq;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Taps the NPC dialog to advance it, then waits three seconds before the next command.
	/// </summary>
	const string Npc = "tap NPCManager/Generic/trans; wait 3; ";
	/// <summary>
	/// Prefix only: callers add the node name and the path of its fight button.
	/// </summary>
	const string Nodes = "tap MapScreen/BC/map/map_areas/nodes/";
	/// <summary>
	/// Starts with ";" because it follows a "wait 2" that has no separator.
	/// </summary>
	const string Fight = "; tap LeagueFightInfoPopupScreen/fightinfo/fight_button; wait 5; ";
	const string Continue = "tap LeagueFightResultScreen/fightresult/continue_button; wait 5; ";
	const string HealthUpgrade = "tap UpgradeScreen/CR/upgrade/upgrade_panel/health/upgrade_detail/";
	/// <summary>
	/// 150 light attacks 0.4 seconds apart, about 60 seconds of input; longer fights use Attack
	/// twice in a row.
	/// </summary>
	static readonly string Attack = string.Concat(Enumerable.Repeat("tap ControlSystem/BC/InputManager/light_attack; wait 0.4; ", 150));

	static string Say(string text)
	{
		// NPC messages are printed with an opaque black RGBA tag before the text; no closing quote
		// is added, so the text is matched as a prefix.
		return "NPCManager/Generic/Msg (placeholder): \"RGBA(0.000, 0.000, 0.000, 1.000)" + text;
	}

	[Fact]
	public void TutorialRunsFromTheFirstFightToTheEndInOneSession()
	{
		const string Robot = "tap RobotCardsScreen/CR/RobotInfoPopUp/RobotInfo/upgrade_panel/";
		const string Parts = "tap UpgradeScreen/BC/Cards/parts_list/";
		const string LightUpgrade = "tap UpgradeScreen/CR/upgrade/upgrade_panel/light_damage/upgrade_detail/";
		// Fresh folder, so the final FTUESTAGE is read from this run's PlayerPrefs.json.
		string save = Directory.CreateTempSubdirectory("game-save").FullName;
		// Starts with null prefs from the new-user button. Every show marks a checkpoint that the
		// assertions below read by its index.
		string output = Game.Play("wait 10; tap Google Play Menu/first_time_screen/new_user; wait 130; show; " + Npc + Npc + Npc + Npc + Npc + "show; "
			+ "tap RobotCardsScreen/BC/Cards/tier1_list/RobotCardContainer(Clone)#0/sumoistnoodle/card_image; wait 2; " + Robot + "build/build_button; wait 12; "
			+ "tap LevelUpPopUp/level_up/bg/close_button; wait 2; " + Robot + "deliver/deliver_button; wait 3; show; " + Robot + "select/select_button; wait 3; "
			+ "tap GarageScreen/BC/bottom_bar/play_button; wait 3; show; " + Npc + Nodes + "node1/default_fight(Clone)/fight_button; wait 2" + Fight + Attack + Continue
			+ "show; " + Npc + Npc + "tap UserDataBar/TL/player_stats/player_payout; wait 3; tap PayoutPopupScreen/payout/details/collect/collect_button; wait 3; show; "
			+ Npc + Npc + "tap PayoutPopupScreen/payout/bg/close_button; wait 3; show; " + Npc
			+ Nodes + "node2/default_fight(Clone)/fight_button; wait 2" + Fight + Attack + Attack + Continue + Npc + Npc + "show; "
			+ Parts + "light_damage/holder/button; wait 2; " + LightUpgrade + "buy/price_button; wait 3; " + LightUpgrade + "finish/finish_now_button; wait 3; show; "
			+ Parts + "health/holder; wait 2; show; "
			+ HealthUpgrade + "buy/price_button; wait 3; " + HealthUpgrade + "finish/finish_now_button; wait 3; show; " + Npc + Npc + "show; "
			+ Nodes + "node3/timebased_fight(Clone)/fight_button; wait 2" + Fight + Attack + Continue + "show; " + Npc
			+ Nodes + "node4/survival_fight(Clone)/fight_button; wait 2" + Fight + Attack + Continue + "show; "
			+ Nodes + "node5/boss_fight(Clone)/fight_button; wait 3; show; " + Npc + "show; " + Npc
			+ "tap LeagueFightInfoPopupScreen/fightinfo/panel_2/buff_health; wait 2; show; tap BuffPopUpScreen/buff/buy_button; wait 3" + Fight
			+ Attack + Attack + Continue + "show; tap GenericPopup/confirm_button; wait 3; show; " + Npc
			+ "tap LeagueChampionshipFeedback/feedback/continue_button; wait 3; show; " + Npc + Npc
			+ "tap IntermediatePopUp/BC/intermediate/bg/title_base/close_button; wait 3; show; " + Npc + Npc + Npc + Npc + "show", null, save);

		// screens[n] is the text after the n-th show, e.g. screens[1] holds the hit-list line and
		// screens[3] holds the built robot's select button with 14 gems.
		string[] screens = output.Split("> show");
		Assert.Contains(Say("This is the hit list: the best robot owners of the league."), screens[1]);
		Assert.Contains("HelpBubble/Generic/Msg (placeholder): \"RGBA(0.000, 0.000, 0.000, 1.000)Build your first robot!\"", screens[2]);
		Assert.Contains("RobotCardsScreen/CR/RobotInfoPopUp/RobotInfo/upgrade_panel/select/select_button", screens[3]);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"14\"", screens[3]);
		Assert.Contains(Say("Here is the league map. Every node is a fight."), screens[4]);
		Assert.Contains(Say("You won your first fight!"), screens[5]);
		// Screen 6 follows collecting the payout from the championship fund.
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"41,500\"", screens[6]);
		Assert.Contains(Say("Every win fills your championship fund with gold."), screens[6]);
		Assert.Contains(Say("Now let's play the next fight."), screens[7]);
		Assert.Contains("UpgradeScreen/CC/upgrade_name (placeholder): \"Armor plating\"", screens[8]);
		Assert.Contains("UpgradeScreen/CR/upgrade/upgrade_panel/light_damage/value (placeholder): \"510", screens[9]);
		// the armor part, chosen after the light weapons in the same visit, shows with its buy button
		Assert.Contains("UpgradeScreen/CC/upgrade_name (placeholder): \"Armor plating\"", screens[10]);
		Assert.Contains("UpgradeScreen/CR/upgrade/upgrade_panel/health/upgrade_detail/buy/price_button (placeholder): button", screens[10]);
		Assert.Contains("UpgradeScreen/CR/upgrade/upgrade_panel/health/value (placeholder): \"2600", screens[11]);
		Assert.Contains(Say("Great, your robot is stronger now."), screens[11]);
		// After the health upgrade, screen 12 must offer node 3 with no bonus_time anywhere; on
		// screen 13 the node 5 boss carries it.
		Assert.Contains("nodes/node3/timebased_fight(Clone)/fight_button (placeholder): button", screens[12]);
		Assert.DoesNotContain("bonus_time", screens[12]);
		Assert.Contains(Say("Beat the boss before the timer runs out to win a bonus."), screens[13]);
		Assert.Contains("nodes/node5/boss_fight(Clone)/fight_button/bonus/bonus_time (placeholder): \"", screens[13]);
		Assert.Contains("nodes/node5/boss_fight(Clone)/fight_button (placeholder): button", screens[14]);
		Assert.Contains(Say("Ha! You will need more than that to beat me."), screens[15]);
		Assert.Contains(Say("Equip a boost before the fight to get an edge."), screens[16]);
		// In the tutorial the first boost costs nothing and shows as "Free".
		Assert.Contains("BuffPopUpScreen/buff/buy_button/buy_text (placeholder): \"Free\"", screens[17]);
		Assert.Contains("GenericPopup/msg1 (placeholder): \"You won 5 fights today! Here is your bonus.\"", screens[18]);
		Assert.Contains(Say("You beat me in time, so here is your bonus"), screens[19]);
		Assert.Contains(Say("You beat the first boss! The next ones are waiting."), screens[20]);
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"43,500\"", screens[20]);
		Assert.Contains(Say("There is one more kind of fight: the exhibition."), screens[21]);
		Assert.Contains("MapScreen/BR/exhibition_button (placeholder): button", screens[22]);
		Assert.Contains("RateUsPopup/rateus/rateus_button (placeholder): button", screens[22]);
		// FTUESTAGE 20 is the stage the other tests put in their prefs to start past the tutorial.
		Assert.Contains("\"FTUESTAGE\": 20", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WinningAnOrdinaryNodeKeepsTheBossBonusOnTheNextBoss()
	{
		// A win counts as a boss win when it was played as a ROUND fight, so no ordinary league node may be one.
		const string prefs = "{ \"ints\": { \"FTUESTAGE\": 20, \"FTUEVERSION\": 6, \"LEAGUEPROGRESSCHANGE\": 1, \"OwnedRobotCount\": 1, "
			+ "\"PlayerProgressionLevel\": 2, \"PlayerProgressionStar_1\": 3 }, \"floats\": {}, "
			+ "\"strings\": { \"OwnedRobotItem0\": \"sumoistnoodle\", \"SelectedRobotName\": \"sumoistnoodle\" } }";
		// The prefs put the player past the tutorial at level 2, with three stars on level 1 and
		// one owned robot; node 2 is won, then the map is shown.
		string output = Game.Play("wait 10; tap Google Play Menu/first_time_screen/new_user; wait 5; tap GarageScreen/BC/bottom_bar/play_button; wait 3; "
			+ Nodes + "node2/default_fight(Clone)/fight_button; wait 2" + Fight + Attack + Continue + "show", prefs);

		string map = Game.LastScreen(output);
		// After that win, node 3 must still be offered, the bonus must stay on the node 5 boss,
		// and the node 10 boss must not appear.
		Assert.Contains("nodes/node3/timebased_fight(Clone)/fight_button (placeholder): button", map);
		Assert.Contains("nodes/node5/boss_fight(Clone)/fight_button/bonus/bonus_time", map);
		Assert.DoesNotContain("nodes/node10/boss_fight(Clone)/fight_button", map);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void BeatingTheSecondBossAsksForARatingThatOpensTheStorePage()
	{
		// Past the tutorial at the second boss (level 10): one boss beaten, so the boss bonus sits on node 10
		// (without ClearedBossCount the map hides every node past the first boss).
		string stars = string.Concat(Enumerable.Range(1, 9).Select(i => ", \"PlayerProgressionStar_" + i + "\": 3"));
		string prefs = "{ \"ints\": { \"FTUESTAGE\": 20, \"FTUEVERSION\": 6, \"LEAGUEPROGRESSCHANGE\": 1, \"OwnedRobotCount\": 1, "
			+ "\"PlayerProgressionLevel\": 10, \"ClearedBossCount\": 1" + stars + " }, \"floats\": {}, "
			+ "\"strings\": { \"OwnedRobotItem0\": \"sumoistnoodle\", \"SelectedRobotName\": \"sumoistnoodle\" } }";
		string save = Directory.CreateTempSubdirectory("game-save").FullName;
		// Passes GAME_ONLINE directly, with no player name; the boss on node 10 gets two rounds of
		// Attack.
		string output = Game.Play("wait 10; tap Google Play Menu/first_time_screen/new_user; wait 5; tap GarageScreen/BC/bottom_bar/play_button; wait 3; "
			+ Nodes + "node10/boss_fight(Clone)/fight_button; wait 2" + Fight + Attack + Attack + Continue + Npc
			+ "tap LeagueChampionshipFeedback/feedback/continue_button; wait 3; tap IntermediatePopUp/BC/intermediate/bg/title_base/close_button; wait 3; show; "
			+ "tap RateUsPopup/rateus/rateus_button; wait 2; show", prefs, save, "GAME_ONLINE", "1");

		// screens[1] runs from the first show to the second, so it holds both the rating popup and
		// the OpenURL line from tapping it; screens[2], after the tap, must not contain the popup.
		string[] screens = output.Split("> show");
		Assert.Contains("RateUsPopup/rateus/rateus_button (placeholder): button", screens[1]);
		Assert.Contains("Application.OpenURL: market://details?id=", screens[1]);
		Assert.DoesNotContain("RateUsPopup", screens[2]);
		// The rating tap must also be saved as RateUs 1 in this run's prefs.
		Assert.Contains("\"RateUs\": 1", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
		Assert.DoesNotContain("Exception", output);
	}
}
