/*
 * Runs the settings popup. On Awake it finds its child buttons, language label and three toggles
 * by hierarchy path, attaches a value-changed delegate to each, and pushes the stored music and
 * SFX settings onto their toggles. Each handler plays a tap clip when the UI clip dictionary has
 * entries, then does one of these: flips a Globals audio setting and reapplies volume for that
 * audio tag, opens another popup through MenuControllerObject, opens a web page, logs in or out of
 * Facebook, or starts a store restore. Each toggle handler ignores the first callback it receives.
 * ShowScreen refreshes the language label and Facebook toggle every time the popup appears.
 */
using UnityEngine;

public class SettingsPopupScreen : PopupBase, IMenuScreen
{
	#region PUBLIC_VARIABLES
	#endregion

	#region PRIVATE_VARIABLES
	/// <summary>
	/// Button behind the popup content that closes the popup through the same handler as the close
	/// button.
	/// </summary>
	private UIButton m_trans;
	private UIButton m_closeButton; // close button
	private UIButton m_languageButton;
	private UIButton m_creditsButton;
	private UIButton m_helpButton;
	private UIButton m_privacyPolicyButton;
	private UIButton m_termsServicesButton;
	private UIButton m_restoreButton;
	private SpriteText m_selectedLanguageText;

	//music and sfx toggle
	private UIStateToggleBtn m_musicToggleButton;
	private UIStateToggleBtn m_sfxToggleButton;
	private UIStateToggleBtn m_fbToggleButton;
	/// <summary>
	/// Stays false until MusicToggleButtonDelegate first runs, and that first run only sets it and
	/// returns. The SFX and Facebook flags below work the same way for their own handlers.
	/// </summary>
	private bool m_bIsFirstTimeMusicCall;
	private bool m_bIsFirstTimeSFXCall;
	private bool m_bIsFirstTimeFBCall;
	private bool m_bisFirstTimeControllerCall; //to mask the first time call of toggle setting

	#endregion

	#region UNITY_CALLBACKS
	/// <summary>
	/// GetAllHandler runs here, so every reference and delegate exists before Start or ShowScreen
	/// use them.
	/// </summary>
	void Awake()
	{
		base.Awake();
		GetAllHandler();
	}

	void Start()
	{
		base.Start();
	}

	void Update() {
		base.Update();
	}
	#endregion
	
	#region PUBLIC_METHODS
	/// <summary>
	/// Each Find path must exist under this object, because a null from Find makes the chained
	/// GetComponent call throw.
	/// </summary>
	public void GetAllHandler()
	{
		base.GetAllHandler();

		m_trans = transform.Find( "settings/bg/trans" ).GetComponent<UIButton>();
		m_closeButton = transform.Find( "settings/bg/close_button" ).GetComponent<UIButton>();	
		
		m_languageButton		= transform.Find( "settings/language_btn" ).GetComponent<UIButton>();
		m_creditsButton			= transform.Find( "settings/credits_btn" ).GetComponent<UIButton>();
		m_helpButton			= transform.Find( "settings/help_btn" ).GetComponent<UIButton>();
		m_privacyPolicyButton	= transform.Find( "settings/privacy_policy_btn" ).GetComponent<UIButton>();
		m_termsServicesButton	= transform.Find( "settings/terms_services_btn" ).GetComponent<UIButton>();
		m_selectedLanguageText	= transform.Find( "settings/language_btn/language_label" ).GetComponent<SpriteText>();

		m_sfxToggleButton		= transform.Find( "settings/sfx_toggleBtn" ).GetComponent<UIStateToggleBtn>();
		m_musicToggleButton		= transform.Find( "settings/music_toggleBtn" ).GetComponent<UIStateToggleBtn>();
		m_fbToggleButton		= transform.Find( "settings/facebook_toggleBtn" ).GetComponent<UIStateToggleBtn>();
		m_restoreButton			= transform.Find( "settings/restore_btn" ).GetComponent<UIButton>();

		// Tapping the transparent background and tapping the close button do the same thing.
		m_trans.SetValueChangedDelegate( CloseButtonDelegate );
		m_closeButton.SetValueChangedDelegate( CloseButtonDelegate );
		
		m_sfxToggleButton.SetValueChangedDelegate( SFXToggleButtonDelegate );
		m_musicToggleButton.SetValueChangedDelegate( MusicToggleButtonDelegate );
		m_fbToggleButton.SetValueChangedDelegate( FacebookToggleButtonDelegate );
		
		m_privacyPolicyButton.SetValueChangedDelegate( PrivacyPolicyDelegate );
		m_termsServicesButton.SetValueChangedDelegate( TermsOfServicesDelegate );
		
		m_restoreButton.SetValueChangedDelegate( RestoreFromStoreDelegate );

		// This runs after the toggle delegates are attached. The Enable and Disable helpers call
		// SetState and reapply volume for each audio tag from the current Globals values.
		SetSavedMusicSetting();
		SetSavedSFXSetting();

		
		m_languageButton.SetValueChangedDelegate( LanguageButtonDelegate );
		m_creditsButton.SetValueChangedDelegate( CreditsButtonDelegate );
		m_helpButton.SetValueChangedDelegate( HelpButtonDelegate );
	}
	
