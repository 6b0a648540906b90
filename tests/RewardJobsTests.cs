/*
 * Plays reward and store flows through Game.Play, or through Online when the program must think it
 * has internet. Every save comes from the local Save, which extends Game.Save so no popup opens by
 * itself in the garage. The default save starts at 10 gems and 50,000 gold, as AssertUnpaid
 * checks, so most expected balances are that baseline plus or minus one payout. Purchases never
 * complete: AssertUnpaid confirms the request line and that both balances are unchanged. The
 * redeem-code test builds its own server folder and passes it to the program by environment
 * variable.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

// Rewards, currency and the store: salary, daily reward, achievements, level-up, packs (billing answers unpaid),
// free gems, a stored event reward and the player-level bubble.
public class RewardJobsTests
{
	/// <summary>
	/// Path of the salary button in the top bar; it opens the payout popup that the salary tests
	/// use.
	/// </summary>
	const string Payout = "UserDataBar/TL/player_stats/player_payout";
	/// <summary>
	/// Skip button of the contract (generation-rate mission) inside the payout popup; each tap
	/// tries to pay gems to skip it.
	/// </summary>
	const string GenerationSkip = "PayoutPopupScreen/payout/missions/generation_rate/skip/skip_button";

	// The tutorial is done and the one-time tier-update popup was seen, so the garage opens no popup by itself.
	static string Save(string ints = "", string strings = "")
	{
		// The leading ", " is required because Game.Save splices extra ints straight after its
		// last int.
		return Game.Save(", \"TierUpdate\": 1" + ints, strings);
	}

	/// <summary>
	/// Formatted with the invariant culture so the saved string does not depend on the test
	/// machine's culture settings.
	/// </summary>
	static string Now { get { return DateTime.Now.ToString(CultureInfo.InvariantCulture); } }

	/// <summary>
	/// Prepends the GAME_ONLINE/1 pair to the caller's key/value pairs; Game.Play sets them in
	/// order, so a caller's own GAME_ONLINE, if given, would overwrite it.
	/// </summary>
	static string Online(string input, string prefs, params string[] environment)
	{
		string[] all = new string[environment.Length + 2];
		all[0] = "GAME_ONLINE";
		all[1] = "1";
		environment.CopyTo(all, 2);
		return Game.Play(input, prefs, null, all);
	}

	// A purchase is asked for, the store answers unpaid, the processing popup closes and nothing is granted.
	static void AssertUnpaid(string output, string productId)
	{
		// Balances are read from the last screen, while the billing line may appear anywhere in
		// the output.
		string screen = Game.LastScreen(output);
		Assert.Contains(productId + " not completed (unpaid)", output);
		// No GenericPopup on the final screen means the processing popup has closed.
		Assert.DoesNotContain("GenericPopup/", screen);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"10\"", screen);
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"50,000\"", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SalaryIsCollectedAndAContractIsSkippedWithGems()
	{
		// Collects the salary, then skips the contract with gems before showing.
		string output = Game.Play(Game.ToGarage + "tap " + Payout + "; wait 1; tap PayoutPopupScreen/payout/details/collect/collect_button; wait 1; "
			+ "tap " + GenerationSkip + "; wait 2; show", Save());

		string screen = Game.LastScreen(output);
		// A balance of 51,000 means 1,000 was collected onto the 50,000 baseline; the collect
		// value then drops to 0.
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"51,000\"", screen);
		Assert.Contains("collect/collect_val (placeholder): \"∞ 0\"", screen);
		// The skip cost 5: 10 − 5 = 5.
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"5\"", screen);
		Assert.Contains("generation_rate/gr_mission_text (placeholder): \"Earn 6 stars\"", screen);
		Assert.Contains("details/generation_rate_val (placeholder): \"350\"", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SkippingAContractWithoutEnoughGemsOffersTheStoreInstead()
	{
		// With 5 gems, the first skip spends them all (5 − 5 = 0); the second skip, with 0 gems,
		// must open the popup instead.
		string output = Game.Play(Game.ToGarage + "tap " + Payout + "; wait 1; tap " + GenerationSkip + "; wait 1; tap " + GenerationSkip + "; wait 1; show",
			Save(", \"BalanceGems\": 5"));

		string screen = Game.LastScreen(output);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"0\"", screen);
		// The contract text is unchanged by the second tap, so the failed skip moved nothing on.
		Assert.Contains("generation_rate/gr_mission_text (placeholder): \"Earn 6 stars\"", screen);
		Assert.Contains("GenericPopup/confirm_button", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void DailyRewardIsCollectedOnceOnANewDay()
	{
		// The saved last-reward time lies years back, so the garage shows the daily popup at once;
		// after collecting, reopening it through the garage button must not offer collection
		// again.
		string output = Game.Play(Game.ToGarage + "show; tap DailyRewardPopUpScreen/dailyreward/collect_button; wait 1; show; "
			+ "tap DailyRewardCollectionPopup/collect_button; wait 2; tap GarageScreen/BL/daily_reward_button; wait 1; show",
			Save(strings: ", \"DailyWinFightTime\": \"01/01/2020 10:00:00\""));

		// Checked on the whole output because only the first show has the collect button.
		Assert.Contains("DailyRewardPopUpScreen/dailyreward/collect_button (placeholder): button", output);
		Assert.Contains("DailyRewardCollectionPopup/day_text (placeholder): \"Day 2\"", output);
		string screen = Game.LastScreen(output);
		// Gold of 51,500 means 1,500 was paid onto the 50,000 baseline.
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"51,500\"", screen);
		Assert.Contains("DailyRewardPopUpScreen/dailyreward/days/day2/amount", screen);
		Assert.DoesNotContain("dailyreward/collect_button", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AchievementStarRewardIsCollected()
	{
		// Skipping the contract first (10 → 5 gems) earns the star achievement that card #1 then
		// pays.
		string output = Game.Play(Game.ToGarage + "tap " + Payout + "; wait 1; tap " + GenerationSkip + "; wait 2; "
			+ "tap PayoutPopupScreen/payout/bg/close_button; wait 1; tap UserDataBar/TL/player_stats/achievement_button; wait 1; show; "
			+ "tap AchievementsPopupScreen/achievements/achievement_list/AchievementCardContainer(Clone)#1/card/collect_button; wait 1; show", Save());

		const string Card = "AchievementsPopupScreen/achievements/achievement_list/AchievementCardContainer(Clone)#1/card/";
		Assert.Contains(Card + "name (placeholder): \"Investor\"", output);
		Assert.Contains(Card + "collect_button (placeholder): button", output);
		string screen = Game.LastScreen(output);
		// Gems back at 10 means the achievement paid 5 onto the 5 left after the skip.
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"10\"", screen);
		Assert.DoesNotContain(Card + "collect_button", screen);
		Assert.DoesNotContain("achievement_badge", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void LevelUpAfterEnoughXPShowsTheLevelUpPopupPaysItsGemsAndASharePaysGold()
	{
		const string Share = "tap LevelUpPopUp/level_up/share/facebook_button; wait 2; ";
		// Instant-building coyote with 200 gems triggers the level-up; the share button is then
		// tapped twice.
		string output = Online(Game.ToGarage + "tap GarageScreen/BC/bottom_bar/robot_button; wait 2; "
			+ "tap RobotCardsScreen/BC/Cards/tier1_list/RobotCardContainer(Clone)#1/coyote/card_image; wait 1; "
			+ "tap RobotCardsScreen/CR/RobotInfoPopUp/RobotInfo/upgrade_panel/instant_build/instant_build_button; wait 3; " + Share + Share + "show",
			Save(", \"BalanceGems\": 200"));

		string screen = Game.LastScreen(output);
		Assert.Contains("UserDataBar/TL/player_stats/player_level/level_number (placeholder): \"2\"", screen);
		Assert.Contains("LevelUpPopUp/level_up/level_up_tag/level_numbers/level_number (placeholder): \"2\"", screen);
		Assert.Contains("LevelUpPopUp/level_up/level_up_reward (placeholder): \"‰5\"", screen);
		// 200 − 150 for the instant build + 5 level-up reward = 55.
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"55\"", screen);
		// Only 5 gold is added across the two share taps: 50,000 + 5.
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"50,005\"", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void PlayerLevelButtonShowsTheLevelBubble()
	{
		string output = Game.Play(Game.ToGarage + "tap UserDataBar/TL/player_stats/player_level; wait 1; show", Save());

		Assert.Contains("HelpBubble/Generic/Heading (placeholder): \"Level 1\"", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void GemPackPurchaseIsAskedForAndNotGranted()
	{
		// Online, the gems balance opens the shop; the first gem pack is then bought.
		string output = Online(Game.ToGarage + "tap UserDataBar/TR/gems; wait 1; show; tap ShopPopupScreen/shop/gems_list/gempack1offer/item/buy_button; wait 1; show",
			Save());

		Assert.Contains("ShopPopupScreen/shop/gems_list/gempack1offer/item/amount (placeholder): \"‰ 66\"", output);
		AssertUnpaid(output, "gempack1offer");
	}

	[Fact]
	public void StorePurchaseWithoutInternetIsNotAskedFor()
	{
		// This test uses plain Game.Play, without GAME_ONLINE, so the billing request must not
		// even be made.
		string output = Game.Play(Game.ToGarage + "tap UserDataBar/TR/gold; wait 1; tap ShopPopupScreen/shop/gold_list/goldpack1offer/item/buy_button; wait 1; show",
			Save());

		Assert.DoesNotContain("Billing: purchase", output);
		Assert.Contains("GenericPopup/title (placeholder): \"No internet connection\"", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void StarterPackOfferGoesToTheUnpaidStore()
	{
		// The offer flag plus a start time of DateTime.Now.Ticks make the starter offer run from
		// this moment.
		string output = Online(Game.ToGarage + "tap UserDataBar/TR/banners/starterpack_button; wait 1; show; tap StarterPackPopUpScreen/starterpack/buy_button; wait 1; show",
			Save(", \"IsStarterPackOfferGoingOn\": 1", ", \"StarterPackOfferTiming\": \"" + DateTime.Now.Ticks + "\""));

		Assert.Contains("StarterPackPopUpScreen/starterpack/pack_contain/gems_amount (placeholder): \"100\"", output);
		AssertUnpaid(output, "starterpackoffer");
	}

	[Fact]
	public void DynamicRobotPackOfferGoesToTheUnpaidStore()
	{
		// Names the two robots of the dynamic pack and stamps the offer with the current time.
		string output = Online(Game.ToGarage + "tap UserDataBar/TR/banners/dynamic_robot_button; wait 1; show; tap DynamicRobotPackPopUpScreen/dynamicpack/buy_button; wait 1; show",
			Save(strings: ", \"dynamic_robot_one\": \"coyote_se\", \"dynamic_robot_two\": \"cleaver_se\", \"dynamic_offer_time\": \"" + Now + "\""));

		Assert.Contains("DynamicRobotPackPopUpScreen/dynamicpack/robot_two_info/robot_name (placeholder): \"Cleaver Pro\"", output);
		AssertUnpaid(output, "dynamicrobotpack");
	}

	// The pack is sold only in December 2015, so the clock is set back there (Debian package faketime, whose library
	// sits in the machine's own folder under /usr/lib: x86_64-linux-gnu, aarch64-linux-gnu, ...).
	[Fact]
	public void ChristmasPackOfferGoesToTheUnpaidStore()
	{
		// Searches at most two folder levels below /usr/lib and takes the first match.
		string[] fakeTime = Directory.GetFiles("/usr/lib", "libfaketimeMT.so.1", new EnumerationOptions { RecurseSubdirectories = true, MaxRecursionDepth = 2 });
		// Fails with this message, instead of an index error, when no library is found.
		Assert.True(fakeTime.Length > 0, "needs the Debian package faketime");
		// LD_PRELOAD loads the library into the started process, FAKETIME moves its wall clock
		// into the sale month, and DONT_FAKE_MONOTONIC set to 1 leaves the monotonic clock
		// unfaked.
		string output = Online(Game.ToGarage + "tap UserDataBar/TR/banners/christmaspack_button; wait 1; show; tap ChristmasPackPopUpScreen/christmaspack/buy_button; wait 1; show",
			Save(), "LD_PRELOAD", fakeTime[0], "FAKETIME", "@2015-12-20 10:00:00", "DONT_FAKE_MONOTONIC", "1");

		Assert.Contains("ChristmasPackPopUpScreen/christmaspack/offer/offer_percentage (placeholder): \"75% OFF\"", output);
		AssertUnpaid(output, "christmaspack2015offer");
	}

	[Fact]
	public void RestorePurchasesRestoresNothing()
	{
		// Restore is reached through the settings popup while online.
		string output = Online(Game.ToGarage + "tap GarageScreen/BL/settings_button; wait 1; tap SettingsPopupScreen/settings/restore_btn; wait 1; show", Save());

		string screen = Game.LastScreen(output);
		// The store reports nothing to restore, so the popup stays, with no error popup and
		// unchanged gems.
		Assert.Contains("Billing: nothing to restore", output);
		Assert.Contains("SettingsPopupScreen/settings/restore_btn (placeholder): button", screen);
		Assert.DoesNotContain("GenericPopup/", screen);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"10\"", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void FreeGemsVideoGrantsGems()
	{
		// Offline, the free-gems button still pays: 10 + 4 = 14.
		string output = Game.Play(Game.ToGarage + "tap UserDataBar/TL/free_gems_button; wait 1; show", Save());

		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"14\"", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void StoredEventRewardIsCollectedInTheGarageOnce()
	{
		// The stored reward is shown at once in the garage; confirming it must pay and close the
		// popup.
		string output = Game.Play(Game.ToGarage + "show; tap GenericPopup/confirm_button; wait 2; show", Save(strings: ", \"EventRewardType\": \"gems\", \"EventRewardValue\": \"25\""));

		Assert.Contains("GenericPopup/msg1 (placeholder): \"You won ‰ 25!\"", output);
		string screen = Game.LastScreen(output);
		// 10 + 25 stored = 35.
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"35\"", screen);
		Assert.DoesNotContain("GenericPopup/", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void RedeemCodePaysOnceAndLikeAndFollowPayOnceEach()
	{
		// A temporary folder stands in for the server; GAME_SERVER_DIR points the program at it.
		string server = Directory.CreateTempSubdirectory("game-server").FullName;
		Directory.CreateDirectory(Path.Combine(server, "redeemcode"));
		// This file switches the redeem-code feature on.
		File.WriteAllText(Path.Combine(server, "onlinefeaturesstatus.txt"), "REDEEMCODE,true\n");
		// Lists the code with its value; the test types it in upper case, and the first redeem
		// still pays 25.
		File.WriteAllText(Path.Combine(server, "redeemcode", "redeemcode.txt"), "spring25~25\n");
		const string Popup = "RedeemCodePopUp/redeemcode/";
		// Types the code, redeems it, shows the result and confirms the popup; the whole sequence
		// is done twice to test reuse.
		string redeem = "type " + Popup + "code/enter_code_area SPRING25; tap " + Popup + "code/redeem_btn; wait 1; show; tap GenericPopup/confirm_button; wait 1; ";
		// After the two redeems, like and follow are tapped once each; the popup is then closed
		// and reopened to check that their buttons are gone.
		string output = Online(Game.ToGarage + "tap GarageScreen/BL/gift_button; wait 1; " + redeem + redeem + "tap " + Popup + "share/facebook_like_btn; "
			+ "tap " + Popup + "share/tweet_follow_button; tap " + Popup + "bg/close_button; wait 1; tap GarageScreen/BL/gift_button; wait 1; show",
			Save(), "GAME_SERVER_DIR", server);

		Assert.Contains("GenericPopup/msg1 (placeholder): \"You won 25 gems!\"", output);
		Assert.Contains("GenericPopup/msg1 (placeholder): \"This code is not valid.\"", output);
		string screen = Game.LastScreen(output);
		// 10 + 25 from the code + 20 from like and follow together = 55; the second redeem adds
		// nothing.
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"55\"", screen);
		Assert.DoesNotContain(Popup + "share/", screen);
		Assert.DoesNotContain("Exception", output);
	}
}
