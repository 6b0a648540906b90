// The start: the scene table. For each scene the game loads, the root objects that carry the game's scripts and
// that the scripts find by name, and the inspector values only a scene holds. Children that the scripts find by
// path are left to the engine stand-in's blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	// "path:Component,Component"; a path with '/' puts the object under the one named before it.
	static readonly string[] Splash =
	{
		"SplashManager:SplashManager", "loader:SpriteText", "FileSystem:FileSystem", "CustomTapjoy:CustomTapjoy",
		"CustomHeyzap:CustomHeyzap", "UISFXHelper:UISFXHelper", "AudioManager:AudioManager",
		"CustomLocalNotificationManager:CustomLocalNotificationManager", "ProductionSettings:ProductionSettings",
	};

	static readonly string[] Intro =
	{
		"LoadGame:LoadGame", "Google Play Menu:GooglePlayLoginMenu", "loader:SpriteText",
		"GPEventListener:GPEventListener", "GenericPopup:GenericPopup",
	};

	static readonly string[] Loading = { "LoadLevel:LoadLevel", "tips:SpriteText,Tips" };

	static readonly string[] Garage =
	{
		"garage", "garage/robot:RotateGarageObject", // the robot's mount, made before the camera that looks at it
		"GarageUI", "GarageCamera:Camera,UltimateOrbitCamera,RobotShowcaseCamera",
		"GUICamera:Camera", "RobotShopCamera:Camera", "ShopCamera", "UserDataBar:UserDataScreen", "GarageScreen:GarageScreen",
		"PhotoMode:PhotoMode", "MapScreen:MapScreen,FacebookOnMap,EventHandlerOnMap,RestrictionModeManager",
		"UpgradeScreen:UpgradeScreen", "RobotCardsScreen:RobotCardsScreen", "SupportCardsScreen:SupportCardsScreen",
		"OneTimeDealScreen:OneTimeDealScreen", "SettingsPopupScreen:SettingsPopupScreen",
		"AchievementsPopupScreen:AchievementsPopupScreen", "StarterPackPopUpScreen:StarterPackPopupScreen",
		"DynamicRobotPackPopUpScreen:DynamicRobotPackPopupScreen", "ChristmasPackPopUpScreen:ChristmasPackPopupScreen",
		"PayoutPopupScreen:PayoutPopupScreen", "ShopPopupScreen:ShopPopupScreen", "LanguagePopUp:LanguagePopUp",
		"EnergyRefillPopUp:EnergyRefillPopUp", "CreditsPopup:CreditsPopUp", "HelpPopUp:HelpPopUp",
		"LeagueFightInfoPopupScreen:LeagueFightInfoPopupScreen",
		"LeagueFightResultScreen:LeagueFightResultScreen,GameplayData",
		"BuffPopUpScreen:BuffPopupScreen", "FightModePopup:FightModePopupScreen", "InAppSuccessPopup:InAppSuccessPopup",
		"DailyRewardCollectionPopup:DailyRewardCollectionPopUp",
		"ExhibitionFightPopUpScreen:ExhibitionFightPopupScreen", "QuickFightResultScreen:QuickFightResultScreen",
		"ExhibitionFightResultScreen:ExhibitionFightResultScreen,GameplayData",
		"EventFightInfoPopupScreen:EventFightInfoPopupScreen", "EventFightResultScreen:EventFightResultScreen,GameplayData",
		"SpecialEventFightInfoPopupScreen:SpecialEventFightInfoPopupScreen",
		"SpecialEventFightResultScreen:SpecialEventFightResultScreen",
		"RestrictionFightInfoPopupScreen:RestrictionFightInfoPopupScreen",
		"RestrictedFightResultScreen:RestrictedFightResultScreen,GameplayData", "RedeemCodePopUp:RedeemCodePopUp",
		"PhotoSharePopUp:PhotoSharePopUp", "LevelUpPopUp:LevelUpPopup", "RateUsPopup:RateUsPopUp",
		"EventRewardScreen:EventRewardScreen", "FriendTaunt:FriendTaunt", "BuildUpdateInfo:BuildUpdateInfo",
		"IntermediatePopUp:IntermediatePopup", "LeagueChampionshipFeedback:ChampionshipFeedback",
		"DailyRewardPopUpScreen:DailyRewardPopUp", "GameStopFeedback:GameStopFeedback", "map_Directional light:Light",
		"GenericPopup:GenericPopup", "NPCManager:NPCManager", "HelpBubble:HelpBubble",
		"FacebookEventListener:FacebookEventListener", "TwitterEventListener:TwitterEventListener", "NewsCast:NewsCast",
		"ShowAchievementNotification:ShowAchievementNotification", "DoorSlider:DoorSlider",
		"EffectManager:EffectManager", "UIManager:UIManager", "HelpBubble/Generic:Slice3Pupup,InfoBubble",
		"GarageUI/MenuController:MenuController", "shop", "shop/robot_shop:RobotRotation",
		"GPEventListener:GPEventListener", "CrossPromotion:CrossPromotion",
	};

	static readonly string[] Arena =
	{
		"IGMController:InGameMenuController", "NotificationManager:NotificationManager", "PlayerSquad:SquadManager",
		"OpponentSqaud:SquadManager", "UIManager:UIManager", "EffectManager:EffectManager",
		"Main Camera:Camera,CameraShake,GameCamera", "ControlSystem:ControlSystem", "PauseScreen:PauseScreen",
		"DoorSlider:DoorSlider", "FightTutorial:FightTutorial", "low_health_effect:Blink", "GenericPopup:GenericPopup",
		"FightSFXHelper:FightSFXHelper",
	};

	// the balancing tool's scene (uGUI controls), which the host starts when its command line names it
	static readonly string[] Balancing =
	{
		"Simulation:Simulation", "SimulateButton:Button", "MaxLeagueNum:InputField", "SessionFightCount:InputField",
		"UseProRobot:Toggle", "T2FreeRobot:Toggle", "T2FreeProRobot:Toggle", "T3FreeRobot:Toggle", "T3FreeProRobot:Toggle",
		"T4FreeRobot:Toggle", "T4FreeProRobot:Toggle", "RestrictionManager:RestrictionModeManager", "FileSystem:FileSystem",
	};

	static readonly string[] ArenaNames =
	{
		"special_event_arena", "grade1_isa_junkyard", "grade1_pac_shipyard", "grade1_apr_chinastreet",
		"grade2_isa_fallenstatue", "grade1_pac_oilrig", "grade1_apr_templeruins", "christmas_arena",
	};

	static string[] RootsOf(string scene)
	{
		string name = scene.EndsWith("_ld") ? scene.Substring(0, scene.Length - 3) : scene;
		switch (name)
		{
			case "Splash": return Splash;
			case "InitialSplashOrIntro": return Intro;
			case "Loading": return Loading;
			case "grade1_garage": return Garage;
			case "Simulation": return Balancing;
		}
		return Array.IndexOf(ArenaNames, name) >= 0 ? Arena : null;
	}

	// Engine.SceneBuilder: builds the scene's roots; Awake runs once all of them are there, as in a loaded scene.
	public static void Build(string scene)
	{
		string[] roots = RootsOf(scene);
		if (roots == null) { Debug.LogError("Scene '" + scene + "' couldn't be loaded: no such scene."); return; }
		// What the scripts look for and test for null that these scenes don't hold: the menu controller outside the
		// garage.
		Engine.NotInScene.Clear();
		if (roots != Garage) Engine.NotInScene.Add("MenuController");
		Engine.BuildScene(() =>
		{
			Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
			Type[] types = typeof(Scenes).Assembly.GetTypes();
			foreach (string entry in roots)
			{
				string[] parts = entry.Split(':');
				string path = parts[0];
				int slash = path.LastIndexOf('/');
				GameObject go = new GameObject(path.Substring(slash + 1));
				if (slash > 0) go.transform.parent = made[path.Substring(0, slash)].transform;
				made[path] = go;
				if (parts.Length < 2) continue;
				foreach (string typeName in parts[1].Split(','))
				{
					Component c = go.AddComponent(Array.Find(types, t => t.Name == typeName));
					Engine.FillSerializedFields(c);
				}
			}
		});
	}

	// Engine.SceneContent: values and children that only the scene or a prefab holds, for a component of a scene
	// root, one that a placeholder gets, or a placeholder prefab's Transform; children the scripts find by path are
	// left to placeholders, those they search for by name are made here.
	public static void SetInspectorValues(Component c)
	{
		if (c is SplashManager && Environment.GetEnvironmentVariable("GAME_CHEATS") != "1") ((SplashManager)c).CheatEnabled = false; // the store build's; GAME_CHEATS=1 keeps the code's
		else if (c is EffectManager)
		{
			((EffectManager)c).EffectDatabase = Resources.Load<TextAsset>("data/effects");
			((EffectManager)c).LODlevel = EffectManager.LODLevel.low;
		}
		else if (c is Camera && c.gameObject.name == "Main Camera") c.gameObject.tag = "MainCamera";
		else if (c is SquadManager && c.name == "OpponentSqaud") c.transform.position = new Vector3(0f, 0f, 1.6f);
		else if (c is PauseScreen) ((PauseScreen)c).m_inGameHelpScreen = c.transform.Find("InGameHelp").GetComponent<InGameHelp>(); // the help panel it opens
		else if (c is GameCamera)
		{
			// the fighters are made by InGameMenuController, which hands them to the camera; the scene links none
			((GameCamera)c).Point1 = null;
			((GameCamera)c).Point2 = null;
		}
		else if (c is AbilityUIController)
		{
			// the two children that the ability display shows while the ability is active
			c.transform.Find("ability_bar/bar");
			c.transform.GetChild(1);
		}
		else if (c is MapScreen)
			for (int level = 0; level < MapScreenManager.Instance.MapDataList.Count; level++) c.transform.Find("BC/map/map_areas/nodes/node" + level);
		else if (c is UpgradeScreen || c is GarageScreen) c.transform.Find("faction_image");
		else if (c is RobotCardsScreen)
		{
			c.transform.Find("CR/RobotInfoPopUp/faction_image");
			c.transform.Find("BC/bottom_bar/tier1_button").GetComponent<UIRadioBtn>().Value = true; // the tier the scene shows first
		}
		else if (c is UIRadioBtn && c.transform.parent.name == "holder")
			((UIRadioBtn)c).useParentForGrouping = false; // the upgrade screen's three part buttons, each under its holder, are group 0
		else if (c is SpecialQTE)
		{
			// the special move's meter: its steps and what a tap near each range adds; the ranges along the marker's
			// one-second sweep 10 units right, each on a frame's step; on the marker its sprite and a mark for each step
			// (a tap counts while the marker holds more than two children). Activate takes the marks back off the bar
			// up to the first one missing there, so no mark name gets a placeholder.
			SpecialQTE qte = (SpecialQTE)c;
			qte.Steps = 3;
			qte.PerfectDamagePercentage = new float[] { 0.2f, 0.2f, 0.2f };
			qte.GreatDamagePercentage = new float[] { 0.1f, 0.1f, 0.1f };
			qte.WeekDamagePercentage = new float[] { 0f, 0f, 0f };
			c.transform.Find("bar/marker/sprite");
			for (int i = 1; i <= qte.Steps; i++)
			{
				c.transform.Find("bar/range" + i).localPosition = new Vector3(3f * i - 1f, 0f, 0f);
				c.transform.Find("bar/marker/mark" + i);
			}
			for (int i = 1; i <= qte.Steps + 1; i++) Engine.NotInScene.Add("mark" + i);
		}
		else if (c is EnergyMeter) c.transform.Find("energyPos");
		else if (c is RobotShowcaseCamera) ((RobotShowcaseCamera)c).targetPoint = GameObject.Find("garage").transform.Find("robot");
		else if (c is CrossPromotion) ((CrossPromotion)c).promotion.AddComponent<UIButton>().gameObject.SetActive(false); // the banner, shown by ShowPromotion
		else if (c is UnityEngine.UI.Button && c.name == "SimulateButton") // its On Click ()
			((UnityEngine.UI.Button)c).onClick = () => UnityEngine.Object.FindObjectOfType<Simulation>().SimulateDelegate();
		else if (c is Transform && c.name.EndsWith("_lo")) c.transform.Find("camera_node"); // a robot prefab
		else if (c is DailyRewardCollectionPopUp)
			for (int day = 1; day <= 7; day++) ((DailyRewardCollectionPopUp)c).m_dayList.Add(c.transform.Find("day" + day).gameObject);
	}
}
