/*
 * Builds and runs the popup that previews one exhibition bout between the two robots held by
 * ExhibitionFightManager, then launches it. Awake caches every widget and the two scene-level 3D
 * preview roots. ShowScreen copies the opponent's numbers into a QuickFightData, fills both robot
 * cards, instantiates both robot models under their preview roots, and calls UpdateScreen, which
 * refreshes the buff buttons and recomputes the difficulty gauge. The buff handlers change
 * BuffManager state and call SetBuffStatus again, so the gauge always includes the equipped buffs.
 * Pressing fight writes the squads and fight settings into Globals, uses up the bout, fades out,
 * closes the door and loads a random arena through the Loading scene.
 */
using System;
using UnityEngine;
using ExhibitionFight;

public class ExhibitionFightPopupScreen : PopupBase, IMenuScreen
{
	#region variables
	
	/// <summary>
	/// Child button at fightinfo/fightType/default_fight; its delegate is set in ShowFightInfo on
	/// every show rather than in GetAllHandler.
	/// </summary>
	private GameObject defaultFightPrefab;
	private GameObject robotCardPrefab;
	
	/// <summary>
	/// Button under the popup background; it shares the close handler with m_closeButton and is
	/// disabled together with it during the tutorial.
	/// </summary>
	private UIButton m_trans;
	
	private UIButton m_closeButton;
	private UIButton m_fightButton;

	/// <summary>
	/// Each buff has a main toggle button plus three child widgets (buy button, equipped marker,
	/// count holder), and the per-buff status methods switch their visibility by buff status.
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
	private UIButton m_robotListTrans;
	private UIButton m_openRobotListButton;
	
	private SpriteText m_numHealthBuff;
	private SpriteText m_numLightAttackBuff;
	private SpriteText m_numHeavyAttackBuff;

	private SpriteText m_fightTitle;
	private SpriteText m_fightWinReward;
	private SpriteText m_researchBonus;
	
	private SpriteText m_difficultyText;
	private UIButton m_difficltyInfoButton;
	
	private SpriteText m_fightDesc;

	private UIProgressBar m_difficultyBar;
	
	/// <summary>
	/// Card helpers for the two panel_1 cards; ShowFightInfo gets the RobotInfo objects back from
	/// them, and SetBuffStatus refreshes the player card's rating.
	/// </summary>
	private RobotDataFightInfo m_playerData;
	private RobotDataFightInfo m_opponentData;	
	
	private float m_OpponentRating = 0.0f;
	
	private GameObject m_robotListScreen;
	
	/// <summary>
	/// Rebuilt by GenerateExhibitionFightData on every ShowScreen; SetGoldReward reads its Reward,
	/// so it must be filled before ShowFightInfo runs.
	/// </summary>
	private QuickFightData m_quickFightData;
	private int m_randomNameValue;

	/// <summary>
	/// Set by ShowFightInfo and read by the difficulty calculation, the 3D loaders and the fight
	/// button, so none of those may run before ShowFightInfo on a fresh show.
	/// </summary>
	private RobotInfo m_playerRobot;
	private RobotInfo m_opponentRobot;
	private bool m_bIsFightButtonPressed = false;
	private GameObject m_fightButtonArrow;
	/// <summary>
	/// Band chosen by the last SetDifficultyLevel; DifficultyInfoButtonDelegate picks its help text
	/// from it and shows nothing while it is still NONE.
	/// </summary>
	private eDifficulty m_eDifficulty = eDifficulty.NONE;

	/// <summary>
	/// Roots under the scene object 3DRobotInfo; each holds the robot model instantiated by the
	/// loaders below.
	/// </summary>
	private Transform m_robotParent;
	private Transform m_oppRobotParent;
	
	/// <summary>
	/// Cameras under 3DRobotCam that the loaders move next to each robot's camera_node.
	/// </summary>
	private Transform m_myRobotCamera;
	private Transform m_opponentRobotCamera;
	private SpriteText m_timeText;
	/// <summary>
	/// Countdown used when no bout is available; UpdateScreen gives it the next slot time.
	/// </summary>
	private TimeCountDown m_countDownText;
	
	#endregion
	
