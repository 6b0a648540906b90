/*
 * Pauses a fight and offers four ways out of the pause. Showing the screen saves and freezes
 * Time.timeScale and blocks multi-touch. Resume puts the saved scale back, restart reloads the
 * same scene for one robot battery bar, help opens the help overlay, and exit goes to the garage.
 * Restart and exit share one sequence: hide the screen, close the door if a DoorSlider exists,
 * fade in the notification layer, then load after the door's returned delay. The squad managers
 * are looked up by name in Start, so the restart and cheat handlers depend on Start having run.
 */
using UnityEngine;
using System;
using EZSoundManager;

public class PauseScreen : PopupBase, IMenuScreen
{
	public InGameHelp m_inGameHelpScreen;
	private UIButton m_trans;
	private UIButton m_resumeButton;
	private UIButton m_restartButton;
	private UIButton m_helpButton;
	private UIButton m_exitButton;
	private NotificationManager m_notiMgr;
	/// <summary>
	/// Time scale in effect when the pause opened; HideScreen puts it back.
	/// </summary>
	private float tempTimeScale;
	private UIManager UIMgr;
	private EnergyMeter m_energyMeter;
	private SquadManager m_playerSM;
	private SquadManager m_opponentSM;
	
	
#region Monobehaviour Functions
	
	void Awake()
	{
		base.Awake();
		GetAllHandler();
	}
	
	void Start()
	{
		base.Start();
		m_playerSM = GameObject.Find( "PlayerSquad" ).GetComponent<SquadManager>();
		m_opponentSM = GameObject.Find( "OpponentSqaud" ).GetComponent<SquadManager>();
	}
	
	void Update()
	{
		base.Update();
	
		// Unity reports the Android back key as KeyCode.Escape. ProcessBackButton closes the help
		// overlay if it is open and otherwise acts like the resume button.
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			ProcessBackButton();
		}
	}

	private void ProcessBackButton()
	{
		// A sound plays only when the dictionary has entries; the same guard comes before every
		// click sound below.
		if( UISFXHelper.uiSfxDict.Count > 0 )
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX" );

		if( m_inGameHelpScreen.gameObject.activeSelf )
		{
			m_inGameHelpScreen.HideScreen();
		}
		else
		{
			ResumeButtonDelegate( null );
		}
	}
	
	public void GetAllHandler()
	{
		base.GetAllHandler();
		
		UIMgr = GameObject.Find("UIManager").GetComponent<UIManager>();
		m_trans = transform.Find( "MC/trans" ).GetComponent<UIButton>();
		m_resumeButton = transform.Find( "BC/bottom_bar/resume_button" ).GetComponent<UIButton>();
		m_restartButton = transform.Find( "BC/bottom_bar/restart_button" ).GetComponent<UIButton>();
		m_helpButton = transform.Find( "BC/bottom_bar/help_button" ).GetComponent<UIButton>();
		m_exitButton = transform.Find( "BC/bottom_bar/exit_button" ).GetComponent<UIButton>();
		m_notiMgr = GameObject.Find( "NotificationManager" ).GetComponent<NotificationManager>();
		m_energyMeter = transform.Find( "BC/bottom_bar/restart_button/energy_bg" ).GetComponent<EnergyMeter>();
		
		// Tapping the transparent backdrop resumes, just like the resume button.
		m_trans.SetValueChangedDelegate( ResumeButtonDelegate );
		m_resumeButton.SetValueChangedDelegate( ResumeButtonDelegate );
		m_restartButton.SetValueChangedDelegate( RestartButtonDelegate );
		m_helpButton.SetValueChangedDelegate( HelpButtonDelegate );
		m_exitButton.SetValueChangedDelegate( ExitButtonDelegate );

		// The two empty bottom-bar slots become instant win and lose buttons only when cheats are
		// enabled; otherwise they get no handler.
		if(Globals.CheatEnabled)
		{
			transform.Find("BC/bottom_bar/empty1").GetComponent<UIButton>().SetValueChangedDelegate(YouWinDelegate);
			transform.Find("BC/bottom_bar/empty2").GetComponent<UIButton>().SetValueChangedDelegate(YouLoseDelegate);
		}
	}
	
	public void ShowScreen( bool immidiate = false )
	{
		base.ShowScreen( immidiate );
		
		// Example: if the fight was running at 0.5, 0.5 is stored here and HideScreen restores it.
		// The fight stands still until then.
		tempTimeScale = Time.timeScale;
		
		Time.timeScale = 0;
		UIMgr.disableMultiTouch = true;
		
		//get energy from robotenergy
		if(Globals.FightCategory!=eFightCategory.TUTORIAL_FIGHT && Globals.FightCategory!=eFightCategory.EXHIBITION_FIGHT){
			m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
			m_energyMeter.UpdateRobotEnergy();
		}
		// With an empty battery the restart button is disabled, because a restart costs one bar.
		if(m_energyMeter.RobotCurrentEnergy==0){
			m_restartButton.controlIsEnabled = false;
		}else{
			m_restartButton.controlIsEnabled = true;
		}
	}
	
	public bool HideScreen( bool immidiate = false )
	{
		base.HideScreen( immidiate );
		
		// A saved scale of 0 means the pause opened while time was already frozen. Restoring it
		// would keep the game frozen, so 1 is used instead.
		if (tempTimeScale!=0.0f){
			Time.timeScale = tempTimeScale;
		}else{
			Time.timeScale = 1.0f;
		}
		
		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen();
		
	}
	
	public string BackScreenName()
	{
		base.BackScreenName();
		return String.Empty;
	}
	
