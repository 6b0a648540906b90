/*
 * Switches the parts of an "under construction" hologram between fixed states named by a string.
 * Awake finds the progress bar and background under the "UnderConstruction" child and starts in
 * "SwitchOff". Each Status call first refreshes both texts from ids equal to their object names.
 */
using UnityEngine;

public class RobotShopHologram : MonoBehaviour {

    private Transform underConstruction;
    public SpriteText upgradingText;
    public SpriteText completedText;
    private GameObject progressBar;
    private GameObject bg;
	// Use this for initialization

	void Awake(){

        underConstruction = transform.Find("UnderConstruction");
        progressBar = underConstruction.Find("progressbar").gameObject;
        bg = underConstruction.Find("bg").gameObject;

        Status("SwitchOff");
		}
	void Update () {

		}
	public void Status(string status){

        // The text is refreshed before the branch, so even a status string that matches no branch
        // updates the text while leaving visibility unchanged.
        upgradingText.Text = MenuBaseScreen.GetTextByTextID(upgradingText.transform.name);
        completedText.Text = MenuBaseScreen.GetTextByTextID(completedText.transform.name);

        // "Completed" shows the finished text on the background and hides the progress bar;
        // "SetActiveTrue" shows the upgrading text with the progress bar; "SetActiveFalse" and
        // "SwitchOff" both hide all four parts.
        if (status == "Completed")
        {
            upgradingText.gameObject.SetActive(false);
            completedText.gameObject.SetActive(true);
            progressBar.gameObject.SetActive(false);
            bg.SetActive(true);
        }
		else if (status == "SetActiveFalse")
        {
            upgradingText.gameObject.SetActive(false);
            completedText.gameObject.SetActive(false);
            progressBar.SetActive(false);
            bg.SetActive(false);
        }
		else if (status == "SetActiveTrue")
        {
            upgradingText.gameObject.SetActive(true);
            completedText.gameObject.SetActive(false);
            progressBar.SetActive(true);
            bg.SetActive(true);
        }
		else if (status == "SwitchOff"){

            upgradingText.gameObject.SetActive(false);
            completedText.gameObject.SetActive(false);
            progressBar.SetActive(false);
            bg.SetActive(false);
        }

	}
}