	#region Start
	/// <summary>
	/// References are cached here so they exist before any ShowScreen call; base.Awake runs first.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		GetAllHandler();
	}
	
	// Use this for initialization
	private void Start()
	{
		base.Start();
	}
	
	// Update is called once per frame
	private void Update()
	{
		base.Update();
	}
	
	/// <summary>
	/// Looks up every widget by a fixed hierarchy path. Transform.Find returns null for a path that
	/// does not match, and the GetComponent call that follows then throws a NullReferenceException.
	/// 3DRobotInfo and 3DRobotCam are found by name in the whole scene and must already exist when
	/// Awake runs.
	/// </summary>
	public void GetAllHandler()
	{
		base.GetAllHandler();
		
		defaultFightPrefab = transform.Find("fightinfo/fightType/default_fight").gameObject;
		robotCardPrefab = (GameObject)Resources.Load("menu_prefabs/RobotFightCard");
		
		m_trans = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();

		m_closeButton = transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>() as UIButton;
		m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>() as UIButton;

		m_timeText = transform.Find("fightinfo/exhibition_time_text").GetComponent<SpriteText>() as SpriteText;
		m_countDownText = transform.Find("fightinfo/exhibition_count_down_time").GetComponent<TimeCountDown>() as TimeCountDown;

		m_healthBuffButton = transform.Find("fightinfo/panel_2/buff_health").GetComponent<UIButton>() as UIButton;
		m_buyHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_buy").GetComponent<UIButton>() as UIButton;
		m_equippedHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_equipped").GetComponent<UIButton>() as UIButton;
		m_numHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_num_holder").GetComponent<UIButton>() as UIButton;
		m_numHealthBuff = m_numHealthBuffButton.transform.Find("buff_number").GetComponent<SpriteText>() as SpriteText;
		
		m_lightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack").GetComponent<UIButton>() as UIButton;
		m_buyLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_buy").GetComponent<UIButton>() as UIButton;
		m_equippedLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_equipped").GetComponent<UIButton>() as UIButton;
		m_numLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_num_holder").GetComponent<UIButton>() as UIButton;
		m_numLightAttackBuff = m_numLightAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>() as SpriteText;
		
		m_heavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack").GetComponent<UIButton>() as UIButton;
		m_buyHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_buy").GetComponent<UIButton>() as UIButton;
		m_equippedHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_equipped").GetComponent<UIButton>() as UIButton;
		m_numHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_num_holder").GetComponent<UIButton>() as UIButton;
		m_numHeavyAttackBuff = m_numHeavyAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>() as SpriteText;
		
		m_fightDesc = transform.Find("fightinfo/fight_desc").GetComponent<SpriteText>() as SpriteText;
		
		m_difficltyInfoButton = transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>() as UIButton;
		m_difficultyBar = transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>() as UIProgressBar;
		
		m_fightTitle = transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>() as SpriteText;
		m_difficultyText = transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>() as SpriteText;
		
		m_fightWinReward = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>() as SpriteText;
		m_researchBonus = transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>() as SpriteText;

		m_fightButtonArrow = transform.Find("fightinfo/arrow").gameObject as GameObject;

		Transform playerCardParent = transform.Find("fightinfo/panel_1/player_card");
		m_playerData = new RobotDataFightInfo(playerCardParent, false);
		
		Transform opponentCardParent = transform.Find("fightinfo/panel_1/opponent_card");
		m_opponentData = new RobotDataFightInfo(opponentCardParent, false);

		Transform robot3DInfoParent = GameObject.Find("3DRobotInfo").transform;
		m_robotParent = robot3DInfoParent.Find("robot").transform;
		m_oppRobotParent = robot3DInfoParent.Find("opponent_robot").transform;

		Transform roobtCameraParent = GameObject.Find("3DRobotCam").transform;
		m_myRobotCamera = roobtCameraParent.Find("MyRobotCamera").transform;
		m_opponentRobotCamera = roobtCameraParent.Find("OpponentCamera").transform;

		// The background and the close button share one handler, so tapping outside the panel
		// closes the popup just like the close button.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_fightButton.SetValueChangedDelegate(FightButtonDelegate);
		
		m_healthBuffButton.SetValueChangedDelegate(HealthBuffButtonDelegate);
		m_lightAttackBuffButton.SetValueChangedDelegate(LightAttackBuffButtonDelegate);
		m_heavyAttackBuffButton.SetValueChangedDelegate(HeavyAttackBuffButtonDelegate);
		
		m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);
	}
	
	/// <summary>
	/// The order of calls matters. The fight data feeds the reward text. ShowFightInfo sets the two
	/// RobotInfo fields that the loaders need. UpdateScreen recomputes the gauge with the current
	/// buffs. CallFTUE runs after the arrow is hidden, so it can turn the arrow back on.
	/// </summary>
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);

		// Skips the sound while the UISFXHelper table is empty; the same guard comes before every
		// clip played in this class.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict["_UI_VERSUS"], 0.6f, 
			                             Globals.SFXVol, "amtag_SFX");
		}

		GenerateExhibitionFightData();
		
		m_bIsFightButtonPressed = false;
		
		ShowFightInfo();

		LoadMyRobot();
		LoadOpponentRobot();
		
		m_fightDesc.Text = GetTextById("komode_short_desc");

		m_fightButtonArrow.SetActive(false);
		
		UpdateScreen ();
		
		CallFTUE();
	}

	/// <summary>
	/// While the first-time tutorial is incomplete and a bout is available, both close controls are
	/// disabled and the arrow over the fight button is shown, so the popup cannot be dismissed
	/// through them.
	/// </summary>
	private void CallFTUE()
	{
		if(FTUE.Instance.IsFTUEComplete == false && ExhibitionFightManager.Instance.IsExhibitionFightAvailable == true)
		{
			// Disable controls
			ButtonControl(false);
			m_fightButtonArrow.SetActive(true);
		}
	}
	
	/// <summary>
	/// Toggles only the background and close buttons; the fight and buff buttons are not touched.
	/// </summary>
	private void ButtonControl(bool enable)
	{
		m_trans.controlIsEnabled = enable;
		m_closeButton.controlIsEnabled = enable;
	}

	/// <summary>
	/// Destroys both preview models so the next show starts from empty roots, then reopens the user
	/// data screen; it always returns true.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		
		DeleteMyRobot();
		DeleteOpponentRobot();
		
		// Whenever this popup closes, this class will reactivate the userinfo popup.
		MenuControllerObject.UserDataScreenObject.ShowScreen(false);
		
		return true;
	}
	
	/// <summary>
	/// Runs on every show and after each countdown hand-off. It refreshes the buff widgets and the
	/// gauge through SetBuffStatus, then chooses between showing the fight button and showing the
	/// countdown.
	/// </summary>
	public void UpdateScreen()
	{
		base.UpdateScreen();
		SetBuffStatus();

		// When a bout is available, the fight button is shown and both timer widgets are hidden.
		if(ExhibitionFightManager.Instance.IsExhibitionFightAvailable == true)
		{
			m_fightButton.gameObject.SetActive(true);
			m_timeText.gameObject.SetActive(false);
			m_countDownText.gameObject.SetActive(false);
		}
		else
		{
			m_fightButton.gameObject.SetActive(false);
			
			// Target is the next slot after the local current time, taken from
			// ExhibitionTimeSlots; the countdown also receives this screen as its UpdateScreen.
			m_countDownText.TargetTime = ExhibitionTimeSlots.Instance.GetNextExhibitionFightTime(DateTime.Now);
			m_countDownText.UpdateScreen = this;
			m_timeText.gameObject.SetActive(true);
			m_countDownText.gameObject.SetActive(true);
		}
	}
	
	public string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}
	
	/// <summary>
	/// Copies the opponent's name, base stat values and the fixed WinReward into a new
	/// QuickFightData. The float BaseValue is cast to int, which truncates toward zero, so 152.9
	/// becomes 152.
	/// </summary>
	private void GenerateExhibitionFightData()
	{
		RobotInfo opponentRobot = ExhibitionFightManager.Instance.ExhibitionOpponentRobot;
		eGenerationType generationType = opponentRobot.GenerationType;

		m_quickFightData = new QuickFightData();
		m_quickFightData.RobotName = opponentRobot.Name;
		m_quickFightData.Health = (int)opponentRobot.Stats.Health.BaseValue;
		m_quickFightData.LightDamage = (int)opponentRobot.Stats.LightDamage.BaseValue;
		m_quickFightData.HeavyDamage = (int)opponentRobot.Stats.HeavyDamage.BaseValue;
		m_quickFightData.Reward = ExhibitionFightManager.WinReward;
	}

	/// <summary>
	/// CloseTheDoor returns how long the door takes to close. Invoke delays LoadGamePlay by that
	/// many seconds, so the scene switch happens only after the door has shut.
	/// </summary>
	private void CloseDoor()
	{
		// Close the door
		float fTimeToCloseDoor = DoorSlider.Instance.CloseTheDoor();
		Invoke("LoadGamePlay", fTimeToCloseDoor);
	}

	/// <summary>
	/// Picks one arena name at random, stores it in LoadLevel.NextLevel and then loads the Loading
	/// scene by name.
	/// </summary>
	private void LoadGamePlay()
	{
		string[] sceneFile = {"grade1_pac_oilrig", 
							  "grade2_isa_fallenstatue",
							  "grade1_apr_templeruins", 
							  "grade1_pac_shipyard",
							  "grade1_isa_junkyard",
							  "grade1_apr_chinastreet", 
							  "christmas_arena" };

		// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to 6
		// and every entry of the seven-name array can be chosen.
		LoadLevel.NextLevel = sceneFile[UnityEngine.Random.Range(0, sceneFile.Length)];
		
		Application.LoadLevel("Loading");
	}

	#endregion
	
	#region Functions

	/// <summary>
	/// Fills the title and reward, then the two robot cards. The card setters return the RobotInfo
	/// kept in m_playerRobot and m_opponentRobot. SetDifficultyLevel must come after them because
	/// it reads both.
	/// </summary>
	private void ShowFightInfo()
	{
		SetFightCategory();
		SetGoldReward();

		m_playerRobot = m_playerData.SetPlayerRobotData(ExhibitionFightManager.Instance.ExhibitionPlayerRobot);
		m_opponentRobot = m_opponentData.SetOpponentRobotData(ExhibitionFightManager.Instance.ExhibitionOpponentRobot);
	
		SetDifficultyLevel();
		
		defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(DefaultFightDelegate);
	}

	/// <summary>
	/// The research bonus is the reward times the summed COINS card bonus from SupportCardManager,
	/// floored. For a 500 reward and a 0.1 bonus it is 50, shown as " +50".
	/// </summary>
	private void SetGoldReward()
	{
		int researchBonus = Mathf.FloorToInt(m_quickFightData.Reward * 
		                                     SupportCardManager.Instance.GetAllCardsBonus(string.Empty, 
		                                                                                  eCardCategory.COINS));
		
		// The amount is grouped in thousands after the ∞ prefix, so 12500 shows as 12,500.
		m_fightWinReward.Text = "∞ " + m_quickFightData.Reward.ToString("###,###,###");
		
		// A custom format made only of # digits prints nothing for zero, so the zero case uses "
		// +0" to keep a figure visible.
		if(researchBonus == 0)
		{
			m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString(" +0") + "~";	
		}
		else
		{
			m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString(" +###,###,###") + "~";
		}
	}
	
	private void SetOwnerNames()
	{
		string playerName = FacebookScript.Instance.GetPlayerName();
		if (string.IsNullOrEmpty(playerName))
		{
			playerName = CustomGCManager.GetGCUserName();
			if (string.IsNullOrEmpty(playerName))
			{
				playerName = GetTextById("guest_name");
			}
		} 
	}

	private void SetFightCategory()
	{
		m_fightTitle.Text = GetTextById("exhibition_fight_text").ToUpper();
	}
	
	/// <summary>
	/// Starts from the player's stat rating and adds a tenth of the current value of each stat
	/// whose buff is equipped, so an equipped health buff on a robot with 2000 health adds 200. The
	/// opponent rating comes from its card. The difference, opponent minus player, is then banded
	/// relative to the opponent rating.
	/// </summary>
	private void SetDifficultyLevel()
	{
		float playerRating = m_playerRobot.Stats.Rating;
		
		// Buff Calculation.
		if(BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped)
		{
			playerRating += (m_playerRobot.Stats.Health.CurrentValue / 10.0f); // Buff
        }

		if(BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped)
		{
			playerRating += (m_playerRobot.Stats.LightDamage.CurrentValue / 10.0f); // Buff
        }

		if(BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped)
		{
			playerRating += (m_playerRobot.Stats.HeavyDamage.CurrentValue / 10.0f); // Buff
        }

		float opponentRating = m_opponentData.GetRobotRating();
		
		float supportCardBonus = 0.0f;	// Support card bonus will be set to 0 because of playtest evaluation
		if(supportCardBonus != 0)
		{
			playerRating += (m_playerRobot.Stats.LightDamage.CurrentValue * supportCardBonus);
			playerRating += (m_playerRobot.Stats.HeavyDamage.CurrentValue * supportCardBonus);
		}
		
		supportCardBonus = 0.0f;	// Support card bonus will be set to 0 because of playtest evaluation
		if(supportCardBonus != 0)
		{
			opponentRating += (m_opponentRobot.Stats.LightDamage.CurrentValue * supportCardBonus);
			opponentRating += (m_opponentRobot.Stats.HeavyDamage.CurrentValue * supportCardBonus);
		}
		
		// Worked with an opponent rating of 1000: a player at 1100 gives -100, below -50, so EASY;
		// 900 gives 100, inside [-50, 200), so MEDIUM; 700 gives 300, inside [200, 450), so HARD;
		// 500 gives 500 and falls to EXTREME.
		float difference = opponentRating - playerRating;
		
		// Each band sets the bar in quarter steps from 0.25 to 1.00, a colour from green through
		// yellow and orange to red, the matching localized text, and m_eDifficulty.
		if(difference < opponentRating * -0.05f)
		{
			m_difficultyBar.Value = 0.25f;
			m_difficultyBar.SetColor(new Color(0.0f, 1.0f, 0.0f, 1.0f));
			m_difficultyText.Text = GetTextById("difficulty_easy");
			m_eDifficulty = eDifficulty.EASY;
		}
		else if(difference >= opponentRating * -0.05f && difference < opponentRating * 0.20f)
		{
			m_difficultyBar.Value = 0.50f;
			m_difficultyBar.SetColor(new Color(1.0f, 1.0f, 0.0f, 1.0f));
			m_difficultyText.Text = GetTextById("difficulty_medium");
			m_eDifficulty = eDifficulty.MEDIUM;
		}
		else if(difference >= opponentRating * 0.20f && difference < opponentRating * 0.45f)
		{
			m_difficultyBar.Value = 0.75f;
			m_difficultyBar.SetColor(new Color(1.0f, 0.49f, 0.0f, 1.0f));
			m_difficultyText.Text = GetTextById("difficulty_hard");
			m_eDifficulty = eDifficulty.HARD;
		}
		else
		{
			m_difficultyBar.Value = 1.00f;
			m_difficultyBar.SetColor(new Color(1.0f, 0.0f, 0.0f, 1.0f));
			m_difficultyText.Text = GetTextById("difficulty_extreme");
			m_eDifficulty = eDifficulty.EXTREME;
		}
	}

	/// <summary>
	/// Shared refresh for UpdateScreen and the three buff handlers. It redraws the buff widgets,
	/// updates the player card's rating and recomputes the gauge, so equipping or removing a buff
	/// changes the shown difficulty at once.
	/// </summary>
	private void SetBuffStatus()
	{
		SetHealthStatus();
		SetLightAttackStatus();
		SetHeavyAttackStatus();
		
		m_playerData.UpdatePlayerRating(ExhibitionFightManager.Instance.ExhibitionPlayerRobot);
		SetDifficultyLevel();
	}
	
	/// <summary>
	/// The count text is always written. The switch then shows only the buy button for Buy, the
	/// equipped marker and count for Equipped, and only the count for NotEquipped. Any other status
	/// leaves the widgets as they were.
	/// </summary>
	private void SetHealthStatus()
	{
		m_numHealthBuff.Text = BuffManager.Instance.NumberHealthBuff.ToString();
		
		switch(BuffManager.Instance.HealthBuffStatus)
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
	/// Same pattern as the health version, driven by the light attack count and status.
	/// </summary>
	private void SetLightAttackStatus()
	{
		m_numLightAttackBuff.Text = BuffManager.Instance.NumberLightAttackBuff.ToString();
		
		switch(BuffManager.Instance.LightAttackBuffStatus)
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
	/// Same pattern as the health version, driven by the heavy attack count and status.
	/// </summary>
	private void SetHeavyAttackStatus()
	{
		m_numHeavyAttackBuff.Text = BuffManager.Instance.NumberHeavyAttackBuff.ToString();
		
		switch(BuffManager.Instance.HeavyAttackBuffStatus)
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
	
	#region Button Event Functions
	
	/// <summary>
	/// Plays the exit sound and asks the menu controller to hide the current popup.
	/// </summary>
	private void CloseButtonDelegate(IUIObject obj)
	{
		// Play SFX.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"],
			                      Globals.SFXVol, false, "amtag_SFX");
		}
		
		MenuControllerObject.HidePopupScreen();
	}
	
	private void CloseRobotListDelegate(IUIObject obj)
	{
		// Play SFX.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"],
			                      Globals.SFXVol, false, "amtag_SFX");
		}
		
		m_robotListScreen.SetActive(false);
	}
	
	/// <summary>
	/// Order of work: analytics, sound, fading out any old background music, then writing a
	/// one-against-one KO fight into Globals. The bout is used up and the next slot scheduled at
	/// press time. The door and scene load start only in the fade-in callback.
	/// </summary>
	private void FightButtonDelegate(IUIObject obj)
	{
		// PostCall User Activity - 10.2    L2L3: fight_info_screen  L3L4: fight_button
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2",
		                                            "fight_info_screen", "fight_button", 0);
		
		m_bIsFightButtonPressed = true;
		
		// Play SFX.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"],
			                      Globals.SFXVol, false, "amtag_SFX");
		}
		
		// Clean up any music that was playing before 
		// garage music (shop music or story time music) to not interfere 
		// with garage music.
		if(AudioManager.acBGMusic != null)
		{
			StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name,
			                                             Globals.MusicFadeOutDuration_ExitingFromGarageScene));
		}
		
		Globals.FightType = eFightType.KO;
		Globals.FightTime = -1;
		
		// Both squads are cleared first, so exactly one robot per side goes into the fight.
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(m_playerRobot);
		
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(m_opponentRobot);
		
		// The AI file is chosen from the fight type and Globals.FightDifficuty; the smart level
		// thresholds are fixed at 80 and -80.
		Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType, Globals.FightDifficuty);
		Globals.AIParameters.SmartLevelUpPoints = 80;
		Globals.AIParameters.SmartLevelDownPoints = -80;

		ExhibitionFightManager.Instance.DisableExhibitionFight();
		ExhibitionFightManager.Instance.SetNextExhibitionFightTime();
		
		MenuControllerObject.FadeIn(false, () => {
			CloseDoor();
		});
	}

	private void CantBuyBuff()
	{
		m_healthBuffButton.controlIsEnabled = false;
		m_lightAttackBuffButton.controlIsEnabled = false;
		m_heavyAttackBuffButton.controlIsEnabled = false;
	}
	
	/// <summary>
	/// BuffType is set first because EquipBuff and UnEquipBuff take no buff argument, and the
	/// analytics event reports it too. With at least one health buff owned, the handler toggles
	/// between Equipped and NotEquipped and refreshes. With none, it opens the buy popup instead.
	/// </summary>
	private void HealthBuffButtonDelegate(IUIObject obj)
	{
		// Play SFX.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],
			                      Globals.SFXVol, false, "amtag_SFX");
		}
		
		BuffManager.Instance.BuffType = eBuffType.Health;
		
		// A status of Buy with a positive count matches neither branch and only triggers the
		// refresh.
		if(BuffManager.Instance.NumberHealthBuff > 0)
		{
			if(BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped)
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if(BuffManager.Instance.HealthBuffStatus == eBuffStatus.NotEquipped)
			{
				BuffManager.Instance.EquipBuff();
			}

			SetBuffStatus();
		}
		else
		{
			// Show Buy Buff Popup
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff",
			                                                BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}
	
	/// <summary>
	/// Same flow as the health handler, for the light attack buff count and status.
	/// </summary>
	private void LightAttackBuffButtonDelegate(IUIObject obj)
	{
		// Play SFX.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],
			                      Globals.SFXVol, false, "amtag_SFX");
		}

		BuffManager.Instance.BuffType = eBuffType.LightAttack;
		
		if(BuffManager.Instance.NumberLightAttackBuff > 0)
		{
			if(BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped)
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if(BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.NotEquipped)
			{
				BuffManager.Instance.EquipBuff();
			}

			SetBuffStatus();
		}
		else
		{
			// Show Buy Buff Popup
			
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}
	
	/// <summary>
	/// Same flow as the health handler, for the heavy attack buff count and status.
	/// </summary>
	private void HeavyAttackBuffButtonDelegate(IUIObject obj)
	{
		// Play SFX.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],
			                      Globals.SFXVol, false, "amtag_SFX");
		}

		BuffManager.Instance.BuffType = eBuffType.HeavyAttack;
		
		if(BuffManager.Instance.NumberHeavyAttackBuff > 0)
		{
			if(BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped)
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if(BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.NotEquipped)
			{
				BuffManager.Instance.EquipBuff();
			}

			SetBuffStatus();
		}
		else
		{
			// Show Buy Buff Popup
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}
	
	private void OpenRobotListButtonDelegate(IUIObject obj)
	{
		// Play SFX.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],
			                      Globals.SFXVol, false, "amtag_SFX");
		}
		
		m_robotListScreen.SetActive(true);
	}
	
	/// <summary>
	/// With Globals.CheatEnabled set, tapping the default fight tile goes straight to WinFight;
	/// otherwise it shows the short mode description in a help bubble at the tile.
	/// </summary>
	private void DefaultFightDelegate(IUIObject obj)
	{
		// Play SFX.
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],
			                      Globals.SFXVol, false, "amtag_SFX");
		}
		
		if (Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty,
			                      GetTextById("komode_short_desc"), 4);
		}
	}
	
	/// <summary>
	/// Shows the help text for the band stored by the last SetDifficultyLevel; NONE matches no case
	/// and shows nothing.
	/// </summary>
	private void DifficultyInfoButtonDelegate(IUIObject obj)
	{
		// Play SFX.
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],
			                      Globals.SFXVol, false, "amtag_SFX");
		}
		
		switch(m_eDifficulty)
		{
		case eDifficulty.EASY: 
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
			                      string.Empty, GetTextById("easy_difficulty_info"), 4);
			break;
		case eDifficulty.MEDIUM: 
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
			                      string.Empty, GetTextById("medium_difficulty_info"), 4);
			break;
		case eDifficulty.HARD: 
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
			                      string.Empty, GetTextById("hard_difficulty_info"), 4);
			break;
		case eDifficulty.EXTREME: 
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
			                      string.Empty, GetTextById("extreme_difficulty_info"), 4);
			break;
		}
	}
	#region 3D Robot Functions

	/// <summary>
	/// Setting a GameObject's layer does not change its children, so the method recurses through
	/// every child of the hierarchy.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach(Transform child in trans)
		{
			ChangeLayersRecursively(child, layerName);
		}
	}

	/// <summary>
	/// Destroys only the first child of the preview root; Unity's Destroy takes effect at the end
	/// of the current frame.
	/// </summary>
	private void DeleteMyRobot()
	{
		if(m_robotParent.childCount > 0)
		{
			Destroy(m_robotParent.GetChild(0).gameObject);
		}
	}

	private void DeleteOpponentRobot()
	{
		if(m_oppRobotParent.childCount > 0)
		{
			Destroy(m_oppRobotParent.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Rebuilds the player preview. It clears the root, instantiates the model from the main
	/// bundle, puts it on the MyRobotInfo layer, parents it at the root's origin turned 135
	/// degrees, scales it, moves the camera, and starts the stylepose clip.
	/// </summary>
	private void LoadMyRobot()
	{
		DeleteMyRobot();

		// Path is robots/<Name>/<Name>, with _lo appended when Globals.IsLDDevice is true.
		string robotName = "robots/" + m_playerRobot.Name + "/" + m_playerRobot.Name;

		#region Load-Optimized
		if(Globals.IsLDDevice == true)
		{
			robotName += "_lo";
		}
		#endregion

		Transform robot = (Transform)Instantiate((Transform)CustomResources.Load(robotName, typeof(Transform),
		                                                                         TorriMexAB.mainBundle));
		
		ChangeLayersRecursively(robot, "MyRobotInfo");
		
		robot.name = m_playerRobot.Name;
		robot.parent = m_robotParent;
		robot.localPosition = Vector3.zero;
		robot.localRotation = Quaternion.Euler(0.0f, 135.0f, 0.0f);
		// Uniform scale: a ScaleMultipler of 1.2 gives (1.2, 1.2, 1.2).
		robot.localScale = m_playerRobot.ScaleMultipler * Vector3.one;
		
		// Camera
		Transform cameraNode = Utility.FindTransform(robot, "camera_node");
		// The camera goes to the model's camera_node and is then offset 0.1 along x and 2.5 along
		// negative z; the opponent's camera uses positive z instead.
		m_myRobotCamera.position = cameraNode.position;
		m_myRobotCamera.position += new Vector3(0.1f, 0.0f, -2.5f);

		// Play Style Pose Test
		string styleClipName = "stylepose";
		Animation robotAnim = robot.GetComponent<Animation>();
		// A missing Animation component is added so AddClip and Play below have one to use; those
		// calls fetch the component again instead of using robotAnim, which would still be null.
		if(robotAnim == null)
		{
			robot.gameObject.AddComponent<Animation>();
		}
		
		// The clip path is built from StateManagerDataName rather than Name, as
		// robots/<data>/animation/<data>@stylepose.
		AnimationClip robotAnimClip = (AnimationClip)CustomResources.Load("robots/" + m_playerRobot.StateManagerDataName + "/animation/" + 
										m_playerRobot.StateManagerDataName + "@" + styleClipName, typeof(AnimationClip),
		                                                               TorriMexAB.mainBundle);
		robot.GetComponent<Animation>().AddClip(robotAnimClip, styleClipName);
		robot.GetComponent<Animation>().Play(styleClipName);

		MeshRenderer[] rendererObj = robot.GetComponentsInChildren<MeshRenderer> ();
		for(int i = 0; i < rendererObj.Length; i++)
		{
			rendererObj [i].useLightProbes = true;
		}
		
		// Hides the object named boss inside the player's model; the opponent loader has no such
		// step.
		Utility.DisableObjectWithName(robot, "boss");
	}

	/// <summary>
	/// Mirror of LoadMyRobot for the opponent, using the OpponentInfo layer, a 40 degree turn and a
	/// camera offset of 2.5 along positive z.
	/// </summary>
	private void LoadOpponentRobot()
	{
		DeleteOpponentRobot();

		string robotName = "robots/" + m_opponentRobot.Name + "/" + m_opponentRobot.Name;

		#region Load-Optimized
		if(Globals.IsLDDevice == true)
		{
			robotName += "_lo";
		}
		#endregion

		Transform robot = (Transform)Instantiate((Transform)CustomResources.Load(robotName, typeof(Transform),
		                                                                         TorriMexAB.mainBundle));
		
		ChangeLayersRecursively(robot, "OpponentInfo");
		
		robot.name = m_opponentRobot.Name;
		robot.parent = m_oppRobotParent;
		robot.localPosition = Vector3.zero;
		robot.localRotation = Quaternion.Euler(0.0f, 40.0f, 0.0f);
		robot.localScale = m_opponentRobot.ScaleMultipler * Vector3.one;
		
		// Camera
		Transform cameraNode = Utility.FindTransform(robot, "camera_node");
		m_opponentRobotCamera.position = cameraNode.position;
		m_opponentRobotCamera.position += new Vector3(0.1f, 0.0f, 2.5f);

		// Play Style Pose Test
		string styleClipName = "stylepose";
		Animation robotAnim = robot.GetComponent<Animation>();
		if(robotAnim == null)
		{
			robot.gameObject.AddComponent<Animation>();
		}
		
		AnimationClip robotAnimClip = (AnimationClip)CustomResources.Load("robots/" + m_opponentRobot.StateManagerDataName + "/animation/" + 
                                        m_opponentRobot.StateManagerDataName + "@" + styleClipName, typeof(AnimationClip),
		                                                               TorriMexAB.mainBundle);
		robot.GetComponent<Animation>().AddClip(robotAnimClip, styleClipName);
		robot.GetComponent<Animation>().Play(styleClipName);
		
		MeshRenderer[] rendererObj = robot.GetComponentsInChildren<MeshRenderer> ();
		for(int i = 0; i < rendererObj.Length; i++)
		{
			rendererObj [i].useLightProbes = true;
		}
	}

	#endregion
	
	// Easter Hijack Fight Win.
	private void WinFight()
	{
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(m_opponentRobot);
		
		Globals.FightResult = eFightResult.WIN;
		Globals.WinStarCount = 3;
		
		MenuControllerObject.ShowMenuScreen("ExhibitionFightResultScreen");
	}
	
	#endregion
}