#endregion
	
	void ResumeButtonDelegate( IUIObject obj )
	{
		// Besides the click sound, the ability sound tag is set back to the SFX volume unless SFX
		// is muted.
		if( UISFXHelper.uiSfxDict.Count > 0 )
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		
		// reset ability volume
		if( Globals.SFXVol != 0 )
			AudioManager.UpdateVolumeForTag("amtag_ability_sfx", Globals.SFXVol);
		
		HideScreen();
		// Undoes the multi-touch block set in ShowScreen; HideScreen alone does not undo it.
		UIMgr.disableMultiTouch = false;
	}
	
	void RestartButtonDelegate( IUIObject obj )
	{
		// In an exhibition fight this only shows an empty battery meter and returns. The pause
		// stays open and nothing restarts.
		if(Globals.FightCategory == eFightCategory.EXHIBITION_FIGHT){
			m_energyMeter.RobotCurrentEnergy = 0;
			m_energyMeter.UpdateRobotEnergy();

			return;
		}

		if( UISFXHelper.uiSfxDict.Count > 0 )
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );

		// One bar is spent, for example 3 bars become 2. The meter is then refreshed from the
		// robot's stored energy rather than counted down locally.
		UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar( 1 );
		m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
		m_energyMeter.UpdateRobotEnergy();
		
		// reschedule local notification time for the robot battery
		if( !UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull )
		{
			string batteryFullID = "robot_battery_full_for_" + UserData.Instance.SelectedRobotName;
			
			CustomLocalNotificationManager.RemoveNotification( batteryFullID );
			
			DateTime desiredTime = System.DateTime.Now.AddSeconds( UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull );
			string notificationMessage = string.Format( MenuBaseScreen.GetTextByTextID( "robot_battery_full" ), MenuBaseScreen.GetTextByTextID( "robot_name_" + UserData.Instance.SelectedRobotName ) );
			
			CustomLocalNotificationManager.ScheduleLocalNotification( batteryFullID, notificationMessage, desiredTime, "ironkill_notification_sound", 1, "noimage", true );
		
		}
		
		// Both active fighters stop being ready to fight before the scene is torn down.
		m_playerSM.ActiveSquadMember.IsReadyToFight = false;
		m_opponentSM.ActiveSquadMember.IsReadyToFight = false;

		// HideScreen must run before Invoke. It restores a non-zero time scale, and Invoke counts
		// scaled time, so at scale 0 the delayed reload would never run.
		HideScreen();
		float timer = 0f;
		if(DoorSlider.Instance!=null)
		{
			InGameMenuController.DoorOpened = false;
			// CloseTheDoor returns the delay used below, so the reload waits for the door. Without
			// a DoorSlider the reload is invoked with zero delay.
			timer = DoorSlider.Instance.CloseTheDoor();
		}

		m_notiMgr.FadeIn(false, null);
		Invoke("RestartLevel", timer);
	}
	
	void HelpButtonDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		
		m_inGameHelpScreen.ShowScreen();
	}
	
	void ExitButtonDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		
		// Fight sound clips are removed from the cache, and unused assets are unloaded, before the
		// scene changes.
		if( FightSFXHelper.roboFightSfxDict.Count > 0 )
		{
			FightSFXHelper.roboFightSfxDict.Clear();
		}
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		// The fight result goes back to NONE and all buffs are reset, so the next fight carries no
		// state over from this one.
		ResetGameDataWhenExit();
		HideScreen();
		float timer = 0.0f;
		if(DoorSlider.Instance!=null)
		{
			InGameMenuController.DoorOpened = false;
			timer = DoorSlider.Instance.CloseTheDoor();
		}
		
		m_notiMgr.FadeIn(false, null);
		
		Invoke("LoadNextLevel",timer);
	}
	
	void LoadNextLevel()
	{
		if( AudioManager.acBGMusic != null )
			AudioManager.StopAllInstancesWithClip( AudioManager.acBGMusic.name );
		
		// Both exit and restart go through the "Loading" scene, which reads LoadLevel.NextLevel.
		// Here the target is the garage.
		LoadLevel.NextLevel = "grade1_garage";
		Application.LoadLevel( "Loading" );
	}
	
	void ResetGameDataWhenExit()
	{
		Globals.FightResult = eFightResult.NONE;
		BuffManager.Instance.ResetAllBuffs();
	}
	
	void RestartLevel()
	{
		// Restart uses the current scene's name as the target, so the same fight scene loads
		// fresh.
		LoadLevel.NextLevel = Application.loadedLevelName;
		Application.LoadLevel( "Loading" );
	}
	
	#region Cheat codes
	
	void YouWinDelegate( IUIObject obj )
	{
		// Resuming first restores time and touch. Then the opponent's active robot loses its
		// entire current health and is set to the death state with a 0.1 argument.
		ResumeButtonDelegate(obj);		
		m_opponentSM.ActiveSquadMember.HealthMgr.ReduceHealth( m_opponentSM.ActiveSquadMember.HealthMgr.Health );
		m_opponentSM.ActiveSquadMember.SetState( "death", 0.1f );
	}
	
	void YouLoseDelegate( IUIObject obj )
	{
		// Same steps as YouWinDelegate, applied to the player's own active robot.
		ResumeButtonDelegate(obj);
		m_playerSM.ActiveSquadMember.HealthMgr.ReduceHealth( m_playerSM.ActiveSquadMember.HealthMgr.Health );
		m_playerSM.ActiveSquadMember.SetState( "death", 0.1f );
	}
	
	#endregion
}
