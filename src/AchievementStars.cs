using UnityEngine;

/// <summary>
/// The row of three stars of an achievement; child "star_<n>/filled" is shown for each earned
/// star. AlreadyFilledStars shows stars at once, FillStars fills the rest one by one.
/// </summary>
public class AchievementStars : MonoBehaviour
{
    public const int MaxStars = 3;
    public float FillInterval = 0.3f;

    private int m_iFilledStars;
    private int m_iTargetStars;
    private float m_fTime;

    public void AlreadyFilledStars(int count)
    {
        m_iFilledStars = Mathf.Clamp(count, 0, MaxStars);
        m_iTargetStars = m_iFilledStars;
        ShowStars();
    }

    public void FillStars(int count)
    {
        m_iTargetStars = Mathf.Clamp(count, 0, MaxStars);
        m_fTime = 0f;
    }

    void Update()
    {
        if (m_iFilledStars >= m_iTargetStars)
        {
            return;
        }

        m_fTime += Time.deltaTime;
        if (m_fTime >= FillInterval)
        {
            m_fTime = 0f;
            m_iFilledStars++;
            ShowStars();
        }
    }

    private void ShowStars()
    {
        for (int i = 1; i <= MaxStars; i++)
        {
            transform.Find("star_" + i + "/filled").gameObject.SetActive(i <= m_iFilledStars);
        }
    }
}
