/*
 * Tracks one unit's ability points and shows them, as a fraction of MaxAbilityPoints, on an
 * optional progress bar after every change. Gains are capped at the maximum, and in tutorial
 * fights they are multiplied by four.
 */
using UnityEngine;

public class AbilityManager : TorriMexBehaviour
{
    public UIProgressBar AbilityBar;

    private float m_fAbilityPoints;
    /// <summary>
    /// Setting MaxAbilityPoints does not re-clamp the current points or refresh the bar.
    /// </summary>
    private float m_fMaxAbilityPoints = 100.0f;

    public float AbilityPoints
    {
        get { return m_fAbilityPoints; }
    }

    public float MaxAbilityPoints
    {
        get { return m_fMaxAbilityPoints; }
        set { m_fMaxAbilityPoints = value; }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        UpdateAbilityBar();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void ReduceAbilityPoints(float points)
    {
        // A negative amount counts as zero, so reducing can never add points.
        if (points < 0.0f)
            points = 0.0f;

        m_fAbilityPoints -= points;
        UpdateAbilityBar();
    }

    public void IncreaseAbilityPoints(float points)
    {
        // A gain of 5 becomes 20 in the tutorial, before the cap.
        if (Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT)
           points *= 4;

        m_fAbilityPoints += points;

        if (m_fAbilityPoints > m_fMaxAbilityPoints)
            m_fAbilityPoints = m_fMaxAbilityPoints;

        UpdateAbilityBar();
    }

    public void Reset()
    {
        m_fAbilityPoints = 0.0f;
        UpdateAbilityBar();
    }

    void UpdateAbilityBar()
    {
        if (AbilityBar != null)
        {
            // 25 of 100 points sets the bar to 0.25.
            AbilityBar.Value = m_fAbilityPoints / m_fMaxAbilityPoints;
        }
    }
}
