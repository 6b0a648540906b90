using System;
using UnityEngine;

/// <summary>
/// One-shot effect (screen fade or text banner): Activate shows the object, runs for Duration
/// seconds and then calls back; with disableOnComplete the object is hidden again at the end.
/// </summary>
public class GameNotificationEffect : MonoBehaviour
{
    public float Duration = 0.5f;

    private SpriteText m_text;
    private Action m_callback;
    private bool m_bDisableOnComplete;
    private bool m_bRunning;
    private float m_fTime;

    public SpriteText STText
    {
        get
        {
            if (m_text == null)
            {
                m_text = GetComponentInChildren<SpriteText>(true);
            }
            return m_text;
        }
    }

    public void Activate(Action callback)
    {
        Activate(true, callback);
    }

    public void Activate(bool disableOnComplete, Action callback)
    {
        m_bDisableOnComplete = disableOnComplete;
        m_callback = callback;
        m_fTime = 0f;
        m_bRunning = true;
        gameObject.SetActive(true);
    }

    public void Reset()
    {
        m_bRunning = false;
        m_callback = null;
        m_fTime = 0f;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (!m_bRunning)
        {
            return;
        }

        m_fTime += Time.deltaTime;
        if (m_fTime >= Duration)
        {
            Finish();
        }
    }

    // Ends the effect now: hides the object when asked and calls back.
    protected void Finish()
    {
        m_bRunning = false;
        if (m_bDisableOnComplete)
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
