using UnityEngine;
using System;

public class FightModePopupScreen : PopupBase, IMenuScreen
{
	#region Declarations
	private UIButton m_trans;
	private UIButton m_closeButton;
	private UIButton m_getGemsButton;
	private UIButton m_getGoldButton;
	private UIButton m_startFTUE;
	private UIButton m_finishFTUE;
	private UIButton m_deleteSnapshot;
	private UIButton m_unlockAsiaRobotButton;
	private UIButton m_unlockAfricaRobotButton;
	private UIButton m_unlockAmericaRobotButton;
	private UIButton m_unlockAllMapNodes;
	private UIButton m_sendMailButton;
    private UIButton m_ShowHeyZapUIButton;
	private UIButton m_levelJunkyard;
	private UIButton m_levelShipyard;
	private UIButton m_levelChinastreat;
	private UIButton m_levelFallenStatue;
	private UIButton m_levelOilrig;
	private UIButton m_templeruins;
	private UIButton m_christmas;
	private UIButton m_specialeventArena;

	private SpriteText m_versionNumber;
	#endregion

	#region Unity Methods
	public FightModePopupScreen() {}
	protected override void Awake ()
	{
		base.Awake();
		GetAllHandler();
	}

	protected override void Start ()
	{
		base.Start();
		m_versionNumber.Text = "Build Version : 0.2.9";
	}

	protected override void Update ()
	{
		base.Update();
	}
	#endregion

