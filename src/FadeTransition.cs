using System;

/// <summary>
/// A banner item that fades in and out: Activate shows it, Dectivate hides it at the end of the
/// fade; each calls back when done. With immediate the change happens at once.
/// </summary>
public class FadeTransition : GameNotificationEffect
{
    public void Activate(Action callback, bool immediate)
    {
        Fade(false, callback, immediate);
    }

    public void Dectivate(Action callback, bool immediate)
    {
        Fade(true, callback, immediate);
    }

    private void Fade(bool fadingOut, Action callback, bool immediate)
    {
        Activate(fadingOut, callback);
        if (immediate)
        {
            Finish();
        }
    }
}
