/*
 * Radial meter of an ability's remaining effect time or charges: it is filled by the share
 * CurrentNumber / MaxNumber.
 */
using UnityEngine;

public class CircularBarFill : MonoBehaviour
{
    private int m_maxNumber;
    private int m_currentNumber;

    public int MaxNumber
    {
        get { return m_maxNumber; }
        set { m_maxNumber = value; }
    }

    public int CurrentNumber
    {
        get { return m_currentNumber; }
        set { m_currentNumber = value; }
    }
}
