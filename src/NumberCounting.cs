using UnityEngine;

/// <summary>
/// Number label on a SpriteText: CurrentNumber shows a value at once, TargetNumber counts the
/// shown value up (or down) to the target over CountTime seconds. Prefix goes before the number.
/// </summary>
public class NumberCounting : MonoBehaviour
{
    public float CountTime = 1f;

    private int m_iCurrentNumber;
    private int m_iStartNumber;
    private int m_iTargetNumber;
    private float m_fTime;
    private string m_strPrefix = string.Empty;

    public string Prefix
    {
        get { return m_strPrefix; }
        set { m_strPrefix = value; }
    }

    public int CurrentNumber
    {
        get { return m_iCurrentNumber; }
        set
        {
            m_iCurrentNumber = value;
            m_iTargetNumber = value;
            ShowNumber();
        }
    }

    public int TargetNumber
    {
        get { return m_iTargetNumber; }
        set
        {
            m_iStartNumber = m_iCurrentNumber;
            m_iTargetNumber = value;
            m_fTime = 0f;
        }
    }

    void Update()
    {
        if (m_iCurrentNumber == m_iTargetNumber)
        {
            return;
        }

        m_fTime += Time.deltaTime;
        float t = Mathf.Clamp01(m_fTime / CountTime);
        m_iCurrentNumber = m_iStartNumber + (int)((m_iTargetNumber - m_iStartNumber) * t);
        ShowNumber();
    }

    private void ShowNumber()
    {
        GetComponent<SpriteText>().Text = m_strPrefix + m_iCurrentNumber.ToString("#,##0");
    }
}
