using System;
using UnityEngine;

/// <summary>
/// Countdown label on a SpriteText: shows the time left until TargetTime every frame and, once
/// it is reached, calls UpdateScreen.UpdateScreen() one time so the owning screen can refresh.
/// MaxDuration is the full length of the timed job in seconds.
/// </summary>
public class TimeCountDown : MonoBehaviour
{
    private DateTime m_targetTime;
    private bool m_bFinished = true;

    public int MaxDuration
    {
        get;
        set;
    }

    public IMenuScreen UpdateScreen
    {
        get;
        set;
    }

    public DateTime TargetTime
    {
        get { return m_targetTime; }
        set
        {
            if (value != m_targetTime)
            {
                m_bFinished = false;
            }
            m_targetTime = value;
        }
    }

    void Update()
    {
        if (m_bFinished)
        {
            return;
        }

        int seconds = (int)(m_targetTime - DateTime.Now).TotalSeconds;
        if (seconds > 0)
        {
            GetComponent<SpriteText>().Text = Utility.FormatTime(seconds);
            return;
        }

        m_bFinished = true;
        GetComponent<SpriteText>().Text = string.Empty;
        if (UpdateScreen != null)
        {
            UpdateScreen.UpdateScreen();
        }
    }
}
