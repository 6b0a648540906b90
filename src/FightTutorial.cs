/*
 * Help text of the first tutorial fight. SpecialQTE stops time at each mark of the special-move
 * meter until the player taps; while it waits, the info text asks for the tap. DisableInfoText takes
 * it away when the meter is done. Outside that tutorial stage the object switches itself off.
 */
using UnityEngine;

public class FightTutorial : TorriMexBehaviour
{
    private GameObject m_infoText;

    protected override void Start()
    {
        base.Start();

        m_infoText = transform.Find("info_text").gameObject;
        m_infoText.SetActive(false);

        if ((int)FTUE.Instance.CurrentStageFTUE != 0)
        {
            gameObject.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Time.timeScale == 0f)
        {
            m_infoText.SetActive(true);
        }
    }

    public void DisableInfoText()
    {
        m_infoText.SetActive(false);
    }
}
