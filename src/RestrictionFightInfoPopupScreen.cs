/*
 * Shows the pre-fight popup for one restriction-mode fight and launches that fight. Awake caches
 * every child widget, the two card views and the 3D robot anchors and cameras by path, and wires
 * the button delegates; Start then takes the restriction manager from the map screen. ShowScreen
 * reads the selected node from Globals, fills the title, reward, fight type and both cards, spawns
 * the two 3D models, and calls UpdateScreen to refresh buff rows, difficulty and the
 * required-robot gate. Buff taps equip or unequip through BuffManager and recompute difficulty.
 * The fight button writes the setup into static Globals, spends one energy, schedules a recharge
 * notification, and loads the arena once the door animation ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every reference is resolved once in GetAllHandler, so the child paths used there must exist in
/// the prefab; a missing node makes Find return null and the following GetComponent or gameObject
/// access throws during Awake.
/// </summary>
public class RestrictionFightInfoPopupScreen : PopupBase, IMenuScreen
{
	/// <summary>
	/// Fight-type badges under fightinfo/fightType; SetFightType shows one badge for the current
	/// fight and hides the other four.
	/// </summary>
	private GameObject defaultFightPrefab;
	private GameObject roundFightPrefab;
	private GameObject surviveFightPrefab;
	private GameObject timeFightPrefab;
	private GameObject bossFightPrefab;
	/// <summary>
	/// Loaded from Resources, not found in the scene; CreateCard instantiates one copy per robot.
	/// </summary>
	private GameObject robotCardPrefab;

	/// <summary>
	/// Both the transparent backdrop and the close button use CloseButtonDelegate, so a tap outside
	/// the panel also closes the popup.
	/// </summary>
	private UIButton m_trans;
	private UIButton m_closeButton;
	private UIButton m_fightButton;
	
	/// <summary>
	/// Each buff row has a main button plus three overlays (buy, equipped, count holder); the
	/// SetXxxStatus methods pick which overlays are visible from the buff's status.
	/// </summary>
	private UIButton m_healthBuffButton;
	private UIButton m_lightAttackBuffButton;
	private UIButton m_heavyAttackBuffButton;

	private UIButton m_buyHealthBuffButton;
	private UIButton m_buyLightAttackBuffButton;
	private UIButton m_buyHeavyAttackBuffButton;

	private UIButton m_equippedHealthBuffButton;
	private UIButton m_equippedLightAttackBuffButton;
	private UIButton m_equippedHeavyAttackBuffButton;

	private UIButton m_numHealthBuffButton;
	private UIButton m_numLightAttackBuffButton;
	private UIButton m_numHeavyAttackBuffButton;

	private SpriteText m_numHealthBuff;
	private SpriteText m_numLightAttackBuff;
	private SpriteText m_numHeavyAttackBuff;
	private SpriteText m_fightTitle;
	private SpriteText m_fightWinReward;
	private SpriteText m_researchBonus;
	private SpriteText m_difficultyText;
	/// <summary>
	/// Tapping it shows a help bubble for whatever m_eDifficulty the last SetDifficultyLevel call
	/// stored.
	/// </summary>
	private UIButton m_difficltyInfoButton;
	private SpriteText m_fightDesc;

	private UIProgressBar m_difficultyBar;

	/// <summary>
	/// Filled by InitRobotScrollList with one RobotFightCard per robot.
	/// </summary>
	private UIScrollList m_robotScrollList;

	/// <summary>
	/// Card views built in GetAllHandler, with true for the player card and false for the opponent
	/// card; CreateCard also passes true for its robot cards.
	/// </summary>
	private RobotDataFightInfo m_playerData;
	private RobotDataFightInfo m_opponentData;

	private float m_OpponentRating;
	/// <summary>
	/// Set by SetRestrictionRobotData in ShowFightInfo; LoadOpponentRobot, SetDifficultyLevel,
	/// FightButtonDelegate and WinFight read it, so ShowFightInfo must run before any of them.
	/// </summary>
	private RobotInfo m_opponentRobot;
	/// <summary>
	/// Blocks a second launch while the fade and door animation run; reset only in ShowScreen.
	/// </summary>
	private bool m_bIsFightButtonPressed;
	private eDifficulty m_eDifficulty;
	/// <summary>
	/// The fight number and the node index are set together in GetNodeData and used as indexes into
	/// the manager's FightsDataList and its NodeFightsData.
	/// </summary>
	private int m_iCurrentFightNumber;
	private int m_iSelectedNode;
	private RestrictionModeManager m_restrictionModeManager;
	/// <summary>
	/// Supplies the arena, fight type, fight time and AI level-up and level-down points when the
	/// fight starts.
	/// </summary>
	private MapData m_currentFightDetails;

	/// <summary>
	/// Anchors for the spawned models; each is expected to hold one model, because the Delete
	/// methods destroy child 0 only.
	/// </summary>
	private Transform m_robotParent;
	private Transform m_oppRobotParent;
	/// <summary>
	/// These cameras are moved in world space relative to each model's camera_node every time a
	/// model loads.
	/// </summary>
	private Transform m_myRobotCamera;
	private Transform m_opponentRobotCamera;

	/// <summary>
	/// Shown in place of the fight button when the selected robot is not the one the node requires.
	/// </summary>
	private SpriteText m_restrictionRobotRequired;

	#region MenuBaseEvents

	/// <summary>
	/// Handles are cached in Awake so they exist before Start and before any ShowScreen call.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
	}

	protected override void Start()
	{
		base.Start();
		// ShowScreen, UpdateScreen and every data setter index into this manager, so they all
		// depend on Start having run.
		m_restrictionModeManager = MenuControllerObject.MapScreenObject.EventHandler.RestrictionFightManager;
	}

	protected override void Update()
	{
		base.Update();

		// While the selected robot's energy is not full, UpdateEnergyBar runs every frame; when
		// the TimeSpan it returns has TotalSeconds of zero or less, the player card is redrawn
		// with the robot's CurrentEnergy.
		if(!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
		{
			if(UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar().TotalSeconds <= 0)
			{
				m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			}
		}

	}

	#endregion
	
	#region OverrideMethods

	/// <summary>
	/// Paths are hard-coded against the popup's hierarchy. 3DRobotInfo and 3DRobotCam are found by
	/// global name with GameObject.Find, which sees only active objects, so both must be active in
	/// the scene when Awake runs.
	/// </summary>
	public override void GetAllHandler()
	{
		base.GetAllHandler();

		defaultFightPrefab = transform.Find("fightinfo/fightType/default_fight").gameObject;
		roundFightPrefab = transform.Find("fightinfo/fightType/round_fight").gameObject;
		surviveFightPrefab = transform.Find("fightinfo/fightType/survival_fight").gameObject;
		timeFightPrefab = transform.Find("fightinfo/fightType/timebased_fight").gameObject;
		bossFightPrefab = transform.Find("fightinfo/fightType/boss_fight").gameObject;
		// Resources.Load gives null if the asset is missing; the failure then shows up in
		// CreateCard.
		robotCardPrefab = Resources.Load("menu_prefabs/RobotFightCard") as GameObject;

		m_trans = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>();
		m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();

		m_healthBuffButton = transform.Find("fightinfo/panel_2/buff_health").GetComponent<UIButton>();
		m_buyHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_buy").GetComponent<UIButton>();
		m_equippedHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_equipped").GetComponent<UIButton>();
		m_numHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_num_holder").GetComponent<UIButton>();
		m_numHealthBuff = m_numHealthBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();
		
		m_restrictionRobotRequired = transform.Find("fightinfo/restriction_robot_required").GetComponent<SpriteText>();
		
		m_lightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack").GetComponent<UIButton>();
		m_buyLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_buy").GetComponent<UIButton>();
		m_equippedLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_equipped").GetComponent<UIButton>();
		m_numLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_num_holder").GetComponent<UIButton>();
		m_numLightAttackBuff = m_numLightAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

		m_heavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack").GetComponent<UIButton>();
		m_buyHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_buy").GetComponent<UIButton>();
		m_equippedHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_equipped").GetComponent<UIButton>();
		m_numHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_num_holder").GetComponent<UIButton>();
		m_numHeavyAttackBuff = m_numHeavyAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

		m_difficltyInfoButton = transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>();
		m_difficultyBar = transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>();
		m_fightTitle = transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>();
		m_difficultyText = transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>();
		m_fightWinReward = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
		m_researchBonus = transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>();
		m_fightDesc = transform.Find("fightinfo/fight_desc").GetComponent<SpriteText>();

		// The card views take the card transforms and look up their own widgets below them.
		Transform t = transform.Find("fightinfo/panel_1/player_card");
		m_playerData = new RobotDataFightInfo(t, true);

		Transform t1 = transform.Find("fightinfo/panel_1/opponent_card");
		m_opponentData = new RobotDataFightInfo(t1, false);

		Transform t2 = GameObject.Find("3DRobotInfo").transform;
		m_robotParent = t2.Find("robot").transform;
		m_oppRobotParent = t2.Find("opponent_robot").transform;

		Transform t3 = GameObject.Find("3DRobotCam").transform;
		m_myRobotCamera = t3.Find("MyRobotCamera").transform;
		m_opponentRobotCamera = t3.Find("OpponentCamera").transform;

		// The fight-type badges are not wired here; SetFightType assigns their delegates each time
		// the popup opens.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_fightButton.SetValueChangedDelegate(FightButtonDelegate);
		m_healthBuffButton.SetValueChangedDelegate(HealthBuffButtonDelegate);
		m_lightAttackBuffButton.SetValueChangedDelegate(LightAttackBuffButtonDelegate);
		m_heavyAttackBuffButton.SetValueChangedDelegate(HeavyAttackBuffButtonDelegate);
		m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);
	}

	/// <summary>
	/// The order is required: ShowFightInfo loads the node data and sets m_opponentRobot, which
	/// LoadOpponentRobot needs; UpdateScreen then recomputes buffs and difficulty, replacing the
	/// value ShowFightInfo set.
	/// </summary>
	public override void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);

		// Sounds play only when the effect dictionary has entries; the key itself is not checked,
		// so a dictionary without that key throws.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict["_UI_VERSUS"], 0.6f, Globals.SFXVol, "amtag_SFX");
		}

		// Lets a newly opened popup launch a fight again.
		m_bIsFightButtonPressed = false;

		ShowFightInfo();
		LoadMyRobot();
		LoadOpponentRobot();
		UpdateScreen();
	}

	/// <summary>
	/// Brings the user data bar back and destroys both spawned models; always returns true.
	/// </summary>
	public override bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		MenuControllerObject.UserDataScreenObject.ShowScreen(false);
		DeleteMyRobot();
		DeleteOpponentRobot();
		return true;
	}

	/// <summary>
	/// Updates the buff rows and difficulty, then allows the fight only with the required robot or
	/// its "_se" variant. For example, with a required RobotName of X the button shows for X or
	/// X_se; any other selection hides it and formats restriction_robot_required with the localized
	/// robot_name_X text.
	/// </summary>
	public override void UpdateScreen()
	{
		base.UpdateScreen();

		SetBuffStatus();

		string robotName = m_restrictionModeManager.ConditionList[m_iSelectedNode].RobotName;
		if(UserData.Instance.SelectedRobotName != robotName && UserData.Instance.SelectedRobotName != robotName + "_se")
		{
			m_fightButton.gameObject.SetActive(false);
			m_restrictionRobotRequired.gameObject.SetActive(true);
			m_restrictionRobotRequired.Text = string.Format(GetTextById("restriction_robot_required"),GetTextById("robot_name_" + robotName));
		}
		else
		{
			m_fightButton.gameObject.SetActive(true);
			m_restrictionRobotRequired.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// No back-screen target: always returns an empty string.
	/// </summary>
	public override string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}

	/// <summary>
	/// CloseTheDoor returns the door animation length, and LoadGamePlay is invoked after that delay
	/// so the scene switches once the door is shut. Invoke takes the method by name as a string, so
	/// renaming LoadGamePlay needs the string changed as well.
	/// </summary>
	void CloseDoor()
	{
		float t = DoorSlider.Instance.CloseTheDoor();
		Invoke("LoadGamePlay", t);
	}

	void LoadGamePlay()
	{
		// The arena is passed through the static LoadLevel.NextLevel before the Loading scene
		// replaces this one.
		LoadLevel.NextLevel = m_currentFightDetails.Arena;
		Application.LoadLevel("Loading");
	}

	#endregion

	#region Private_Methods
	
	/// <summary>
	/// Clears the list, adds the selected robot's card first, and then one card per owned robot in
	/// the order OwnedRobotWithSorting returns.
	/// </summary>
	void InitRobotScrollList()
	{
		m_robotScrollList.ClearList(true);

		CreateCard(UserData.Instance.SelectedRobotName);

		List<RobotRatingStruct> robotList;
		UserData.Instance.OwnedRobotWithSorting(out robotList);

		for(int i = 0; i < robotList.Count; i++)
		{
			CreateCard(robotList[i].RobotName);
		}
	}

	/// <summary>
	/// PositionItems is called after each add so cards are laid out as they are added. The
	/// card_holder button sends taps to SelectRobotDelegate, which reads the name back from the
	/// card's robotname text.
	/// </summary>
	void CreateCard(string robotName)
	{
		GameObject card = (GameObject)GameObject.Instantiate(robotCardPrefab);
		m_robotScrollList.AddItem(card);
		m_robotScrollList.PositionItems();

		UIButton button = card.transform.Find("Robot_card/card_holder").GetComponent<UIButton>();
		button.SetValueChangedDelegate(SelectRobotDelegate);

		// Binds the card's first child as a player-side card and fills it from a new PlayerRobot
		// built for the given name.
		RobotDataFightInfo robotInfo = new RobotDataFightInfo(card.transform.GetChild(0), true);
		robotInfo.SetPlayerRobotData(new PlayerRobot(robotName,false));
	}

	/// <summary>
	/// GetNodeData must run first because every setter after it reads m_iSelectedNode and
	/// m_iCurrentFightNumber. SetDifficultyLevel runs last because it needs the opponent card that
	/// SetRestrictionRobotData fills.
	/// </summary>
	void ShowFightInfo()
	{
		GetNodeData();
		SetFightType();
		SetFightCategory();
		SetGoldReward();

		m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
		m_opponentRobot = m_opponentData.SetRestrictionRobotData(m_currentFightDetails);

		SetDifficultyLevel();
	}

	/// <summary>
	/// The node comes from Globals.SelectedRestrictionFight and the fight within it from the
	/// manager; an index outside either list throws here.
	/// </summary>
	void GetNodeData()
	{
		m_iSelectedNode = Globals.SelectedRestrictionFight;
		m_iCurrentFightNumber = m_restrictionModeManager.GetCurrentFightNumber(m_iSelectedNode);
		m_currentFightDetails = m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber];
	}

	/// <summary>
	/// The research bonus is floor(reward × multiplier). For example, a reward of 1500 with
	/// GetAllCardsBonus returning 0.25 gives 375, and with an English culture the texts read "∞
	/// 1,500" and " +375" between the color prefix and "~".
	/// </summary>
	void SetGoldReward()
	{
		int reward = m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber].FightWinReward;
		int researchBonus = Mathf.FloorToInt(reward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));

		m_fightWinReward.Text = "∞ " + reward.ToString("###,###,###");

		// A format made only of '#' prints nothing for zero, so a zero bonus uses " +0" to show "
		// +0".
		if(researchBonus == 0)
		{
			m_researchBonus.Text = Globals.ResearchBonusColor +researchBonus.ToString(" +0") + "~";
		}
		else
		{
			m_researchBonus.Text = Globals.ResearchBonusColor +researchBonus.ToString(" +###,###,###") + "~";
		}
	}

	/// <summary>
	/// Takes the name from Facebook first, then from the GC user name, and falls back to the
	/// localized guest_name text when both are null or empty.
	/// </summary>
	void SetOwnerNames()
	{
		string myName = FacebookScript.Instance.GetPlayerName();
		
		if(string.IsNullOrEmpty(myName))
		{
			myName = CustomGCManager.GetGCUserName();
			
			if(string.IsNullOrEmpty(myName))
			{
				myName = GetTextById("guest_name");
			}
		}
	}

	/// <summary>
	/// Shows exactly one badge, sets the short description and wires the badge's tap handler. A
	/// fight type with no case here leaves badges and description as they were.
	/// </summary>
	void SetFightType()
	{
		eFightType fightType = m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber].FightType;

		switch(fightType)
		{
		case eFightType.KO:
			defaultFightPrefab.SetActive(true);
			defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(DefaultFightDelegate);
			m_fightDesc.Text = GetTextById("komode_short_desc");
			roundFightPrefab.SetActive(false);
			surviveFightPrefab.SetActive(false);
			timeFightPrefab.SetActive(false);
			bossFightPrefab.SetActive(false);
			break;
			
		case eFightType.ROUND:
			roundFightPrefab.SetActive(true);
			roundFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
			m_fightDesc.Text = GetTextById("roundmode_short_desc");
			defaultFightPrefab.SetActive(false);
			surviveFightPrefab.SetActive(false);
			timeFightPrefab.SetActive(false);
			bossFightPrefab.SetActive(false);
			break;
			
		case eFightType.SURVIVE:
			surviveFightPrefab.SetActive(true);
			surviveFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(SurviveFightDelegate);
			m_fightDesc.Text = GetTextById("survivalmode_short_desc");
			defaultFightPrefab.SetActive(false);
			roundFightPrefab.SetActive(false);
			timeFightPrefab.SetActive(false);
			bossFightPrefab.SetActive(false);
			break;
		case eFightType.TIME:
			timeFightPrefab.SetActive(true);
			timeFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(TimeFightDelegate);
			m_fightDesc.Text = GetTextById("timemode_short_desc");
			defaultFightPrefab.SetActive(false);
			roundFightPrefab.SetActive(false);
			surviveFightPrefab.SetActive(false);
			bossFightPrefab.SetActive(false);
			break;

		// Boss fights reuse the round description and RoundFightDelegate, and skin the badge with
		// two textures loaded from boss/other by BossName, the second with an "_Alpha" suffix for
		// the _AlphaTex slot.
		case eFightType.BOSS:
			defaultFightPrefab.SetActive(false);
			roundFightPrefab.SetActive(false);
			surviveFightPrefab.SetActive(false);
			timeFightPrefab.SetActive(false);
			bossFightPrefab.SetActive(true);
			m_fightDesc.Text = GetTextById("roundmode_short_desc");
			string bossName = m_restrictionModeManager.FightsDataList[m_iSelectedNode].NodeFightsData[m_iCurrentFightNumber].BossName;
			bossFightPrefab.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("boss/other/" + bossName);
			bossFightPrefab.GetComponent<Renderer>().material.SetTexture("_AlphaTex",(Texture)Resources.Load("boss/other/" + bossName + "_Alpha"));		
			bossFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
			break;
		}
	}

	void SetFightCategory()
	{
		// The fight number is zero-based, so fight 0 is shown as 1.
		m_fightTitle.Text = string.Format(GetTextById("restriction_fight_title"), m_iCurrentFightNumber + 1);
	}

	/// <summary>
	/// The player rating gains one tenth of the matching stat for each equipped buff. The
	/// difficulty band then comes from how far the opponent's rating exceeds this total, measured
	/// as a share of the opponent's rating.
	/// </summary>
	void SetDifficultyLevel()
	{
		float playerRating = UserData.Instance.SelectedRobot.Stats.Rating;
		
		if(BuffManager.Instance.HealthBuffStatus ==  eBuffStatus.Equipped)
		{
			playerRating = playerRating + UserData.Instance.SelectedRobot.Stats.Health.CurrentValue/ 10f;
		}
		
		if(BuffManager.Instance.LightAttackBuffStatus ==  eBuffStatus.Equipped)
		{
			playerRating = playerRating + UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue / 10f;
		}
		
		if(BuffManager.Instance.HeavyAttackBuffStatus ==  eBuffStatus.Equipped)
		{
			playerRating = playerRating + UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue / 10f;
		}

		float opponentRating = m_opponentData.GetRobotRating();

		float aiBonus = 0f;
		if(aiBonus != 0f)
		{
			playerRating = playerRating + (UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue * aiBonus) + (UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue * aiBonus);
		}

		aiBonus = 0f;
		if(aiBonus != 0f)
		{
			opponentRating = opponentRating + (m_opponentRobot.Stats.LightDamage.CurrentValue * aiBonus) + (m_opponentRobot.Stats.HeavyDamage.CurrentValue * aiBonus);
		}

		float difference = opponentRating - playerRating;
		// Bands: difference below -5% of the opponent rating is easy (green), below 20% is medium
		// (yellow), below 45% is hard (orange), anything else is extreme (red). For example,
		// opponent 1000 and player 900 with an equipped health buff on 500 health gives 950, a
		// difference of 50, which is medium. An opponent rating of 0 makes every limit 0, so a
		// difference of 0 or more falls through to extreme.
		if(difference < (opponentRating * -0.05f))
		{
			m_difficultyBar.Value = 0.25f;
			m_difficultyBar.SetColor(new Color(0f,1f,0,1));
			m_difficultyText.Text = GetTextById("difficulty_easy");
			m_eDifficulty = eDifficulty.EASY;
		}
		else if(difference >= (opponentRating * -0.05f) && difference < (opponentRating * 0.2f))
		{
			m_difficultyBar.Value = 0.5f;
			m_difficultyBar.SetColor(new Color(1f,1f,0,1));
			m_difficultyText.Text = GetTextById("difficulty_medium");
			m_eDifficulty = eDifficulty.MEDIUM;
		}
		else if(difference >= (opponentRating * 0.2f) && difference < (opponentRating * 0.45f))
		{
			m_difficultyBar.Value = 0.75f;
			m_difficultyBar.SetColor(new Color(1f,0.49f,0,1));
			m_difficultyText.Text = GetTextById("difficulty_hard");
			m_eDifficulty = eDifficulty.HARD;
		}
		else
		{
			m_difficultyBar.Value = 1;
			m_difficultyBar.SetColor(new Color(1,0,0,1));
			m_difficultyText.Text = GetTextById("difficulty_extreme");
			m_eDifficulty = eDifficulty.EXTREME;
		}	
	}

	/// <summary>
	/// Equipping changes the player rating, so the card rating and difficulty are recomputed after
	/// the three rows are redrawn.
	/// </summary>
	void SetBuffStatus()
	{
		SetHealthStatus();
		SetLightAttackStatus();
		SetHeavyAttackStatus();

		m_playerData.UpdatePlayerRating(UserData.Instance.SelectedRobot);
		SetDifficultyLevel();
	}

	/// <summary>
	/// The count text is always updated. Buy shows only the buy overlay, Equipped shows the
	/// equipped mark and the count, and NotEquipped shows only the count; any other status leaves
	/// the overlays as they were.
	/// </summary>
	void SetHealthStatus()
	{
		m_numHealthBuff.Text = BuffManager.Instance.NumberHealthBuff.ToString();
		
		switch (BuffManager.Instance.HealthBuffStatus) 
		{
		case eBuffStatus.Buy:
			m_buyHealthBuffButton.gameObject.SetActive(true);
			m_equippedHealthBuffButton.gameObject.SetActive(false);
			m_numHealthBuffButton.gameObject.SetActive(false);
			break;
			
		case eBuffStatus.Equipped:
			m_buyHealthBuffButton.gameObject.SetActive(false);
			m_equippedHealthBuffButton.gameObject.SetActive(true);
			m_numHealthBuffButton.gameObject.SetActive(true);
			break;
			
		case eBuffStatus.NotEquipped:
			m_buyHealthBuffButton.gameObject.SetActive(false);
			m_equippedHealthBuffButton.gameObject.SetActive(false);
			m_numHealthBuffButton.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Same overlay rules as SetHealthStatus, for the light attack buff.
	/// </summary>
	void SetLightAttackStatus()
	{
		m_numLightAttackBuff.Text = BuffManager.Instance.NumberLightAttackBuff.ToString();
		
		switch (BuffManager.Instance.LightAttackBuffStatus) 
		{
		case eBuffStatus.Buy:
			m_buyLightAttackBuffButton.gameObject.SetActive(true);
			m_equippedLightAttackBuffButton.gameObject.SetActive(false);
			m_numLightAttackBuffButton.gameObject.SetActive(false);
			break;
			
		case eBuffStatus.Equipped:
			m_buyLightAttackBuffButton.gameObject.SetActive(false);
			m_equippedLightAttackBuffButton.gameObject.SetActive(true);
			m_numLightAttackBuffButton.gameObject.SetActive(true);
			break;
			
		case eBuffStatus.NotEquipped:
			m_buyLightAttackBuffButton.gameObject.SetActive(false);
			m_equippedLightAttackBuffButton.gameObject.SetActive(false);
			m_numLightAttackBuffButton.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Same overlay rules as SetHealthStatus, for the heavy attack buff.
	/// </summary>
	void SetHeavyAttackStatus()
	{
		m_numHeavyAttackBuff.Text = BuffManager.Instance.NumberHeavyAttackBuff.ToString();
		
		switch (BuffManager.Instance.HeavyAttackBuffStatus) 
		{
		case eBuffStatus.Buy:
			m_buyHeavyAttackBuffButton.gameObject.SetActive(true);
			m_equippedHeavyAttackBuffButton.gameObject.SetActive(false);
			m_numHeavyAttackBuffButton.gameObject.SetActive(false);
			break;
			
		case eBuffStatus.Equipped:
			m_buyHeavyAttackBuffButton.gameObject.SetActive(false);
			m_equippedHeavyAttackBuffButton.gameObject.SetActive(true);
			m_numHeavyAttackBuffButton.gameObject.SetActive(true);
			break;
			
		case eBuffStatus.NotEquipped:
			m_buyHeavyAttackBuffButton.gameObject.SetActive(false);
			m_equippedHeavyAttackBuffButton.gameObject.SetActive(false);
			m_numHeavyAttackBuffButton.gameObject.SetActive(true);
			break;
		}
	}

	#endregion

	#region Delegates

	/// <summary>
	/// Plays the exit sound and asks the menu controller to hide the popup; the 3D cleanup is in
	/// HideScreen.
	/// </summary>
	void CloseButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		MenuControllerObject.HidePopupScreen();
	}

	/// <summary>
	/// Changes the global selection to the tapped card's robot and then reloads the player card,
	/// difficulty and 3D model. UpdateScreen runs last so the required-robot gate and the
	/// buff-adjusted difficulty match the new robot.
	/// </summary>
	void SelectRobotDelegate(IUIObject obj)
	{
		string robotName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;
		UserData.Instance.SelectedRobotName = robotName;
		m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
		SetDifficultyLevel();
		LoadMyRobot();
		UpdateScreen();
	}

	/// <summary>
	/// The analytics click is posted before the energy check, so it is sent even when the fight
	/// does not start.
	/// </summary>
	void FightButtonDelegate(IUIObject obj)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "fight_info_screen", "fight_button", 0);

		// With no energy, the refill popup opens and the method returns without setting the guard,
		// so the player can tap again after refilling.
		if(UserData.Instance.SelectedRobot.RobotEnergy.IsRobotOutOfEnergy)
		{

			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
			}
			MenuControllerObject.ShowMiniPopupScreen("EnergyRefillPopUp");
			return;
		}

		if(!m_bIsFightButtonPressed)
		{
			m_bIsFightButtonPressed = true;

			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"], Globals.SFXVol, false, "amtag_SFX");
			}
			if(AudioManager.acBGMusic != null)
			{
				StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene));
			}
			
			// Static Globals carry the fight setup across the scene load; both squads are cleared
			// so each holds exactly one robot.
			Globals.FightType = m_currentFightDetails.FightType;
			Globals.FightTime = m_currentFightDetails.FightTime;
			Globals.PlayerSquad.Clear();
			Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
			Globals.OpponentSquad.Clear();
			Globals.OpponentSquad.Add(m_opponentRobot);
			// The AI file is chosen from the fight type and Globals.FightDifficuty; the difficulty
			// band shown on this popup is not used here.
			Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType,Globals.FightDifficuty);
			Globals.AIParameters.SmartLevelUpPoints = m_currentFightDetails.SmartLevelUpPoints;
			Globals.AIParameters.SmartLevelDownPoints = m_currentFightDetails.SmartLevelDownPoints;

			// When the fade ends, CloseDoor runs and the arena loads after the door animation.
			MenuControllerObject.FadeIn(false, () =>
			                            {
				CloseDoor();
			});

			// Energy is spent at once, while the fade is still running, and the player card is
			// updated to match.
			UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
			m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);

			// Any pending notification with the same per-robot name is removed first, so each
			// robot has at most one. It fires at local time now plus SecondsLeftToBatteryFull; for
			// example, 1800 seconds schedules it half an hour ahead.
			if(!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
			{

				string notificationName = "robot_battery_full_for_" + UserData.Instance.SelectedRobotName;
				CustomLocalNotificationManager.RemoveNotification(notificationName);
				
				DateTime tempTime = DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull);
				
				string message = string.Format(MenuBaseScreen.GetTextByTextID("robot_battery_full"),MenuBaseScreen.GetTextByTextID("robot_name_" + UserData.Instance.SelectedRobotName));
				CustomLocalNotificationManager.ScheduleLocalNotification(notificationName, message, tempTime, "ironkill_notification_sound", 1, "noimage", true);
			}
		}
	}

	/// <summary>
	/// BuffType is set first because EquipBuff, UnEquipBuff and the buff popup take no buff
	/// argument. With stock, taps switch between Equipped and NotEquipped; a Buy status with stock
	/// changes nothing but still redraws. With no stock, the buy popup opens and a view event is
	/// logged for this buff type.
	/// </summary>
	void HealthBuffButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}

		BuffManager.Instance.BuffType = eBuffType.Health;
		
		if(BuffManager.Instance.NumberHealthBuff > 0)
		{
			if(BuffManager.Instance.HealthBuffStatus ==  eBuffStatus.Equipped)
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if(BuffManager.Instance.HealthBuffStatus ==  eBuffStatus.NotEquipped)
			{
				BuffManager.Instance.EquipBuff();
			}
			
			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}

	/// <summary>
	/// Same flow as HealthBuffButtonDelegate, for the light attack buff.
	/// </summary>
	void LightAttackBuffButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		BuffManager.Instance.BuffType = eBuffType.LightAttack;

		if(BuffManager.Instance.NumberLightAttackBuff > 0)
		{
			if(BuffManager.Instance.LightAttackBuffStatus ==  eBuffStatus.Equipped)
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if(BuffManager.Instance.LightAttackBuffStatus ==  eBuffStatus.NotEquipped)
			{
				BuffManager.Instance.EquipBuff();
			}

			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}

	/// <summary>
	/// Same flow as HealthBuffButtonDelegate, for the heavy attack buff.
	/// </summary>
	void HeavyAttackBuffButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		BuffManager.Instance.BuffType = eBuffType.HeavyAttack;
		
		if(BuffManager.Instance.NumberHeavyAttackBuff > 0)
		{
			if(BuffManager.Instance.HeavyAttackBuffStatus ==  eBuffStatus.Equipped)
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if(BuffManager.Instance.HeavyAttackBuffStatus ==  eBuffStatus.NotEquipped)
			{
				BuffManager.Instance.EquipBuff();
			}

			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}

	/// <summary>
	/// With Globals.CheatEnabled a tap wins the fight at once; otherwise a help bubble shows the KO
	/// description next to the badge.
	/// </summary>
	void DefaultFightDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("komode_short_desc"), 4);
		}
	}

	/// <summary>
	/// Also wired to the boss badge, so boss taps show the round description.
	/// </summary>
	void RoundFightDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("roundmode_short_desc"), 4);
		}
	}

	/// <summary>
	/// Same behaviour as the other badges, with the survival description.
	/// </summary>
	void SurviveFightDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("survivalmode_short_desc"), 4);
		}
	}

	/// <summary>
	/// Same behaviour as the other badges, with the time description.
	/// </summary>
	void TimeFightDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("timemode_short_desc"), 4);
		}
	}

	/// <summary>
	/// Shows the help text for the band stored by the last SetDifficultyLevel call; the bubble
	/// opens below the button.
	/// </summary>
	void DifficultyInfoButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		switch(m_eDifficulty)
		{
		case eDifficulty.EASY:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("easy_difficulty_info"), 4);
			break;
			
		case eDifficulty.MEDIUM:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("medium_difficulty_info"), 4);
			break;
			
		case eDifficulty.HARD:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("hard_difficulty_info"), 4);
			break;
			
		case eDifficulty.EXTREME:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("extreme_difficulty_info"), 4);
			break;
		}
	}

	#endregion

	#region 3DRoboot Methods

	/// <summary>
	/// Sets the layer on the root and then on every descendant, depth first, so the whole model
	/// takes the same layer.
	/// </summary>
	void ChangeLayersRecursively(Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in trans) 
		{
			ChangeLayersRecursively(child, layerName);
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the old model still counts as child 0 until
	/// then; only the first child is removed.
	/// </summary>
	void DeleteMyRobot()
	{
		if(m_robotParent.childCount > 0)
		{
			Destroy(m_robotParent.GetChild(0).gameObject);
		}
	}

	void DeleteOpponentRobot()
	{
		if(m_oppRobotParent.childCount > 0)
		{
			Destroy(m_oppRobotParent.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Replaces the player model. The path is robots/&lt;name&gt;/&lt;name&gt;, with "_lo" appended
	/// on low-detail devices; for a robot named Bot that is robots/Bot/Bot_lo. The model sits at
	/// the anchor origin, turned 135 degrees, scaled by the robot's ScaleMultipler.
	/// </summary>
	void LoadMyRobot()
	{
		DeleteMyRobot();
		
		string robotFile = "robots/" + UserData.Instance.SelectedRobotName +"/" + UserData.Instance.SelectedRobotName ;
		
		if(Globals.IsLDDevice)
		{
			robotFile = robotFile + "_lo";
		}
		
		Transform robot = Instantiate(CustomResources.Load(robotFile,typeof(Transform),TorriMexAB.mainBundle)) as Transform;
		
		ChangeLayersRecursively(robot, "MyRobotInfo");
		
		robot.name = UserData.Instance.SelectedRobotName;
		robot.parent = m_robotParent;
		robot.localPosition = Vector3.zero;
		robot.localRotation = Quaternion.Euler(0,135,0);
		robot.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;
		
		Transform robotFightRadius = Utility.FindTransform(robot,"camera_node");
		// The camera moves to the model's camera_node and then 2.5 units back along world -Z; a
		// model without that node makes this throw.
		m_myRobotCamera.position = robotFightRadius.position;
		m_myRobotCamera.position += new Vector3(0.1f,0f,-2.5f);
		
		// play stylepose animation
		string styleAnimation = "stylepose";
		Animation anim = robot.GetComponent<Animation>();
		// An Animation component is added when missing; GetComponent is then called again so the
		// added component is the one that gets the clip.
		if(anim == null)
		{
			robot.gameObject.AddComponent<Animation>();
		}
		// The clip comes from the StateManagerDataName folder, not the robot name, as
		// <data>/animation/<data>@stylepose.
		string styleAnimationFile = "robots/" + UserData.Instance.SelectedRobot.StateManagerDataName + "/animation/" + UserData.Instance.SelectedRobot.StateManagerDataName+ "@" + styleAnimation;
		robot.GetComponent<Animation>().AddClip(CustomResources.Load(styleAnimationFile,typeof(AnimationClip),TorriMexAB.mainBundle) as AnimationClip, styleAnimation);
		robot.GetComponent<Animation>().Play(styleAnimation);

		MeshRenderer[] renderers = robot.GetComponentsInChildren<MeshRenderer>();

		// Turns on light probes for every mesh so the model is lit in the menu.
		for(int i = 0; i < renderers.Length;i++)
		{
			renderers[i].useLightProbes = true;
		}

		// Only the player's model has its boss-named child disabled.
		Utility.DisableObjectWithName(robot,"boss");
	}

	/// <summary>
	/// Same steps as LoadMyRobot for m_opponentRobot: 40 degree yaw, a layer named OpponentInfo,
	/// and a camera offset of +2.5 on world Z so it faces the other way. Boss parts are left
	/// enabled.
	/// </summary>
	void LoadOpponentRobot()
	{
		DeleteOpponentRobot();

		string robotName = m_opponentRobot.Name;

		string robotFile = "robots/" + robotName +"/" + robotName;

		if(Globals.IsLDDevice)
		{
			robotFile = robotFile + "_lo";
		}
		
		Transform robot = Instantiate(CustomResources.Load(robotFile,typeof(Transform),TorriMexAB.mainBundle)) as Transform;
		
		ChangeLayersRecursively(robot, "OpponentInfo");
		
		robot.name = robotName;
		robot.parent = m_oppRobotParent;
		robot.localPosition = Vector3.zero;
		robot.localRotation = Quaternion.Euler(0,40,0);
		robot.localScale = m_opponentRobot.ScaleMultipler* Vector3.one;
		
		Transform robotFightRadius = Utility.FindTransform(robot,"camera_node");
		m_opponentRobotCamera.position = robotFightRadius.position;
		m_opponentRobotCamera.position += new Vector3(0.1f,0f,2.5f);
		
		// play stylepose animation
		string styleAnimation = "stylepose";
		Animation anim = robot.GetComponent<Animation>();
		if(anim == null)
		{
			robot.gameObject.AddComponent<Animation>();
		}
		string styleAnimationFile = "robots/" + m_opponentRobot.StateManagerDataName + "/animation/" + m_opponentRobot.StateManagerDataName+ "@" + styleAnimation;
		robot.GetComponent<Animation>().AddClip(CustomResources.Load(styleAnimationFile, typeof(AnimationClip),TorriMexAB.mainBundle) as AnimationClip, styleAnimation);
		robot.GetComponent<Animation>().Play(styleAnimation);

		MeshRenderer[] renderers = robot.GetComponentsInChildren<MeshRenderer>();
		
		for(int i = 0; i < renderers.Length;i++)
		{
			renderers[i].useLightProbes = true;
		}
	}
	#endregion
	
	#region CheatMethods

	/// <summary>
	/// Records a three-star win and opens the result screen directly, without loading the arena or
	/// spending energy.
	/// </summary>
	void WinFight()
	{
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(m_opponentRobot);
		Globals.FightResult = eFightResult.WIN;
		Globals.WinStarCount = 3;
		MenuControllerObject.ShowMenuScreen("RestrictionFightResultScreen");
	}

	/// <summary>
	/// Redraws the player card with the robot's current energy.
	/// </summary>
	public void GiveFullEnergyToPlayer()
	{
		m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
	}

	/// <summary>
	/// Passes CurrentEnergy + 1 to the player card; RobotEnergy itself is not changed here.
	/// </summary>
	public void GiveEnergyToPlayer()
	{
		m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.CurrentEnergy + 1);
	}
	#endregion
}