	#region Core Methods
	public void GetAllHandler ()
	{
		base.GetAllHandler();
		m_trans 				= transform.Find("fightmode/bg_light/trans").GetComponent<UIButton>();
		m_closeButton 			= transform.Find("fightmode/close_button").GetComponent<UIButton>();
		m_getGemsButton 		= transform.Find("fightmode/getGems").GetComponent<UIButton>();
		m_getGoldButton 		= transform.Find("fightmode/getGold").GetComponent<UIButton>();
		m_startFTUE 			= transform.Find("fightmode/FTUE").GetComponent<UIButton>();
		m_finishFTUE 			= transform.Find("fightmode/FinishFTUE").GetComponent<UIButton>();
		m_unlockAsiaRobotButton = transform.Find("fightmode/unlock_asia_robot").GetComponent<UIButton>();
		m_unlockAmericaRobotButton = transform.Find("fightmode/unlock_america_robot").GetComponent<UIButton>();
		m_unlockAfricaRobotButton = transform.Find("fightmode/unlock_africa_robot").GetComponent<UIButton>();
		m_sendMailButton 		= transform.Find("fightmode/send_mail").GetComponent<UIButton>();
		m_deleteSnapshot 		= transform.Find("fightmode/delete_snapshot").GetComponent<UIButton>();
		m_levelJunkyard 		= transform.Find("fightmode/junkyard").GetComponent<UIButton>();
		m_levelShipyard 		= transform.Find("fightmode/shipyard").GetComponent<UIButton>();
		m_levelChinastreat 		= transform.Find("fightmode/chinastreet").GetComponent<UIButton>();
		m_levelFallenStatue 	= transform.Find("fightmode/fallenstatue").GetComponent<UIButton>();
		m_levelOilrig 			= transform.Find("fightmode/oilrig").GetComponent<UIButton>();
		m_templeruins 			= transform.Find("fightmode/templeruins").GetComponent<UIButton>();
		m_christmas 			= transform.Find("fightmode/christmas").GetComponent<UIButton>();
		m_specialeventArena 	= transform.Find("fightmode/special_event_arena").GetComponent<UIButton>();
		m_unlockAllMapNodes 	= transform.Find("fightmode/unlock_map_nodes").GetComponent<UIButton>();
		m_versionNumber 		= transform.Find("fightmode/version").GetComponent<SpriteText>();
        m_ShowHeyZapUIButton    = transform.Find("fightmode/ShowHeyZapUIButton").GetComponent<UIButton>();

		m_trans					.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton			.SetValueChangedDelegate(CloseButtonDelegate);
		m_getGemsButton 		.SetValueChangedDelegate(AddGemsDelegate);
		m_getGoldButton 		.SetValueChangedDelegate(AddGoldDelegate);
		m_startFTUE 			.SetValueChangedDelegate(StartFTUEDelegate);
		m_finishFTUE 			.SetValueChangedDelegate(FinishFTUEDelegate);
		m_unlockAsiaRobotButton	.SetValueChangedDelegate(UnlockAsiaRobotsDelegate);
		m_unlockAmericaRobotButton.SetValueChangedDelegate(UnlockAmericaRobotsDelegate);	
		m_unlockAfricaRobotButton.SetValueChangedDelegate(UnlockAfricaRobotsDelegate);	
		m_sendMailButton 		.SetValueChangedDelegate(SendMailDelegate);
		m_deleteSnapshot 		.SetValueChangedDelegate(DeleteSnapShot);
		m_levelJunkyard 		.SetValueChangedDelegate(LoadJunkyard);
		m_levelShipyard 		.SetValueChangedDelegate(LoadShipyard);
		m_levelChinastreat		.SetValueChangedDelegate(LoadChinastreat);
		m_levelFallenStatue		.SetValueChangedDelegate(LoadFllenStatue);
		m_levelOilrig			.SetValueChangedDelegate(LoadOilrig);
		m_templeruins			.SetValueChangedDelegate(LoadTempleruins);
		m_christmas				.SetValueChangedDelegate(LoadChristmas);
		m_specialeventArena		.SetValueChangedDelegate(LoadSpecialEventArena);
		m_unlockAllMapNodes 	.SetValueChangedDelegate(UnlockAllMapNodesDelegate);
        m_ShowHeyZapUIButton    .SetValueChangedDelegate(ShowHeyZapUIButton);
	}

	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);
	}

	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		return true;
	}

	public void UpdateScreen()
	{
		base.UpdateScreen();
	}

	public string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}
	#endregion

	#region Delegates
	private void CloseButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count>0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"],Globals.SFXVol,false,"amtag_SFX");
		}
		MenuControllerObject.HidePopupScreen();
	}

	private void AddGemsDelegate(IUIObject obj)
	{
		UserData.Instance.BalanceCurrency.AddGems(10000);
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
	}

	private void AddGoldDelegate(IUIObject obj)
	{
		UserData.Instance.BalanceCurrency.AddGold(100000);
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
	}

	private void StartFTUEDelegate(IUIObject obj)
	{
		NPCManager.ShowPlayerSupportCharacter("Warning", "Changes are not affected until you kill the Game. Remove the Game From the Memory and start again", InfoBubble.eCallOfAction.None,
        delegate
        {
            FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.FIGHT_STAGE;
            FTUE.Instance.SaveCurrentFTUEStage();
            CustomPlayerPref.DeleteAll();
            return;
        });
	}

	private	void SendMailDelegate(IUIObject obj)
	{
		MailToTalberen.SendMail();
	}

	private	void DeleteSnapShot(IUIObject obj)
	{
		#if UNITY_ANDROID
		if(Prime31.CustomGPManager.Instance.IsUserAuthenticated)
		{
			Prime31.CustomGPManager.Instance.ShowSnapShotList();
		}
		#endif
	}

	private	void UnlockAllMapNodesDelegate(IUIObject obj)
	{
		MenuControllerObject.MapScreenObject.UnlockAllNodeCheat();
		Globals.FightCategory = eFightCategory.NONE;
		Application.LoadLevel(Application.loadedLevelName);
	}

	private	void FinishFTUEDelegate(IUIObject obj)
	{
		FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
		FTUE.Instance.SaveCurrentFTUEStage();
		Application.LoadLevel("Splash");

		if(UserData.Instance.OwnedRobots.Count <=0)
		{
			UserData.Instance.BuyRobot("sumoistnoodle");
			UserData.Instance.OwnRobot();
			UserData.Instance.DeliverRobot("sumoistnoodle");
			UserData.Instance.SelectedRobotName = "sumoistnoodle";
		}
	}

	private void UnlockAsiaRobotsDelegate(IUIObject obj)
	{
		for(int i=0;i < RobotDataReader.Instance.FactionAsiaRobotList.Count;i++)
		{
			string tempName = RobotDataReader.Instance.FactionAsiaRobotList[i];
			UserData.Instance.DeliverRobot(tempName);
		}
	}

	private void UnlockAmericaRobotsDelegate(IUIObject obj)
	{
		for(int i=0;i < RobotDataReader.Instance.FactionAmericaRobotList.Count;i++)
		{
			string tempName = RobotDataReader.Instance.FactionAmericaRobotList[i];
			UserData.Instance.DeliverRobot(tempName);
		}
	}

	private void UnlockAfricaRobotsDelegate(IUIObject obj)
	{
		for(int i=0;i < RobotDataReader.Instance.FactionAfricaRobotList.Count;i++)
		{
			string tempName = RobotDataReader.Instance.FactionAfricaRobotList[i];
			UserData.Instance.DeliverRobot(tempName);
		}
	}

	private void LoadJunkyard(IUIObject obj)
	{
		Globals.FightCategory 				= eFightCategory.QUICK_FIGHT;
		Globals.FightType 					= eFightType.KO;
		Globals.FightTime 					= -1;
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile 		= "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints 	= 20;
		Globals.AIParameters.SmartLevelDownPoints 	= -20;
		LoadLevel.NextLevel 						= "grade1_isa_junkyard";

		MenuControllerObject.FadeIn(false,
		delegate
		{
			CloseDoor();
		});
	}

	private void LoadSpecialEventArena(IUIObject obj)
	{
		Globals.FightCategory 				= eFightCategory.QUICK_FIGHT;
		Globals.FightType 					= eFightType.KO;
		Globals.FightTime 					= -1;
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile 		= "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints 	= 20;
		Globals.AIParameters.SmartLevelDownPoints 	= -20;
		LoadLevel.NextLevel 						= "special_event_arena";

		MenuControllerObject.FadeIn(false,
		delegate
		{
			CloseDoor();
		});
	}

	private void LoadShipyard(IUIObject obj)
	{
		Globals.FightCategory 					= eFightCategory.QUICK_FIGHT;
		Globals.FightType 						= eFightType.KO;
		Globals.FightTime 						= -1;
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile 			= "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints 	= 20;
		Globals.AIParameters.SmartLevelDownPoints 	= -20;
		LoadLevel.NextLevel = "grade1_pac_shipyard";

		MenuControllerObject.FadeIn(false,
		delegate
		{
			CloseDoor();
		});
	}
	
	private void LoadChinastreat(IUIObject obj)
	{
		Globals.FightCategory 					= eFightCategory.QUICK_FIGHT;
		Globals.FightType 						= eFightType.KO;
		Globals.FightTime 						= -1;
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile 			= "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints 	= 20;
		Globals.AIParameters.SmartLevelDownPoints 	= -20;
		LoadLevel.NextLevel = "grade1_apr_chinastreet";

		MenuControllerObject.FadeIn(false,
		delegate
		{
			CloseDoor();
		});
	}	
	
	private void LoadFllenStatue(IUIObject obj)
	{
		Globals.FightCategory 					= eFightCategory.QUICK_FIGHT;
		Globals.FightType 						= eFightType.KO;
		Globals.FightTime 						= -1;
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile 			= "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints 	= 20;
		Globals.AIParameters.SmartLevelDownPoints 	= -20;
		LoadLevel.NextLevel 					= "grade2_isa_fallenstatue";

		MenuControllerObject.FadeIn(false,
		delegate
		{
			CloseDoor();
		});
	}

	private void LoadOilrig(IUIObject obj)
	{
		Globals.FightCategory 					= eFightCategory.QUICK_FIGHT;
		Globals.FightType 						= eFightType.KO;
		Globals.FightTime 						= -1;
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile 			= "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints 	= 20;
		Globals.AIParameters.SmartLevelDownPoints 	= -20;
		LoadLevel.NextLevel 					= "grade1_pac_oilrig";

		MenuControllerObject.FadeIn(false,
		delegate
		{
			CloseDoor();
		});
	}
	
	private void LoadTempleruins(IUIObject obj)
	{
		Globals.FightCategory 					= eFightCategory.QUICK_FIGHT;
		Globals.FightType 						= eFightType.KO;
		Globals.FightTime 						= -1;
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile 			= "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints 	= 20;
		Globals.AIParameters.SmartLevelDownPoints 	= -20;
		LoadLevel.NextLevel 					= "grade1_apr_templeruins";
		
		MenuControllerObject.FadeIn(false,
		delegate
		{
			CloseDoor();
		});
	}

	
	private void LoadChristmas(IUIObject obj)
	{
		Globals.FightCategory 					= eFightCategory.QUICK_FIGHT;
		Globals.FightType 						= eFightType.KO;
		Globals.FightTime 						= -1;
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(new RobotInfo("communistsmasher"));
		Globals.AIParameters.AIFile 			= "balanced_easy";
		Globals.AIParameters.SmartLevelUpPoints 	= 20;
		Globals.AIParameters.SmartLevelDownPoints 	= -20;
		LoadLevel.NextLevel 					= "christmas_arena";
		
		MenuControllerObject.FadeIn(false,
		delegate
		{
			CloseDoor();
		});
	}

	#region Door and Gameplay Scene Load
	private void CloseDoor()
	{
		float value = DoorSlider.Instance.CloseTheDoor();
		Invoke("LoadGamePlay",value);
	}

	private void LoadGamePlay()
	{
		Application.LoadLevel("Loading");
	}
	#endregion

	private void ShowHeyZapUIButton(IUIObject obj)
	{
        Debug.Log("ShowHeyZapUIButton");
        Heyzap.HeyzapAds.ShowMediationTestSuite();
	}
	#endregion
}
