/*
 * Loading screen that either signs in to cloud save straight away, when an earlier session asked
 * for it, or shows the first-time menu. Every path ends in LoadLevel: a login or cloud load that
 * succeeds or fails, a skip, or going offline. LoadLevel opens the tutorial fight at tutorial
 * stage 0 and the garage scene otherwise.
 */
using GameAnalyticsSDK;

using UnityEngine;


public class LoadGame : MenuBaseScreen {
	
	private const string KEY_GAME_PLAYED_BEFORE = "IsGamePlayed";
	
    private AsyncOperation ao;

	public GameObject m_loaderObject;
    public GameObject m_firstTimeMenu;
	

	/// <summary>
	/// Objects not set in the Inspector are found by name. Both start hidden so that Start decides
	/// which one shows.
	/// </summary>
	void Awake()
	{
		if(m_firstTimeMenu == null)
		{
			m_firstTimeMenu = GameObject.Find("Google Play Menu");
		}
		
		if(m_loaderObject == null)
        {
            m_loaderObject = GameObject.Find("loader");
        }
		
        m_loaderObject.SetActive(false);
        m_firstTimeMenu.SetActive(false);
    }
	
    void Start()
	{

		// Each notification name matches a handler method below.
		NotificationCenter.Instance.AddObserver(this, "GPLoginSuccessful");
		NotificationCenter.Instance.AddObserver(this, "GPLoginFailed");
		NotificationCenter.Instance.AddObserver(this, "GPLoadingSuccessful");
		NotificationCenter.Instance.AddObserver(this, "GPLoadingFailed");
		NotificationCenter.Instance.AddObserver(this, "ContinueWithFTUE");
		NotificationCenter.Instance.AddObserver(this, "LoginToGooglePlay");

		// This flag is set after a successful login and cleared when the player skips. It picks
		// between silent authentication and the first-time menu.
		if (Prime31.CustomGPManager.Instance.IsSendCallForGPAuthentication)
		{
			Prime31.CustomGPManager.Instance.AuthenticateUser();
		} 
		else 
		{
			m_firstTimeMenu.SetActive(true);
		}
    }

	private void GPLoginSuccessful()
	{
		m_firstTimeMenu.SetActive(false);
		Prime31.CustomGPManager.Instance.IsSendCallForGPAuthentication = true;

		// When online in a session not marked offline, the cloud load runs first, and its success
		// or failure handler then calls LoadLevel. Otherwise the level loads straight away.
		if(Utility.NetworkAvailability)
		{
			if(!Globals.IsSessionPlayedOffline)
			{
				Prime31.CustomGPManager.Instance.LoadFromCloud();
			}
			else
			{
				Invoke("LoadLevel", 0.0f);
			}
		}
		else
		{
			// Having no network marks the session offline, so a later login in the same session
			// skips the cloud load.
			Invoke("LoadLevel", 0.0f);
			Globals.IsSessionPlayedOffline = true;
		}
	}

	private void GPLoginFailed()
	{
		Invoke("LoadLevel", 0.0f);
		Globals.IsSessionPlayedOffline = true;
	}

	private void GPLoadingSuccessful()
	{
		Invoke("LoadLevel", 0.0f);
	}

	private void GPLoadingFailed()
	{
		Invoke("LoadLevel", 0.0f);
	}

	private void ContinueWithFTUE()
	{
		m_firstTimeMenu.SetActive(false);
		Invoke("LoadLevel", 0.0f);
		Prime31.CustomGPManager.Instance.IsSendCallForGPAuthentication = false;
	}

	private void LoginToGooglePlay()
	{
		if(Utility.NetworkAvailability)
		{
			Prime31.CustomGPManager.Instance.Initialize();
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"),
				string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
				(string status) => 
				{
					if(UISFXHelper.uiSfxDict.Count > 0)
					{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
					}
				}, false);
		}
	}

    private void LoadLevel()
    {
        m_loaderObject.SetActive(true);
        // FTUE is checked first because its stage picks the scene. START_STAGE gives the tutorial
        // fight; any other stage gives the garage, named grade1_garage_ld on LD devices.
        FTUE.Instance.CheckVersionFTUE();

        string level = string.Empty;

        if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.START_STAGE)
        {
            LoadTutorialFight();
        }
        else
        {
            level = "grade1_garage";
			
			if(Globals.IsLDDevice)
			{
				level += "_ld";
			}
			
            ao = Application.LoadLevelAsync(level);
        }
    }
	
    private void LoadTutorialFight()
	{
		Globals.FightType = eFightType.KO;
		Globals.FightCategory = eFightCategory.TUTORIAL_FIGHT;
		Globals.AIParameters.AIFile = "tutorial";

		Globals.AIParameters.SmartLevelUpPoints = 400;
		Globals.AIParameters.SmartLevelDownPoints = -400;

		// The squads are cleared so that only the two fixed tutorial robots take part.
		Globals.PlayerSquad.Clear();
		Globals.OpponentSquad.Clear();
		
		Globals.PlayerSquad.Add(new RobotInfo("coyote_se", 10820, 2820, 5440));
		Globals.OpponentSquad.Add(new RobotInfo("cleaver_se", 10500, 2740, 5280));
		
		// The arena scene always uses its _ld name, and it loads synchronously, unlike the garage.
		Application.LoadLevel("special_event_arena_ld");	
    }
}
