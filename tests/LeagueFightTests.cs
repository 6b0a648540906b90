/*
 * Drives league fights end to end through Game.Play. Each test taps from the new-user screen
 * through the garage and map into the first node's fight, then sends attack, block or ability taps
 * with short waits. It checks the text printed by each "show". Output is split on "> show", so
 * index 1 holds the first screen shown and later indexes follow in order.
 */
using System.Linq;
using System.Text;
using Xunit;

public class LeagueFightTests
{
	/// <summary>
	/// The string ends on "wait 6" so a test can Replace that one step to enter the fight sooner;
	/// "wait 6" occurs only once here, so the Replace changes nothing else.
	/// </summary>
	const string ToTheFight = "wait 10; tap Google Play Menu/first_time_screen/new_user; wait 5; tap GarageScreen/BC/bottom_bar/play_button; wait 3; "
		+ "tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button; wait 2; tap LeagueFightInfoPopupScreen/fightinfo/fight_button; wait 6";

	/// <summary>
	/// Each tap is prefixed with "; ", so the result can follow any step directly, and a count of 0
	/// adds nothing; 20 taps take 20 × 0.4 = 8 seconds of game time.
	/// </summary>
	static string LightAttacks(int count)
	{
		StringBuilder taps = new StringBuilder();
		for (int i = 0; i < count; i++) taps.Append("; tap ControlSystem/BC/InputManager/light_attack; wait 0.4");
		return taps.ToString();
	}

	[Fact]
	public void TheirLightAttacksWinALeagueFightAndItsGoldIsPaidOnContinue()
	{
		// the garage's music plays (its guide has spoken) and fades out as the fight starts; the fight's comes in
		string output = Game.Play(ToTheFight + "; show" + LightAttacks(20) + "; show" + LightAttacks(20) + "; wait 20; show; tap LeagueFightResultScreen/fightresult/continue_button; wait 3; show",
			Game.Save(", \"_kDoneShowingPlayerNPC\": 1"));

		Assert.Contains("[grade1_isa_junkyard_ld]", output);
		Assert.Contains("IGMController/HUD/opponent/health_bar (placeholder): bar 1.00", output);
		// Index 2 is the second screen, taken after the first 20 light attacks.
		Assert.Contains(": audio \"bg_music\" 0.25", output.Split("> show")[2]);
		Assert.Contains(": audio \"coyote_", output); // the opponent attacks, with its sound
		// The search starts after the fight scene's name, so an earlier garage entry is skipped
		// and only text from the return to the garage onward is checked.
		string result = output.Substring(output.IndexOf("[grade1_garage_ld]", output.IndexOf("grade1_isa_junkyard_ld")));
		Assert.Contains("fight_reward/reward_gold (placeholder): \"∞ 500", result);
		Assert.Contains("LeagueFightResultScreen/fightresult/continue_button (placeholder): button", result);
		// The balance is 50,000 plus the 500 reward shown on the result screen.
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"50,500\"", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AHitTakesWhatItShowsAndHeldBlockTakesNoDamage()
	{
		// the first hit, before the opponent's, then eight seconds of holding block while it attacks
		string blocks = string.Concat(Enumerable.Repeat("; tap ControlSystem/BC/InputManager/block; wait 0.1", 80));
		// Using "wait 4" instead of "wait 6" lets the heavy attack land before the opponent's
		// first hit.
		string[] screens = Game.Play(ToTheFight.Replace("wait 6", "wait 4") + "; tap ControlSystem/BC/InputManager/heavy_attack; wait 1; show" + blocks + "; show",
			Game.AfterTutorial).Split("> show");

		// 200 taken from the opponent's 2000 leaves a bar of 1 − 200/2000 = 0.90, as the next line
		// checks.
		Assert.Contains("NotificationManager/opponent/damage_HD (placeholder): \"200\"", screens[1]);
		Assert.Contains("IGMController/HUD/opponent/health_bar (placeholder): bar 0.90", screens[1]); // of 2000
		Assert.Contains("IGMController/HUD/player/health_bar (placeholder): bar 1.00", screens[2]);
		Assert.Contains("IGMController/HUD/player/revenge_bar (placeholder): bar 0.17", screens[2]); // the blocked hits' points
	}

	[Fact]
	public void AFinishedFightUsesUpItsBoost()
	{
		// The save holds two heavy-attack buffs with one equipped; after one finished fight, the
		// next node's popup shows one left and none equipped.
		string screen = Game.LastScreen(Game.Play(ToTheFight + LightAttacks(40) + "; wait 20; tap LeagueFightResultScreen/fightresult/continue_button; wait 3; "
			+ "tap MapScreen/BC/map/map_areas/nodes/node2/default_fight(Clone)/fight_button; wait 2; show", Game.Save(", \"NumberHeavyAttackBuff\": 2, \"HeavyAttackBuffStatus\": 1")));

		Assert.Contains("panel_2/buff_heavy_attack/buff_num_holder/buff_number (placeholder): \"1\"", screen);
		Assert.DoesNotContain("panel_2/buff_heavy_attack/buff_equipped", screen);
	}

	[Fact]
	public void ALockedUniqueAbilityCannotBeFired()
	{
		// sumoistnoodle at rating 400 fills its ability bar; its unique ability unlocks at 450
		string[] screens = Game.Play(ToTheFight + LightAttacks(10) + "; wait 10" + LightAttacks(8) + "; wait 1; show"
			+ string.Concat(Enumerable.Repeat("; tap ControlSystem/BC/InputManager/unique_ability; wait 0.2", 10)) + "; wait 1; show", Game.AfterTutorial).Split("> show");

		// Both screens show a full bar, so the ten unique-ability taps between them leave it
		// unspent, and no ability text appears.
		Assert.Contains("IGMController/HUD/player/ability_bar (placeholder): bar 1.00", screens[1]);
		Assert.Contains("IGMController/HUD/player/ability_bar (placeholder): bar 1.00", screens[2]);
		Assert.DoesNotContain("AUTO REPAIR", screens[2]);
	}
}
