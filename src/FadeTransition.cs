using System;
using UnityEngine;

/// <summary>
/// A banner item that fades in and out: Activate shows it, Dectivate hides it at the end of the
/// fade; each calls back when done. With immediate the change happens at once.
/// </summary>
public class FadeTransition : MonoBehaviour
{
    public float FadeTime = 0.5f;

    private Action m_callback;
    private bool m_bRunning;
    private bool m_bFadingOut;
    private float m_fTime;

    public void Activate(Action callback, bool immediate)
    {
        gameObject.SetActive(true);
        Fade(false, callback, immediate);
    }

    public void Dectivate(Action callback, bool immediate)
    {
        Fade(true, callback, immediate);
    }

    private void Fade(bool fadingOut, Action callback, bool immediate)
    {
        m_bFadingOut = fadingOut;
        m_callback = callback;
        m_fTime = 0f;
        m_bRunning = true;
        if (immediate)
        {
            Finish();
        }
    }

    void Update()
    {
        if (!m_bRunning)
        {
            return;
        }

        m_fTime += Time.deltaTime;
        if (m_fTime >= FadeTime)
        {
            Finish();
        }
    }

    private void Finish()
    {
        m_bRunning = false;
        if (m_bFadingOut)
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
