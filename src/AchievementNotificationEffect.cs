using System;
using UnityEngine;

/// <summary>
/// The achievement toast: Activate shows it for Duration seconds, hides it again and calls back.
/// </summary>
public class AchievementNotificationEffect : MonoBehaviour
{
    public float Duration = 3f;

    private Action m_callback;
    private bool m_bRunning;
    private float m_fTime;

    public void Activate(Action callback)
    {
        m_callback = callback;
        m_fTime = 0f;
        m_bRunning = true;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (!m_bRunning)
        {
            return;
        }

        m_fTime += Time.deltaTime;
        if (m_fTime < Duration)
        {
            return;
        }

        m_bRunning = false;
        gameObject.SetActive(false);

        Action callback = m_callback;
        m_callback = null;
        if (callback != null)
        {
            callback();
        }
    }
}
