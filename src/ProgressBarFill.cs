using UnityEngine;

/// <summary>
/// Drives the UIProgressBar on the same object: CurrentValue sets the fill at once, TargetValue
/// fills (or empties) towards the target at FillSpeed per second. Values are fractions 0..1.
/// </summary>
public class ProgressBarFill : MonoBehaviour
{
    public float FillSpeed = 1f;

    private float m_fCurrentValue;
    private float m_fTargetValue;

    public float CurrentValue
    {
        get { return m_fCurrentValue; }
        set
        {
            m_fCurrentValue = value;
            m_fTargetValue = value;
            GetComponent<UIProgressBar>().Value = value;
        }
    }

    public float TargetValue
    {
        get { return m_fTargetValue; }
        set { m_fTargetValue = value; }
    }

    void Update()
    {
        if (m_fCurrentValue == m_fTargetValue)
        {
            return;
        }

        m_fCurrentValue = Mathf.MoveTowards(m_fCurrentValue, m_fTargetValue, FillSpeed * Time.deltaTime);
        GetComponent<UIProgressBar>().Value = m_fCurrentValue;
    }
}
