using UnityEngine;
using System.Collections;			//necessary to use IEnumerable.

/*	
 * 	Class to display production settings
 * 	Purpose: To indicate through debug whether the app is Debug/Production
 */ 

public class ProductionSettings : MonoBehaviour 
{
	public bool 	isProductionBuild 		= false;		// To indicate which build is  - Debug OR Production
	public string 	currentBuildVersion 	= "1.4.86";
	
		
	void Awake()
	{
		// ****** PLEASE DO NOT CHANGE THE VALUE OF isProductionBuild *********
		Globals.CurrentBuildVersionNumber = currentBuildVersion.Trim();
		Globals.isProductionBuild = isProductionBuild;
		
		if(Application.genuineCheckAvailable)
		{
			if(Application.genuine)
			{
				Globals.isAppGenuine = true;
			}
			else
			{
				Globals.isAppGenuine = false;
			}
		}
	}
	
	/*----------------------------------------------------------**********************************-----------------------------------------------------*/
	// Use this for initialization
	void Start () 
	{
		CurrentBuildVersionStatus();
	}
	
	void CurrentBuildVersionStatus()
	{
		string previousBuildVersion = Globals.SavedBuildVersionNumber;
		
		// Check if previous build version not equal to current build version
		if(previousBuildVersion.Equals(currentBuildVersion) == false)
		{
			// Save current build version number as saved build version
			Globals.SavedBuildVersionNumber = currentBuildVersion;
						
			// Make rate us false - To allow user to use "Rate US" button again
			if(FreeGemsManager.Instance.PlayerRateUsTheGame == true)
			{
				FreeGemsManager.Instance.PlayerRateUsTheGame = false;
			}			
		}		
	}
}
//EOF
