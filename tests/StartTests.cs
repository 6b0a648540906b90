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
}
