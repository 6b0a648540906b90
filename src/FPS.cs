using UnityEngine;

public class FPS : MonoBehaviour
{
    float m_fNextTime = 0.0f;   //time when next fps will update(after one sec)
    int m_iFrames = 0;         //number of frames in one sec

    public bool ShowOnScreen = true;

    string m_strFPS = string.Empty;
   
    string m_strVersion = string.Empty;

    Rect rect = new Rect(0, 0, 200, 50);


    void Start()
    {
        Application.targetFrameRate = 60;
        if (ShowOnScreen)
        {
            m_strFPS = "FPS: " + m_iFrames;
        }
        
        m_fNextTime = Time.realtimeSinceStartup + 1;     //fps(one sec) will update after 'm_fNextTime' sec
    }

    void Update()
    {
        m_iFrames++; //increment when a frame rendered

        if (Time.realtimeSinceStartup >= m_fNextTime)
        {
            //fps = total number of frame rendered(m_iFrames) in the last sec(m_fNextTime)
            if (ShowOnScreen)
            {
                m_strFPS = " LD= "+Globals.IsLDDevice;
                m_strFPS =  m_strFPS + "\t\t FPS: " + m_iFrames; 
            }

            m_iFrames = 0;

            m_fNextTime = Time.realtimeSinceStartup + 1; //update the fps after next one sec
        }
    }
}
