/// <summary>
/// The achievement toast: Activate shows it for Duration seconds, hides it again and calls back.
/// </summary>
public class AchievementNotificationEffect : GameNotificationEffect
{
    public AchievementNotificationEffect()
    {
        Duration = 3f;
    }
}
