/*
 * Runs once at start and enlarges the attached orthographic camera's view when the screen is
 * narrower than the base aspect for the chosen orientation, which is 2:3 for portrait and 3:2 for
 * landscape, so the full base width stays visible.
 */
using UnityEngine;

public enum eScreenOrientation
{
	Portrait,
	Landscape
}

public class GUICamera : MonoBehaviour 
{
    public eScreenOrientation Orientation;

    float m_fBaseScreenFactor;

    void Start()
    {
        float currentScreenFactor = (float)Screen.width / Screen.height;
        if (Orientation == eScreenOrientation.Portrait)
        {
            m_fBaseScreenFactor = 2.0f / 3.0f;
            
            if (currentScreenFactor < m_fBaseScreenFactor)
            {
                // For example, a 9:16 portrait screen gives 0.5625, so size 5 becomes 5 × 0.667 /
                // 0.5625 ≈ 5.93. Screens at or wider than the base aspect keep their size.
                this.GetComponent<Camera>().orthographicSize = (m_fBaseScreenFactor / currentScreenFactor) * this.GetComponent<Camera>().orthographicSize;
            }
        }

        if (Orientation == eScreenOrientation.Landscape)
        {
            m_fBaseScreenFactor = 3.0f / 2.0f;

            if (currentScreenFactor < m_fBaseScreenFactor)
            {
                this.GetComponent<Camera>().orthographicSize = (m_fBaseScreenFactor / currentScreenFactor) * this.GetComponent<Camera>().orthographicSize;
            }
        } 
    }
}
