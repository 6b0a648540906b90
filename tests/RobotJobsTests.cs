/*
 * Exercises robots, upgrades, research, buffs and energy through Game.Play, each test starting
 * from the garage path in Garage. Most saves come from Game.Save, which owns and selects
 * sumoistnoodle; CoyoteOwner instead owns only coyote. Screen fails the test on any "Exception" in
 * the whole output before returning the last screen. Expected balances are traced from the default
 * save's 10 gems and 50,000 gold. Online flows pass the GAME_ONLINE pair as the environment
 * argument.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

// Robots, upgrades, research, buffs and energy (jobs 13-25, 50), played through the program as a user does.
public class RobotJobsTests
{
	/// <summary>
	/// Unlike Game.ToGarage, this path also dismisses the build-update popup before the garage is
	/// used.
	/// </summary>
	const string Garage = "wait 10; tap Google Play Menu/first_time_screen/new_user; wait 5; tap BuildUpdateInfo/buildinfo/ok_button; wait 1";
	/// <summary>
	/// Opens coyote's card, which is entry #1 of the first tier list.
	/// </summary>
	const string Coyote = Garage + "; tap GarageScreen/BC/bottom_bar/robot_button; wait 2; tap RobotCardsScreen/BC/Cards/tier1_list/RobotCardContainer(Clone)#1/coyote/card_image; wait 1";
	/// <summary>
	/// Shared path prefixes; each is joined with a sub-path in the taps and assertions below.
	/// </summary>
	const string Info = "RobotCardsScreen/CR/RobotInfoPopUp/RobotInfo/upgrade_panel/";
	const string Map = Garage + "; tap GarageScreen/BC/bottom_bar/play_button; wait 2; tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button; wait 2";
	const string Fight = "LeagueFightInfoPopupScreen/fightinfo/";
	const string Upgrade = "UpgradeScreen/CR/upgrade/upgrade_panel/";
	const string Card = "SupportCardsScreen/CR/SupportCardInfoPopUp/CardInfo/upgrade_panel/";

	// The selected robot with 2 of 5 energy, spent just now.
	static readonly string LowEnergy = Game.Save(", \"BalanceEnergy_sumoistnoodle\": 2, \"GemsGivenToPlayer\": 1",
		", \"RobotLastTime_sumoistnoodle\": \"" + DateTime.Now.ToString(CultureInfo.InvariantCulture) + "\"");

	/// <summary>
	/// Fails on any exception anywhere in the run, not only in the last screen.
	/// </summary>
	static string Screen(string output)
	{
		Assert.DoesNotContain("Exception", output);
		return Game.LastScreen(output);
	}

	[Fact]
	public void BrowsingRobotsShowsTheChosenRobotsStatsAndPrices()
	{
		string screen = Screen(Game.Play(Coyote + "; show", Game.AfterTutorial));

		// Coyote's rating is 416, the same value the garage shows once coyote is selected.
		Assert.Contains("RobotInfoPopUp/RobotInfo/info_bar/rating (placeholder): \"†416\"", screen);
		Assert.Contains(Info + "build/build_button/gold_amount (placeholder): \"∞ 15,000\"", screen);
		Assert.Contains(Info + "instant_build/instant_build_button/gems_amount (placeholder): \"‰ 150\"", screen);
		Assert.Contains(Info + "abilities/common/criticalstrick_button(Clone) (placeholder): button", screen);
		// The "(Clone)" button is a child of the unique-abilities panel.
		Assert.DoesNotContain(Info + "abilities/unique/evade_button(Clone)", screen); // locked below rating 470: not enabled
	}

	[Fact]
	public void BuildingARobotSpendsGoldAndStartsItsDelivery()
	{
		// Building spends coyote's gold price: 50,000 − 15,000 = 35,000.
		string screen = Screen(Game.Play(Coyote + "; tap " + Info + "build/build_button; wait 1; show", Game.AfterTutorial));

		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"35,000\"", screen);
		Assert.Contains(Info + "deliver/deliver_button (placeholder): button", screen);
		// While delivery is pending, the robot is not yet selectable.
		Assert.DoesNotContain(Info + "select/select_button", screen);
	}

	[Fact]
	public void SkippingTheDeliveryWithGemsOwnsTheRobot()
	{
		// The level-up popup opened by the build has to be closed before the deliver button can be
		// tapped.
		string screen = Screen(Game.Play(Coyote + "; tap " + Info + "build/build_button; wait 1; tap LevelUpPopUp/level_up/bg/close_button; wait 1; "
			+ "tap " + Info + "deliver/deliver_button; wait 1; show", Game.AfterTutorial));

		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"14\"", screen); // 10 + 5 for the level-up, less 1
		Assert.Contains(Info + "select/select_button (placeholder): button", screen);
	}

	[Fact]
	public void InstantBuyingARobotSpendsGemsAndOwnsIt()
	{
		string screen = Screen(Game.Play(Coyote + "; tap " + Info + "instant_build/instant_build_button; wait 1; show", Game.Save(", \"BalanceGems\": 500")));

		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"355\"", screen); // less 150, plus 5 for the level-up
		Assert.Contains(Info + "select/select_button (placeholder): button", screen);
	}

	[Fact]
	public void InstantBuyingWithTooFewGemsLeadsToTheShopAndBuysNothing()
	{
		// With 10 gems, the 150-gem instant build fails; confirming the popup leads to the shop.
		string screen = Screen(Game.Play(Coyote + "; tap " + Info + "instant_build/instant_build_button; wait 1; tap GenericPopup/confirm_button; wait 2; show",
			Game.AfterTutorial));

		Assert.Contains("ShopPopupScreen/shop/tabs/gems_tab", screen);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"10\"", screen);
		Assert.DoesNotContain(Info + "select/select_button", screen);
	}

	[Fact]
	public void SelectingARobotInTheGarageMakesItTheOneShown()
	{
		// A second owned entry makes coyote selectable without building it.
		string screen = Screen(Game.Play(Coyote + "; tap " + Info + "select/select_button; wait 1; show",
			Game.Save(", \"OwnedRobotCount\": 2", ", \"OwnedRobotItem1\": \"coyote\"")));

		Assert.Contains("GarageScreen/BR/logo/stats/other/rating (placeholder): \"†416\"", screen);
	}

	[Fact]
	public void SelectingARobotInAFightPopupPutsItOnThePlayerCard()
	{
		// Owned entry 1 is coyote, so robot card #1 in the fight popup's list is coyote.
		string screen = Screen(Game.Play(Map + "; tap " + Fight + "panel_1/robotlist_button; wait 1; "
			+ "tap " + Fight + "robot_list_screen/robot_list/RobotFightCard(Clone)#1/Robot_card/card_holder; wait 1; show",
			Game.Save(", \"OwnedRobotCount\": 2", ", \"OwnedRobotItem1\": \"coyote\"")));

		Assert.Contains(Fight + "panel_1/player_card/card_holder/robotname (placeholder): \"coyote\"", screen);
	}

	/// <summary>
	/// Card #0 is sumoistnoodle, which CoyoteOwner does not own, so the get-robot button is
	/// offered.
	/// </summary>
	const string GiveAway = Garage + "; tap GarageScreen/BC/bottom_bar/robot_button; wait 2; "
		+ "tap RobotCardsScreen/BC/Cards/tier1_list/RobotCardContainer(Clone)#0/sumoistnoodle/card_image; wait 1; tap " + Info + "facebook_get_robot_button; wait 1; show";
	/// <summary>
	/// Written out in full because Game.Save always owns and selects sumoistnoodle.
	/// </summary>
	const string CoyoteOwner = "{ \"ints\": { \"FTUESTAGE\": 20, \"FTUEVERSION\": 6, \"OwnedRobotCount\": 1, \"PlayerProgressionLevel\": 1 }, \"floats\": {}, "
		+ "\"strings\": { \"OwnedRobotItem0\": \"coyote\", \"SelectedRobotName\": \"coyote\" } }";

	[Fact]
	public void LoggingInToFacebookFromTheGiveawayOwnsTheRobot()
	{
		// Online, the giveaway completes and sumoistnoodle becomes selectable.
		string screen = Screen(Game.Play(GiveAway, CoyoteOwner, null, "GAME_ONLINE", "1"));

		Assert.Contains(Info + "select/select_button (placeholder): button", screen);
	}

	[Fact]
	public void TheGiveawayOfflineOnlySaysThereIsNoInternet()
	{
		// Without GAME_ONLINE, only the no-internet popup appears.
		string screen = Screen(Game.Play(GiveAway, CoyoteOwner));

		Assert.Contains("GenericPopup/confirm_button", screen);
		Assert.DoesNotContain(Info + "select/select_button", screen);
	}

	[Fact]
	public void WonFightsBringAOneTimeDealThatBuysTheRobotForGems()
	{
		// after more than two fights in a session each won fight offers the deal with a chance of 80%
		string attacks = string.Concat(Enumerable.Repeat("; tap ControlSystem/BC/InputManager/light_attack; wait 0.3", 40));
		// One fight: 40 light attacks over 12 seconds, a 60-second wait for the result, then
		// continue and the character's tap back to the map.
		string fight = "; tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button; wait 2; tap " + Fight + "fight_button; wait 6"
			+ attacks + "; wait 60; tap LeagueFightResultScreen/fightresult/continue_button; wait 5; tap NPCManager/Generic/trans; wait 3";
		// Five fights in a row, then a show and a tap on the deal's buy button.
		string output = Game.Play(Garage + "; tap GarageScreen/BC/bottom_bar/play_button; wait 2" + string.Concat(Enumerable.Repeat(fight, 5))
			+ "; show; tap OneTimeDealScreen/CR/RobotInfo/deal/deal_button; wait 2; show",
			Game.Save(", \"BalanceGems\": 500, \"sumoistnoodleHealthUpgradeStage\": 5, \"sumoistnoodleLightDamageUpgradeState\": 5, \"sumoistnoodleHeavyDamageUpgradeState\": 5"));

		// Checked on the whole output because the deal's own screen precedes the last show.
		Assert.Contains("OneTimeDealScreen/CR/RobotInfo/deal/offer/offer_text (placeholder): \"50% OFF\"", output);
		string screen = Screen(output);
		// After the buy, the deal button is gone and the robot can be selected.
		Assert.DoesNotContain("OneTimeDealScreen/CR/RobotInfo/deal/deal_button", screen);
		Assert.Contains("OneTimeDealScreen/CR/RobotInfo/upgrade_panel/select_button (placeholder): button", screen);
		Assert.DoesNotContain("UserDataBar/TR/gems/value (placeholder): \"502\"", screen);
	}

	[Fact]
	public void UpgradingAStatWithGoldAndFinishingItWithGemsRaisesIt()
	{
		// Buys one health stage for gold, then finishes it at once with gems.
		string screen = Screen(Game.Play(Garage + "; tap GarageScreen/BC/bottom_bar/upgrade_button; wait 2; tap " + Upgrade + "health/upgrade_detail/buy/price_button; wait 1; "
			+ "tap " + Upgrade + "health/upgrade_detail/finish/finish_now_button; wait 1; show", Game.AfterTutorial));

		// 50,000 − 1,000 = 49,000 gold, and 10 − 1 = 9 gems.
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"49,000\"", screen);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"9\"", screen);
		Assert.Contains("parts_list/Mover/health/holder/stage_txt (placeholder): \"1/5\"", screen);
		// Without a closing quote, any value whose text begins with 2600 matches.
		Assert.Contains(Upgrade + "health/value (placeholder): \"2600", screen);
	}

	[Fact]
	public void AFullUpgradeWithGemsInstallsEveryStage()
	{
		string screen = Screen(Game.Play(Garage + "; tap GarageScreen/BC/bottom_bar/upgrade_button; wait 2; tap UpgradeScreen/BC/bottom_bar/full_radioBtn; wait 1; "
			+ "tap " + Upgrade + "full_upgrade/upgrade_detail/buy/price_button; wait 1; show", Game.Save(", \"BalanceGems\": 500")));

		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"330\"", screen); // less 180, plus 10 for the level-up
		Assert.Contains("full_list/Mover/heavy_damage/stage_txt (placeholder): \"5/5\"", screen);
		Assert.Contains(Upgrade + "full_upgrade/upgrade_status (placeholder): \"Installed\"", screen);
	}

	[Fact]
	public void BuildingAndDeliveringAResearchCardActivatesIt()
	{
		// Builds and delivers a research card, then opens the upgrades to see its effect.
		string output = Game.Play(Garage + "; tap GarageScreen/BC/bottom_bar/support_card_button; wait 2; tap SupportCardsScreen/BC/bottom_bar/all_button; wait 1; "
			+ "tap " + Card + "build/build_button; wait 1; tap " + Card + "deliver/deliver_button; wait 1; show; "
			+ "tap SupportCardsScreen/BC/bottom_bar/back_button; wait 1; tap GarageScreen/BC/bottom_bar/upgrade_button; wait 2; show", Game.AfterTutorial);

		// Checked on the whole output, since the last screen is the upgrade screen.
		Assert.Contains(Card + "status (placeholder): \"Activated\"", output);
		string screen = Screen(output);
		// 50,000 − 5,000 for the card = 45,000.
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"45,000\"", screen);
		Assert.Contains("UpgradeScreen/CR/upgrade/info_bar/rating (placeholder): \"†412\"", screen); // +5% health for all robots
	}

	[Fact]
	public void BuyingBuffsEquipsThemTheFirstForFree()
	{
		// Buys the health buff and then the light-attack buff from the fight popup.
		string screen = Screen(Game.Play(Map + "; tap " + Fight + "panel_2/buff_health; wait 1; tap BuffPopUpScreen/buff/buy_button; wait 1; "
			+ "tap " + Fight + "panel_2/buff_light_attack; wait 1; tap BuffPopUpScreen/buff/buy_button; wait 1; show", Game.AfterTutorial));

		Assert.Contains(Fight + "panel_2/buff_health/buff_equipped", screen);
		Assert.Contains(Fight + "panel_2/buff_light_attack/buff_equipped", screen);
		// The first buff is free and the second takes all 10 gems: 10 − 0 − 10 = 0.
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"0\"", screen);
	}

	[Fact]
	public void RefillingEnergyWithGemsFillsTheBattery()
	{
		// Starts from LowEnergy's 2 of 5 bars.
		string screen = Screen(Game.Play(Garage + "; tap GarageScreen/BR/energy; wait 1; tap EnergyRefillPopUp/energy/gems_btn; wait 1; show", LowEnergy));

		Assert.Contains("EnergyRefillPopUp/energy/energy_bg (placeholder): energy 5/5", screen);
		// The refill costs 5 gems: 10 − 5 = 5.
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"5\"", screen);
	}

	[Fact]
	public void WatchingAVideoForEnergyFillsTheBattery()
	{
		string screen = Screen(Game.Play(Garage + "; tap GarageScreen/BR/energy; wait 1; tap EnergyRefillPopUp/energy/watch_video_btn; wait 1; show", LowEnergy));

		Assert.Contains("EnergyRefillPopUp/energy/energy_bg (placeholder): energy 5/5", screen);
		// The video refill costs nothing, so the gems stay at 10.
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"10\"", screen);
	}

	[Fact]
	public void RefillingAFullBatteryChargesNoGems()
	{
		// No saved energy, so the battery is full; a refill is refused with a popup and no gems
		// are spent.
		string screen = Screen(Game.Play(Garage + "; tap GarageScreen/BR/energy; wait 1; tap EnergyRefillPopUp/energy/gems_btn; wait 1; show",
			Game.Save(", \"GemsGivenToPlayer\": 1")));

		Assert.Contains("GenericPopup/confirm_button", screen);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"10\"", screen);
	}

	[Fact]
	public void AnEmptyBatteryGainsOneBarForEachHalfHourAway()
	{
		// 75 minutes away at 30 minutes per bar gives 2 whole bars, and the half bar left over is
		// dropped: 0 → 2.
		string screen = Screen(Game.Play(Garage + "; show", Game.Save(", \"BalanceEnergy_sumoistnoodle\": 0",
			", \"RobotLastTime_sumoistnoodle\": \"" + DateTime.Now.AddMinutes(-75).ToString(CultureInfo.InvariantCulture) + "\"")));

		Assert.Contains("energy 2/5", screen);
	}

	[Fact]
	public void TweetingForEnergyAddsOneBar()
	{
		// Online, a tweet adds one bar: 2 → 3.
		string screen = Screen(Game.Play(Garage + "; tap GarageScreen/BR/energy; wait 1; tap EnergyRefillPopUp/energy/tweet_button; wait 1; show", LowEnergy, null, "GAME_ONLINE", "1"));

		Assert.Contains("EnergyRefillPopUp/energy/energy_bg (placeholder): energy 3/5", screen);
	}

	[Fact]
	public void InvitingFacebookFriendsForEnergyAddsOneBarAfterTheLogin()
	{
		string output = Game.Play(Garage + "; tap GarageScreen/BR/energy; wait 1; tap EnergyRefillPopUp/energy/facebook_invite_btn; wait 1; show; "
			+ "tap EnergyRefillPopUp/energy/facebook_invite_btn; wait 1; show", LowEnergy, null, "GAME_ONLINE", "1");

		Assert.Contains("EnergyRefillPopUp/energy/energy_bg (placeholder): energy 2/5", output); // the first tap only logs in
		Assert.Contains("EnergyRefillPopUp/energy/energy_bg (placeholder): energy 3/5", Screen(output));
	}

	[Fact]
	public void TheMechanicsUpgradeHintAfterALostFightOpensTheUpgrades()
	{
		// No attacks during 240 seconds, so the fight is lost; the lose result has its own
		// continue button.
		string screen = Screen(Game.Play(Map + "; tap " + Fight + "fight_button; wait 240; tap LeagueFightResultScreen/fightresult/lose/continue_button; wait 3; "
			+ "tap NPCManager/Generic/trans; wait 3; tap NPCManager/Generic/upgrade; wait 2; show", Game.AfterTutorial));

		// The hint's upgrade button opens the upgrade screen on this part.
		Assert.Contains("UpgradeScreen/CC/upgrade_name (placeholder): \"Armor plating\"", screen);
	}

	[Fact]
	public void DraggingTurnsTheRobotAndPinchingZoomsWithinTheCamerasLimits()
	{
		// Drags 100 to the side, then pinches by −300 and by 600; the two shows catch each end of
		// the zoom range.
		string output = Game.Play(Garage + "; drag 100 0 10; wait 1; pinch -300 10; show; pinch 600 10; show", Game.AfterTutorial);

		// After the first pinch, the field of view stops at 70.0.
		Assert.Contains("GarageCamera: field of view 70.0", output);
		string screen = Screen(output);
		Assert.Contains("garage/robot: turn 260.0", screen);
		// The larger pinch the other way stops at 20.0.
		Assert.Contains("GarageCamera: field of view 20.0", screen);
	}
}
