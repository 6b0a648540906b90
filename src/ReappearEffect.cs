/// <summary>
/// Hides a panel and shows it again: Disappear takes Duration seconds, hides the object and
/// calls back (the caller changes the panel's data there); Appear shows it and calls back after
/// Duration seconds.
/// </summary>
public class ReappearEffect : GameNotificationEffect
{
    public ReappearEffect()
    {
        Duration = 0.3f;
    }

    public void Disappear(System.Action callback)
    {
        Activate(true, callback);
    }

    public void Appear(System.Action callback)
    {
        Activate(false, callback);
    }
}
