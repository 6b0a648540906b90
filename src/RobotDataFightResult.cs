/*
 * Fills a robot card with the upper-cased localized robot name and shows its pro marker only when
 * the name contains "_se".
 */
using UnityEngine;
using System;

public class RobotDataFightResult 
{

    private Transform robotCard;
    public RobotDataFightResult(Transform robot)
    {
        robotCard = robot;
    }
    public void SetPlayerImage(string  robotName)
    {
        robotCard.Find("card_holder/robot_name").GetComponent<SpriteText>().Text = MenuBaseScreen.GetTextByTextID("robot_name_" + robotName).ToUpper();
        // Both branches set the marker, so calling this again with a name without "_se" hides a
        // marker shown earlier.
        if (robotName.Contains("_se"))
            robotCard.Find("card_holder/pro_robot").gameObject.SetActive(true);
        else
            robotCard.Find("card_holder/pro_robot").gameObject.SetActive(false);
    }
}
