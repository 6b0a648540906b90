using System;
using UnityEngine;

/// <summary>
/// Hides a panel and shows it again: Disappear takes Duration seconds, hides the object and
/// calls back (the caller changes the panel's data there); Appear shows it and calls back after
/// Duration seconds.
/// </summary>
public class ReappearEffect : MonoBehaviour
{
    public float Duration = 0.3f;

    private Action m_callback;
    private bool m_bRunning;
    private bool m_bDisappearing;
    private float m_fTime;

    public void Disappear(Action callback)
    {
        Begin(true, callback);
    }

    public void Appear(Action callback)
    {
        Begin(false, callback);
        gameObject.SetActive(true);
    }

    private void Begin(bool disappearing, Action callback)
    {
        m_bDisappearing = disappearing;
        m_callback = callback;
        m_fTime = 0f;
        m_bRunning = true;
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
        if (m_bDisappearing)
        {
            gameObject.SetActive(false);
        }

        Action callback = m_callback;
        m_callback = null;
        if (callback != null)
        {
            callback();
        }
    }
}
