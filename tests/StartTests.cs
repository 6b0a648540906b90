/*
 * Checks the first steps of a run: the splash leading to the first-time menu, the garage after the
 * tutorial with its money and energy, and the cross-promotion banner when no popup opens. Each
 * test plays a short script through Game.Play and reads the screen that Game.LastScreen returns.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void StartGoesFromTheSplashToTheFirstTimeMenu()
	{
		string output = Game.Play("wait 10; show");

		Assert.Contains("[InitialSplashOrIntro]", output);
		Assert.Contains("Google Play Menu/first_time_screen/new_user (placeholder): button", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AfterTheTutorialTheGarageShowsItsButtonsAndThePlayersMoney()
	{
		// With the Game.AfterTutorial prefs, the garage must show 50,000 gold, 10 gems and energy
		// 5/5.
		string output = Game.Play("wait 10; tap Google Play Menu/first_time_screen/new_user; wait 5; show", Game.AfterTutorial);
		string screen = Game.LastScreen(output);

		Assert.Contains("[grade1_garage_ld]", screen);
		Assert.Contains("GarageScreen/BC/bottom_bar/play_button (placeholder): button", screen);
		Assert.Contains("UserDataBar/TR/gold/value (placeholder): \"50,000\"", screen);
		Assert.Contains("UserDataBar/TR/gems/value (placeholder): \"10\"", screen);
		Assert.Contains("energy 5/5", screen);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WithNoPopupDueTheGarageShowsTheCrossPromotionBanner()
	{
		// Same save as SocialJobsTests.Save; with TierUpdate set to 1 no popup is due, so the
		// banner must be on screen.
		string output = Game.Play("wait 10; tap Google Play Menu/first_time_screen/new_user; wait 5; show", Game.Save(", \"TierUpdate\": 1"));

		Assert.Contains("CrossPromotion/promotion (placeholder): button", Game.LastScreen(output));
		Assert.DoesNotContain("Exception", output);
	}
}