	// Display the Screen
	public void ShowScreen(bool immidiate = false) {
		base.ShowScreen(immidiate);
		gameObject.SetActive(true);
		
		// Reads the saved language and falls back to the English enum name. The value is
		// lowercased to build a text id, so "English" gives "selected_language_english".
		string l_selectedLang = CustomPlayerPref.GetString( "Selected Language", eLanguages.English.ToString() );
		m_selectedLanguageText.Text = GetTextById( "selected_language_" + l_selectedLang.ToLower() );
		// Shows the Facebook toggle for the current session on every display, because login can
		// change while the popup is hidden.
		SetFacebookStatus();
	}
	
	// Hide the Screen 
	public bool HideScreen( bool immidiate = false )
	{
		// Returns true whatever the base call does.
		base.HideScreen(immidiate);
		return true;
	}
	
	// Required to Implement -- Update is called once per frame
	public void UpdateScreen()
	{
		base.UpdateScreen();
	}
	
	// Handles the back button -- will execute when the back button is called
	public string BackScreenName()
	{
		// Discards the base result and returns an empty name.
		base.BackScreenName();
		return string.Empty;
	}
	#endregion
	
	#region PRIVATE_METHODS

	/// to handel the close button delegate
	void CloseButtonDelegate( IUIObject obj )
	{
		// Hides the popup through the menu controller first, then plays the exit clip.
		MenuControllerObject.HidePopupScreen();
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX" );
		}
	}

	//code for music on or off 
	void MusicToggleButtonDelegate( IUIObject obj )
	{
		// The first callback only sets the flag, so the music setting changes from the second
		// callback onward.
		if( !m_bIsFirstTimeMusicCall )
		{
			m_bIsFirstTimeMusicCall = true;
			return;
		}

		// Decides from Globals.MusicSetting, not from the toggle's own state. For example, ENABLED
		// leads to DisableMusic, which stores DISABLED, sets the toggle OFF and posts "off".
		if(Globals.MusicSetting == eToggle.ENABLED)
		{
			DisableMusic();
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "music", "off", 0);
		}
		else
		{
			EnableMusic();
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "music", "on", 0);
			// The tap clip plays only when music is turned on.
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
			}
		}
	}
	
	//to enable sound for music
	void EnableMusic()
	{	
		// Stores the setting, moves the toggle to ON, and reapplies Globals.MusicVol to every clip
		// tagged music. DisableMusic mirrors this with DISABLED and OFF.
		Globals.MusicSetting = eToggle.ENABLED;
		m_musicToggleButton.SetState((int)eToggleState.ON);
		AudioManager.UpdateVolumeForTag("amtag_music", Globals.MusicVol );
	}
	
	//to disable sound for music 
	void DisableMusic()
	{
		Globals.MusicSetting = eToggle.DISABLED;
		m_musicToggleButton.SetState((int)eToggleState.OFF);
		AudioManager.UpdateVolumeForTag("amtag_music", Globals.MusicVol );
	}

	//code for SFX on or off 
	void SFXToggleButtonDelegate( IUIObject obj )
	{		
		if( !m_bIsFirstTimeSFXCall )
		{
			m_bIsFirstTimeSFXCall = true;
			return;
		}

		// Same decision as the music handler, driven by Globals.SFXSetting.
		if(Globals.SFXSetting == eToggle.ENABLED)
		{
			DisableSFX();
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "sfx", "off", 0);
		}
		else
		{
			EnableSFX();
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "sfx", "on", 0);
			
			// The tap clip plays after EnableSFX, so it plays with effects already on. Turning
			// effects off plays no clip.
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
			}
		}
	}
	
	//to enable sound for SFX
	void EnableSFX()
	{
		Globals.SFXSetting = eToggle.ENABLED;
		m_sfxToggleButton.SetState((int)eToggleState.ON);
		AudioManager.UpdateVolumeForTag("amtag_SFX", Globals.SFXVol );
	}
	
	//to disable sound for SFX 
	void DisableSFX()
	{
		// Reapplies Globals.SFXVol to the SFX tag after storing DISABLED.
		Globals.SFXSetting = eToggle.DISABLED;
		m_sfxToggleButton.SetState((int)eToggleState.OFF);
		AudioManager.UpdateVolumeForTag("amtag_SFX", Globals.SFXVol );
	}
	
	//to get facebook click	
	void FacebookToggleButtonDelegate( IUIObject obj )
	{		
		if( !m_bIsFirstTimeFBCall )
		{
			m_bIsFirstTimeFBCall = true;
			return;
		}
		
		// Unlike the audio toggles, this tap clip plays before the network check, whether or not
		// the device is online.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		}			
		
		// Either a local-area or a carrier connection counts as online. NotReachable goes to the
		// no-internet popup.
		if( Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
		   	Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{				
				// With a valid session, the handler logs out and FBLogOut resets the toggle and
				// player name. Without one, it only starts a login, and the toggle is not changed
				// here.
				if(FacebookScript.Instance.IsSessionValid())
				{
					CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "facebook", "settings_fb_logout", 0);
					FacebookScript.Instance.FacebookLogOut();
					FBLogOut();
				}
				else
				{
					CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "facebook", "settings_fb_login", 0);
					FacebookScript.Instance.FacebookLogin();
				}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"),
				GenericPopup.PopupType.Confirm, ((string status2) => {
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
				}
				
			}));			
		}
	}	
	
	//to show the laguge popup
	void LanguageButtonDelegate( IUIObject obj )
	{
		// Posts the click event, plays the tap clip, then opens the language popup by name. The
		// label here is refreshed on the next ShowScreen.
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "settings_screen", "language", 0);
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		}			
		MenuControllerObject.ShowPopupScreen( "LanguagePopUp" );
	}
	
	//to show the credit popup
	void CreditsButtonDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		}			
		MenuControllerObject.ShowPopupScreen( "CreditsPopUp" );
	}
	
	void HelpButtonDelegate( IUIObject obj )
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "settings_screen", "help", 0);
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		}			
		MenuControllerObject.ShowPopupScreen( "HelpPopUp" );
	}
	
	void PrivacyPolicyDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		}			
		// Opens the privacy policy page, with the currently selected language added as a query
		// value.
		Application.OpenURL( "http://www.studio.example/policy.php?lang=" + MenuBaseScreen.SelectedLanguage );		
	}
	
	void RestoreFromStoreDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		}

		// When offline, a confirm popup is shown and no restore is started.
		if(Utility.NetworkAvailability == false)
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"),
				GenericPopup.PopupType.Confirm, ((string status2) => {
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
				}
				
			}));
		}
		else
		{
			// A popup with no button text and type None is shown while the restore runs. Its
			// callback does nothing.
			GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), string.Empty, string.Empty,
				GenericPopup.PopupType.None, ((string status) => {}));
			
			// When the restore completes, a success confirm popup is shown and the user data
			// screen is refreshed.
			IAPManager.Instance.RestorePurchases( () => {	
				GenericPopup.ShowPopup(MenuBaseScreen.GetTextByTextID("restore_successful"), MenuBaseScreen.GetTextByTextID("restore_successful_msg"), string.Empty, MenuBaseScreen.GetTextByTextID("ok_text"),
					GenericPopup.PopupType.Confirm,((string status2) => {
					if(UISFXHelper.uiSfxDict.Count > 0)
					{
						AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
					}
				}));
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
			});
		}
	}
	
	void TermsOfServicesDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		}			
		// Same pattern as the privacy policy handler, for the terms page.
		Application.OpenURL( "http://studio.example/terms.php?lang=" + MenuBaseScreen.SelectedLanguage );
	}
	
	//to set the sound type as pev setting when game play
	void SetSavedMusicSetting()
	{
		// Applies the stored music setting to the toggle and audio without posting analytics or
		// playing a clip. GetAllHandler uses this on load.
		if(Globals.MusicSetting == eToggle.ENABLED)
		{
			EnableMusic();
		}
		else
		{
			DisableMusic();
		}
	}
	
	//to set the sound type as pev setting when game play
	void SetSavedSFXSetting()
	{
		// SFX counterpart of SetSavedMusicSetting.
		if(Globals.SFXSetting == eToggle.ENABLED)
		{
			EnableSFX();
		}
		else
		{
			DisableSFX();
		}
	}

	void SetFacebookStatus()
	{
		// The session check decides the toggle state: a valid session calls FBLogIn, anything else
		// calls FBLogOut.
		if(FacebookScript.Instance.IsSessionValid())
		{
			FBLogIn();
		}
		else
		{
			FBLogOut();
		}
	}
	
	//it will set the FB status
	public void FBLogIn()
	{		
		// A logged-in session maps to toggle state OFF and a logged-out one to ON. This method is
		// public, so code outside the class can call it.
		m_fbToggleButton.SetState( (int)eToggleState.OFF );
	}
	
	void FBLogOut()
	{
		m_fbToggleButton.SetState( (int)eToggleState.ON );
		// Logging out also refreshes the displayed player name on the user data screen.
		MenuControllerObject.UserDataScreenObject.SetPlayerOtherName();
	}
	
	#endregion
	
	#region DELEGATES
	#endregion
}
