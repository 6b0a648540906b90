/*
 * Drives the pre-fight popup for one event fight: it fills the fight-type badge, title, gold
 * reward, research bonus and difficulty meter from the current event entry, and puts the player's
 * and opponent's robots on 3D stages seen by two dedicated cameras. The three buff toggles, the
 * robot list and the opponent list all feed back into SetDifficultyLevel, so the difficulty meter
 * follows every change. The fight button copies the fight setup into Globals, takes one unit of
 * energy, reschedules the battery-full notification and starts the fade, door and scene-load
 * chain. GetAllHandler must run (from Awake) before ShowScreen, because every other method uses
 * the cached references and the two RobotDataFightInfo cards it builds.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventFightInfoPopupScreen : PopupBase, IMenuScreen
{
	GameObject defaultFightPrefab;
	GameObject roundFightPrefab;
	GameObject surviveFightPrefab;
	GameObject timeFightPrefab;
	GameObject bossFightPrefab;
	GameObject robotCardPrefab;
	
	UIButton m_trans;
	UIButton m_closeButton;
	UIButton m_fightButton;
	
	UIButton m_healthBuffButton;
	UIButton m_lightAttackBuffButton;
	UIButton m_heavyAttackBuffButton;
	
	UIButton m_buyHealthBuffButton;
	UIButton m_buyLightAttackBuffButton;
	UIButton m_buyHeavyAttackBuffButton;
	
	UIButton m_equippedHealthBuffButton;
	UIButton m_equippedLightAttackBuffButton;
	UIButton m_equippedHeavyAttackBuffButton;
	
	UIButton m_numHealthBuffButton;
	UIButton m_numLightAttackBuffButton;
	UIButton m_numHeavyAttackBuffButton;
	
	UIButton m_robotListTrans;
	UIButton m_openRobotListButton;
	
	UIButton m_opponentRobotListTrans;
	UIButton m_openOpponentRobotListButton;
	
	SpriteText m_numHealthBuff;
	SpriteText m_numLightAttackBuff;
	SpriteText m_numHeavyAttackBuff;
	
	SpriteText m_fightTitle;
	SpriteText m_fightWinReward;
	SpriteText m_researchBonus;
	SpriteText m_difficultyText;
	UIButton m_difficltyInfoButton;
	SpriteText m_fightDesc;
	
	UIProgressBar m_difficultyBar;
	UIScrollList m_robotScrollList;
	UIScrollList m_oppRobotsScrollList;
	
	/// <summary>
	/// Card wrappers around the player and opponent panels; they are created once in GetAllHandler
	/// and refilled whenever the robot choice changes.
	/// </summary>
	RobotDataFightInfo	m_playerData;
	RobotDataFightInfo	m_opponentData;
	/// <summary>
	/// Opponent taken from the event entry by ShowFightInfo, or picked from the opponent list;
	/// LoadOpponentRobot, SetDifficultyLevel and the fight setup all read it.
	/// </summary>
	float m_OpponentRating;
	GameObject			m_robotListScreen;
	GameObject			m_oppRobotListScreen;
	RobotInfo			m_opponentRobot;
	/// <summary>
	/// Blocks a second fight start while the fade and door sequence runs; only ShowScreen clears
	/// it.
	/// </summary>
	bool				m_bIsFightButtonPressed;
	/// <summary>
	/// Last band chosen by SetDifficultyLevel; DifficultyInfoButtonDelegate picks its help text
	/// from this.
	/// </summary>
	eDifficulty			m_eDifficulty;
	/// <summary>
	/// Empty holders in the 3D scene for the spawned robot models; each holds the current model as
	/// child 0.
	/// </summary>
	Transform			m_robotParent;
	Transform			m_oppRobotParent;
	Transform			m_myRobotCamera;
	Transform			m_opponentRobotCamera;
	
	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
		// While the selected robot is recharging, the card's energy readout is refreshed only on
		// the frame where the span returned by UpdateEnergyBar reaches zero or below, not every
		// frame.
		if(!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
		{
			if(UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar().TotalSeconds <= 0)
			{
				m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			}	
		}
	}
	
	/// <summary>
	/// Caches every widget by its fixed hierarchy path and wires the button delegates, so renaming
	/// a node in the popup prefab breaks the matching Find here with a null reference. The 3D
	/// holders and cameras come from scene-wide GameObject.Find on "3DRobotInfo" and "3DRobotCam",
	/// so those objects must already exist in the scene when Awake runs.
	/// </summary>
	public void GetAllHandler()
	{
		base.GetAllHandler();
		defaultFightPrefab = transform.Find("fightinfo/fightType/default_fight").gameObject;
		roundFightPrefab = transform.Find("fightinfo/fightType/round_fight").gameObject;
		surviveFightPrefab = transform.Find("fightinfo/fightType/survival_fight").gameObject;
		timeFightPrefab = transform.Find("fightinfo/fightType/timebased_fight").gameObject;
		bossFightPrefab = transform.Find ("fightinfo/fightType/boss_fight").gameObject;
		// The card prefab is only loaded here; CreateCard and CreateOpponentCard make every list
		// entry from it.
		robotCardPrefab = Resources.Load("menu_prefabs/RobotFightCard") as GameObject;
		
		m_trans = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();		
		m_closeButton = transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>();
		m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();
		
		// The semi-transparent backgrounds of the two list overlays are buttons too, so tapping
		// outside a list closes it.
		m_robotListTrans = transform.Find("fightinfo/robot_list_screen/trans").GetComponent<UIButton>();
		m_openRobotListButton = transform.Find("fightinfo/panel_1/robotlist_button").GetComponent<UIButton>();
		
		m_opponentRobotListTrans = transform.Find("fightinfo/opponent_list_screen/trans").GetComponent<UIButton>();
		m_openOpponentRobotListButton = transform.Find("fightinfo/panel_1/opponentRobotlist_button").GetComponent<UIButton>();
		
		
		m_healthBuffButton = transform.Find("fightinfo/panel_2/buff_health").GetComponent<UIButton>();
		m_buyHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_buy").GetComponent<UIButton>();
		m_equippedHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_equipped").GetComponent<UIButton>();
		m_numHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_num_holder").GetComponent<UIButton>();
		// Each buff count label is a child of its count holder button, so hiding the holder in the
		// Set*Status methods hides the number as well.
		m_numHealthBuff = m_numHealthBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();
		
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
		m_fightDesc = transform.Find ("fightinfo/fight_desc").GetComponent<SpriteText>();
		
		m_robotListScreen = transform.Find("fightinfo/robot_list_screen").gameObject;
		m_oppRobotListScreen = transform.Find("fightinfo/opponent_list_screen").gameObject;
		
		m_robotScrollList = m_robotListScreen.transform.Find("robot_list").GetComponent<UIScrollList>();
		m_oppRobotsScrollList = m_oppRobotListScreen.transform.Find("robot_list").GetComponent<UIScrollList>();
		
		Transform playerData = transform.Find("fightinfo/panel_1/player_card");
		// The flag tells the wrapper which side it fills: true for the player's card, false for
		// the opponent's.
		m_playerData = new RobotDataFightInfo(playerData, true);
		Transform opponentData = transform.Find("fightinfo/panel_1/opponent_card");
		m_opponentData = new RobotDataFightInfo(opponentData, false);
		
		Transform bot3DInfo = GameObject.Find("3DRobotInfo").transform;
		m_robotParent = bot3DInfo.Find("robot").transform;
		m_oppRobotParent = bot3DInfo.Find("opponent_robot").transform;
		
		Transform bot3DCam = GameObject.Find("3DRobotCam").transform;
		m_myRobotCamera = bot3DCam.Find("MyRobotCamera").transform;
		m_opponentRobotCamera = bot3DCam.Find("OpponentCamera").transform;
		

		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_robotListTrans.SetValueChangedDelegate(CloseRobotListDelegate);
		m_opponentRobotListTrans.SetValueChangedDelegate(CloseOpponentRobotListDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_fightButton.SetValueChangedDelegate(FightButtonDelegate);
		
		m_healthBuffButton.SetValueChangedDelegate(HealthBuffButtonDelegate);
		m_lightAttackBuffButton.SetValueChangedDelegate(LightAttackBuffButtonDelegate);
		m_heavyAttackBuffButton.SetValueChangedDelegate(HeavyAttackBuffButtonDelegate);
		
		m_openRobotListButton.SetValueChangedDelegate(OpenRobotListButtonDelegate);
		m_openOpponentRobotListButton.SetValueChangedDelegate(OpenOpponenetRobotListButtonDelegate);
		
		// The opponent-list picker is reachable only when cheats are enabled; otherwise its button
		// stays hidden for the life of the popup.
		if(!Globals.CheatEnabled)
		{
			m_openOpponentRobotListButton.gameObject.SetActive(false);
		}
		
		
		m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);
	}
	
	/// <summary>
	/// Runs each time the popup opens. Order matters: ShowFightInfo sets m_opponentRobot before
	/// LoadOpponentRobot reads it, and UpdateScreen runs last so the difficulty meter is worked out
	/// again with the current buff states.
	/// </summary>
	public void ShowScreen(bool immidiate = false)
	{
        base.ShowScreen(immidiate);
		if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict["_UI_VERSUS"], 0.6f, Globals.SFXVol, "amtag_SFX");
        }
		
		// Re-arms the fight button and closes any list overlay left open from the previous
		// showing.
		m_bIsFightButtonPressed = false;
		m_robotListScreen.SetActive(false);
		m_oppRobotListScreen.SetActive(false);
	
		ShowFightInfo();
		LoadMyRobot();
		LoadOpponentRobot();
		// With one owned robot or none there is nothing to switch to, so the robot-list button is
		// hidden; for example, two owned robots show it.
		if(UserData.Instance.OwnedRobots.Count <= 1)
		{
			m_openRobotListButton.gameObject.SetActive(false);
		}
		else
		{
			m_openRobotListButton.gameObject.SetActive(true);
		}
		
		UpdateScreen();
	}
	
	/// <summary>
	/// Destroys both 3D robot models so they do not stay in the shared 3D scene, then brings back
	/// the user data screen; it always reports true.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		
		DeleteMyRobot();
		DeleteOpponentRobot();
		MenuControllerObject.UserDataScreenObject.ShowScreen(false);
		
		return true;
	}
	
	/// <summary>
	/// Called from ShowScreen, and available for other screens to call after a buff purchase, so
	/// the buff panel and the difficulty meter reflect the BuffManager state.
	/// </summary>
	public void UpdateScreen()
	{
		base.UpdateScreen();
		SetBuffStatus();
	}
	
	/// <summary>
	/// No back target is given; the base call runs, then an empty name is returned.
	/// </summary>
	public string BackScreenName()
	{
        base.BackScreenName();
		
		return string.Empty;
	}
	
	/// <summary>
	/// The door close returns its animation length in seconds, and the scene load is delayed by
	/// exactly that long so the door finishes covering the screen before the level changes.
	/// </summary>
	private void CloseDoor()
	{
        float duration = DoorSlider.Instance.CloseTheDoor();

        Invoke("LoadGamePlay", duration);    
	}
	
	/// <summary>
	/// The event list is zero-based while CurrentEventFightLevel counts from 1, so level 1 reads
	/// entry 0. The arena is handed over through LoadLevel.NextLevel, and the "Loading" scene then
	/// leads on to it.
	/// </summary>
	private void LoadGamePlay()
	{
		LoadLevel.NextLevel = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].Arena;
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Rebuilds the player's robot list from scratch on every open: it clears the old cards first,
	/// then puts the selected robot's card on top and follows it with the owned robots in the order
	/// OwnedRobotWithSorting gives.
	/// </summary>
	private void InitRobotScrollList()
	{
		m_robotScrollList.ClearList(true);
		CreateCard(UserData.Instance.SelectedRobotName);
		List <RobotRatingStruct> robotList = new List<RobotRatingStruct>();
		UserData.Instance.OwnedRobotWithSorting(out robotList);
		for(int i = 0; i < robotList.Count; i++)
		{
			CreateCard(robotList[i].RobotName);
		}
	}
	
	/// <summary>
	/// The card's first child is the card root used by RobotDataFightInfo, and its card_holder
	/// button carries the select delegate; the card shows the named robot as a fresh PlayerRobot
	/// built from that name.
	/// </summary>
	private void CreateCard(string robotName)
	{
		GameObject card = Instantiate(robotCardPrefab) as GameObject;
		
		m_robotScrollList.AddItem(card);
		m_robotScrollList.PositionItems();
		
		UIButton cardButton = card.transform.Find("Robot_card/card_holder").GetComponent<UIButton>();
		cardButton.SetValueChangedDelegate(SelectRobotDelegate);
		
		RobotDataFightInfo playerData = new RobotDataFightInfo(card.transform.GetChild (0), true);
		playerData.SetPlayerRobotData(new PlayerRobot(robotName, false));
	}
	
	private void InitOpponentRobotScrollList()
	{
		if(m_oppRobotsScrollList.Count <= 0)
		{
			CreateOpponentCard(m_opponentRobot.Name);
			List<string> robotList = new List<string>();
			robotList.AddRange(RobotDataReader.Instance.GetRobotsList(eTierType.TIER_I));
			robotList.AddRange(RobotDataReader.Instance.GetRobotsList(eTierType.TIER_II));
			robotList.AddRange(RobotDataReader.Instance.GetRobotsList(eTierType.TIER_III));
			robotList.AddRange(RobotDataReader.Instance.GetRobotsList(eTierType.TIER_IV));
			for(int i = 0; i < robotList.Count; i++)
			{
				CreateOpponentCard(robotList[i]);
			}
		}
	}
	
	private void CreateOpponentCard(string robotName)
	{
		GameObject card = Instantiate(robotCardPrefab) as GameObject;
		
		m_oppRobotsScrollList.AddItem(card);
		m_oppRobotsScrollList.PositionItems();
		
		UIButton cardButton = card.transform.Find("Robot_card/card_holder").GetComponent<UIButton>();
		cardButton.SetValueChangedDelegate(SelectOpponentRobotDelegate);
		
		RobotDataFightInfo opponentData = new RobotDataFightInfo(card.transform.GetChild (0), true);
		opponentData.SetOpponentRobotData(new RobotInfo(robotName));
	}
	
	/// <summary>
	/// Fills the static fight information. The opponent card both displays the event opponent for
	/// the current level and returns it, which is how m_opponentRobot gets set before
	/// SetDifficultyLevel compares ratings.
	/// </summary>
	private void ShowFightInfo()
	{
		SetFightType();
		SetFightCategory();
		SetGoldReward();
	
		m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
		m_opponentRobot = m_opponentData.SetEventOpponentRobotData(EventManager.Instance.CurrentEventFightLevel - 1);
		SetDifficultyLevel();
	}
	
	/// <summary>
	/// Gold is shown with group separators, and the research bonus is the reward times the combined
	/// coin bonus of the support cards, rounded down. For example, a reward of 1500 with a bonus of
	/// 0.1 gives 150 and shows " +150", while a reward of 10 with 0.05 gives 0.5, which floors to
	/// 0.
	/// </summary>
	private void SetGoldReward()
	{
		int fightReward = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].FightWinReward;
		int researchCardBonus = Mathf.FloorToInt(fightReward * SupportCardManager.Instance.GetAllCardsBonus("", eCardCategory.COINS));
		
		m_fightWinReward.Text = "∞ " + fightReward.ToString("###,###,###");
		
		// A "###,###,###" format turns zero into an empty string, so a zero bonus uses " +0" to
		// still show a number.
		if(researchCardBonus == 0)
		{
			m_researchBonus.Text = Globals.ResearchBonusColor +  researchCardBonus.ToString(" +0") + "~";
		}
		else
		{
			m_researchBonus.Text = Globals.ResearchBonusColor + researchCardBonus.ToString (" +###,###,###") + "~";
		}
	}
	
	private void SetOwnerNames()
	{
		string playerName = FacebookScript.Instance.GetPlayerName();
		if(string.IsNullOrEmpty(playerName))
		{
			playerName = CustomGCManager.GetGCUserName();
			if(string.IsNullOrEmpty (playerName))
			{
				playerName = GetTextById("guest_name");
			}
		}
	}
	
	/// <summary>
	/// Exactly one fight-type badge is left active, and its help delegate is wired here instead of
	/// in GetAllHandler because the badge depends on the event entry. For each case, the
	/// description text and the badge's tap behaviour must be kept in step.
	/// </summary>
	private void SetFightType()
	{
		eFightType fightType = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].FightType;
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
		// The boss badge is the only one whose look changes per fight: its main texture and its
		// "_AlphaTex" mask are loaded from Resources under "boss/other/" using the entry's
		// BossName and BossName + "_Alpha".
		case eFightType.BOSS:
			defaultFightPrefab.SetActive(false);
			roundFightPrefab.SetActive (false);
			surviveFightPrefab.SetActive (false);
			timeFightPrefab.SetActive (false);
			bossFightPrefab.SetActive (true);
			m_fightDesc.Text = GetTextById("roundmode_short_desc");
			
			string bossName = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].BossName;
			bossFightPrefab.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/other/" + bossName) as Texture;
			bossFightPrefab.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("boss/other/" + bossName + "_Alpha") as Texture);
			bossFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
			break;
		}
	}

	private void SetFightCategory()
	{
		// The title is the localised label followed by the one-based fight level, for example
		// level 3 gives the label plus " 3".
		m_fightTitle.Text = GetTextById("event_fight_text") + " " + (EventManager.Instance.CurrentEventFightLevel).ToString();
	}

	/// <summary>
	/// Difficulty comes from the gap between the two ratings, measured against the opponent's
	/// rating. Each equipped buff first adds a tenth of the matching stat to the player's rating,
	/// so a health buff with 800 health adds 80. With an opponent rating of 1000: a player at 1100
	/// gives a gap of -100, below -50, so EASY; 1000 gives 0, within [-50, 200), so MEDIUM; 750
	/// gives 250, within [200, 450), so HARD; 500 gives 500, so EXTREME.
	/// </summary>
	private void SetDifficultyLevel()
	{
		float playerRating = UserData.Instance.SelectedRobot.Stats.Rating;
		if(BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped)
		{
			playerRating += UserData.Instance.SelectedRobot.Stats.Health.CurrentValue / 10;
		}
		if(BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped)
		{
			playerRating += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue / 10;
		}
		if(BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped)
		{
			playerRating += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue / 10;
		}
		
		float opponentRating = m_opponentData.GetRobotRating();
		float playerAssistBonus = 0f;
		if (playerAssistBonus != 0)
		{
			playerRating += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue * playerAssistBonus;
			playerRating += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue * playerAssistBonus;
		}
		float oppAssistBonus = 0f;
		if (oppAssistBonus != 0)
		{
			opponentRating += m_opponentRobot.Stats.LightDamage.CurrentValue * oppAssistBonus;
			opponentRating += m_opponentRobot.Stats.HeavyDamage.CurrentValue * oppAssistBonus;
		}
		
		// A positive gap means the opponent is stronger; every band edge scales with the opponent
		// rating, not with the player's.
		float ratingDifference = opponentRating - playerRating;
		
		if(ratingDifference < opponentRating * -0.05f)
		{
			// Each band sets the bar fill, colour, label and m_eDifficulty together; the four
			// fills step from a quarter full for EASY to full for EXTREME.
			m_difficultyBar.Value = 0.25f;
			m_difficultyBar.SetColor(new Color(0f,1f,0f,1f));
			m_difficultyText.Text = GetTextById("difficulty_easy");
			m_eDifficulty = eDifficulty.EASY;
		}
		else if(ratingDifference >= opponentRating * -0.05f && ratingDifference < opponentRating *0.2f)
		{
			m_difficultyBar.Value = 0.5f;
			m_difficultyBar.SetColor(new Color(1f,1f,0f,1f));
			m_difficultyText.Text = GetTextById("difficulty_medium");	
			m_eDifficulty = eDifficulty.MEDIUM;
		}
		else if(ratingDifference >= opponentRating *0.2f && ratingDifference < opponentRating *0.45f)
		{
			m_difficultyBar.Value = 0.75f;
			m_difficultyBar.SetColor(new Color(1f,0.49f,0f,1f));
			m_difficultyText.Text = GetTextById("difficulty_hard");	
			m_eDifficulty = eDifficulty.HARD;
		}
		else
		{
			m_difficultyBar.Value = 1f;
			m_difficultyBar.SetColor(new Color(1f,0f,0f,1f));
			m_difficultyText.Text = GetTextById("difficulty_extreme");	
			m_eDifficulty = eDifficulty.EXTREME;
		}
	}
	
	/// <summary>
	/// Called after every buff toggle and from UpdateScreen. The player card's rating and the
	/// difficulty meter are refreshed after the three badges, because equipped buffs change the
	/// player rating that SetDifficultyLevel uses.
	/// </summary>
	private void SetBuffStatus()
	{
		SetHealthStatus();
		SetLightAttackStatus();
		SetHeavyAttackStatus();
		m_playerData.UpdatePlayerRating(UserData.Instance.SelectedRobot);
		SetDifficultyLevel();
	}
	
	/// <summary>
	/// Maps the buff state to badge visibility: Buy shows only the buy marker, Equipped shows the
	/// equipped marker and the count, and NotEquipped shows only the count. Any other state leaves
	/// the last visibility in place, though the count text is always updated.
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
	
	/// <summary>
	/// Both the close button and the popup's background route here, and HidePopupScreen handles the
	/// teardown through HideScreen.
	/// </summary>
	void CloseButtonDelegate(IUIObject obj)
	{		
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		MenuControllerObject.HidePopupScreen();
	}
	
	void CloseRobotListDelegate(IUIObject obj)
	{		
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
		m_robotListScreen.SetActive(false);
	}
	
	void CloseOpponentRobotListDelegate(IUIObject obj)
	{		
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
		m_oppRobotListScreen.SetActive(false);
	}
	
	/// <summary>
	/// The robot name is read back from the tapped card's "robotname" label, so that label's text
	/// must be the exact robot key that UserData and the resource paths expect. Selecting updates
	/// the global choice, the card, the difficulty and the 3D model.
	/// </summary>
	void SelectRobotDelegate(IUIObject obj)
	{
		string robotName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;
		UserData.Instance.SelectedRobotName = robotName;
		
		m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);

		m_robotListScreen.SetActive(false);		
		SetDifficultyLevel();
		LoadMyRobot();
	}
	
	/// <summary>
	/// Builds a new RobotInfo from the tapped card's label, so the opponent used for the fight, the
	/// difficulty and the 3D model is replaced rather than changed in place.
	/// </summary>
	void SelectOpponentRobotDelegate(IUIObject obj)
	{
		string robotName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;
		m_opponentRobot = new RobotInfo(robotName);
		m_opponentData.SetOpponentRobotData(m_opponentRobot);
		
		m_oppRobotListScreen.SetActive(false);
		
		SetDifficultyLevel();
		LoadOpponentRobot();
	}
	
	/// <summary>
	/// An out-of-energy robot gets the refill popup instead and the click guard is left untouched,
	/// so the player can try again after refilling. Otherwise the first press commits the fight and
	/// every later press is ignored until ShowScreen runs again.
	/// </summary>
	void FightButtonDelegate(IUIObject obj)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "fight_info_screen", "fight_button", 0);
		if(UserData.Instance.SelectedRobot.RobotEnergy.IsRobotOutOfEnergy)
		{
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            }
			MenuControllerObject.ShowMiniPopupScreen("EnergyRefillPopUp");
		}
		else if(!m_bIsFightButtonPressed)
		{
			m_bIsFightButtonPressed = true;
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"], Globals.SFXVol, false, "amtag_SFX");
            }
			
			if(AudioManager.acBGMusic != null)
			{
			   StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene));
			}
			
			// All fight settings go through Globals, because this screen is gone once the next
			// scene loads. The squads are cleared first so that only this pairing is passed on,
			// and the AI file is chosen from the fight type and the difficulty already stored in
			// Globals, not from m_eDifficulty.
			Globals.FightType = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].FightType;
			Globals.FightTime = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].FightTime;
			Globals.PlayerSquad.Clear ();
			Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
			
			Globals.OpponentSquad.Clear ();
			Globals.OpponentSquad.Add (m_opponentRobot);
			Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType, Globals.FightDifficuty);
			Globals.AIParameters.SmartLevelUpPoints = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].SmartLevelUpPoints;
			Globals.AIParameters.SmartLevelDownPoints = EventManager.Instance.CurrentEventDataList[EventManager.Instance.CurrentEventFightLevel - 1].SmartLevelDownPoints;
					
			// The fade starts the door sequence only when it finishes; the energy and notification
			// steps below run right away in this same call.
			MenuControllerObject.FadeIn(false, () => CloseDoor());
			
			// One unit of energy is spent per fight start, and the card shows the new value at
			// once.
			UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
			m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			
			// A robot that is still full after the cost needs no reminder. Otherwise any pending
			// reminder for this robot is removed before a new one is scheduled, so each robot
			// keeps at most one, set to fire when its battery is due to be full again.
			if(!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
			{
				string key = "robot_battery_full_for_" + UserData.Instance.SelectedRobotName;
				CustomLocalNotificationManager.RemoveNotification (key);
				
				
				System.DateTime triggerTime = System.DateTime.Now.AddSeconds (UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull);
				string content = string.Format (MenuBaseScreen.GetTextByTextID ("robot_battery_full"), MenuBaseScreen.GetTextByTextID ("robot_name_" + UserData.Instance.SelectedRobotName));
				CustomLocalNotificationManager.ScheduleLocalNotification (key, content, triggerTime, "ironkill_notification_sound", 1, "noimage", true);
			}
		}
	}
	
	void HealthBuffButtonDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		// BuffType has to be set first, because EquipBuff and UnEquipBuff take no argument, and
		// the buy popup opened below runs with the same setting.
		BuffManager.Instance.BuffType = eBuffType.Health;
		// Owning at least one buff switches the toggle between equipped and not equipped; a Buy
		// state with a positive count changes nothing but still refreshes the panel. With no buffs
		// left, the purchase popup opens and an analytics view event is sent.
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
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}
	
	void LightAttackBuffButtonDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		// Same flow as the health buff, applied to the light attack buff.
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
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}
	
	void HeavyAttackBuffButtonDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		// Same flow as the health buff, applied to the heavy attack buff.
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
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}
	
	/// <summary>
	/// The list is rebuilt before the overlay is shown, and the items are placed again after
	/// activation so that their layout matches the now-visible list.
	/// </summary>
	private void OpenRobotListButtonDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		InitRobotScrollList();
		m_robotListScreen.SetActive(true);
		m_robotScrollList.PositionItems();
	}
	
	private void OpenOpponenetRobotListButtonDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		InitOpponentRobotScrollList();
		m_oppRobotListScreen.SetActive(true);
		m_oppRobotsScrollList.PositionItems();
	}
	
	/// <summary>
	/// Tapping a fight-type badge normally shows that mode's description in a help bubble for 4
	/// seconds; in cheat mode the tap instead skips straight to a win.
	/// </summary>
	void DefaultFightDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("komode_short_desc"), 4f);
		}
		
	}
	
	void RoundFightDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("roundmode_short_desc") ,4f);
		}
	}
	
	void SurviveFightDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("survivalmode_short_desc"), 4f);
		}
	}
	
	void TimeFightDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("timemode_short_desc"), 4f);
		}
	}
	
	/// <summary>
	/// Shows the help text for the band last chosen by SetDifficultyLevel, so it always matches the
	/// meter currently shown.
	/// </summary>
	void DifficultyInfoButtonDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
		
		switch(m_eDifficulty)
		{
		case eDifficulty.EASY:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("easy_difficulty_info"), 4f);
			break;
		case eDifficulty.MEDIUM:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("medium_difficulty_info"), 4f);
			break;
		case eDifficulty.HARD:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("hard_difficulty_info"), 4f);
			break;
		case eDifficulty.EXTREME:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("extreme_difficulty_info"), 4f);
			break;
		}
	}
	
	/// <summary>
	/// Every node in the hierarchy needs the layer, not just the root, because each 3D camera is
	/// meant to draw only its own robot's layer; a child left on another layer would not move with
	/// the rest.
	/// </summary>
	void ChangeLayersRecursively(Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		
		foreach(Transform t in trans)
		{
			ChangeLayersRecursively(t, layerName);
		}
	}
	
	/// <summary>
	/// Only the first child is removed; the holder is expected to hold one model at a time, as
	/// LoadMyRobot makes it.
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
	/// Replaces the player's 3D model. It picks the "_lo" prefab on low-detail devices, sets the
	/// "MyRobotInfo" layer, turns the model 135 degrees, scales it by the robot's multiplier, and
	/// points the camera from the model's "camera_node".
	/// </summary>
	void LoadMyRobot()
	{
		DeleteMyRobot();
		
		string prefabFile = "robots/" + UserData.Instance.SelectedRobotName + "/" + UserData.Instance.SelectedRobotName;
		if (Globals.IsLDDevice)
		{
			prefabFile = prefabFile + "_lo";
		}
		Transform robotTrans = Instantiate(CustomResources.Load(prefabFile, typeof(Transform), TorriMexAB.mainBundle)) as Transform;
		ChangeLayersRecursively(robotTrans, "MyRobotInfo");
		robotTrans.name = UserData.Instance.SelectedRobotName;
		robotTrans.parent = m_robotParent;
		robotTrans.localPosition = Vector3.zero;
		robotTrans.localRotation = Quaternion.Euler(0f,135f,0f);
		robotTrans.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;
		Transform cameraNodeTrans = Utility.FindTransform(robotTrans, "camera_node");
		m_myRobotCamera.position = cameraNodeTrans.position;
		// The player camera sits 2.5 units behind the camera node on z, and the opponent camera
		// sits 2.5 units in front of its own, which puts them on opposite sides.
		m_myRobotCamera.position += new Vector3(0.1f, 0f, -2.5f);

		string stylePoseAnimName = "stylepose";
		Animation animationComp = robotTrans.GetComponent<Animation>();

		// Some robot prefabs may lack an Animation component, so one is added before the pose clip
		// is attached and played.
		if(animationComp == null)
		{
			robotTrans.gameObject.AddComponent<Animation>();
		}
		// The pose clip path uses the robot's StateManagerDataName rather than its display name,
		// so robots that share state data also share the same pose clip.
		string animNamePath = "robots/" + UserData.Instance.SelectedRobot.StateManagerDataName + "/animation/" + UserData.Instance.SelectedRobot.StateManagerDataName + "@" + stylePoseAnimName;
		robotTrans.GetComponent<Animation>().AddClip(CustomResources.Load(animNamePath, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip,
                                                                          stylePoseAnimName);
		robotTrans.GetComponent<Animation>().Play(stylePoseAnimName);		
		
		MeshRenderer[] meshRenderers = robotTrans.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < meshRenderers.Length; i++)
		{	
			meshRenderers[i].useLightProbes = true;			
		}
		// Any child named "boss" is disabled on the player's model; the opponent model keeps it.
		Utility.DisableObjectWithName(robotTrans, "boss");
	}
	
	/// <summary>
	/// Mirrors LoadMyRobot for the opponent: it uses m_opponentRobot, the "OpponentInfo" layer, a
	/// 40-degree turn and the opposite camera offset. It must run after m_opponentRobot is set.
	/// </summary>
	void LoadOpponentRobot()
	{
		DeleteOpponentRobot();
		string robotName = m_opponentRobot.Name;
		string prefabFile = "robots/" + robotName + "/" + robotName;
		if (Globals.IsLDDevice)
        {
	        prefabFile = prefabFile + "_lo";
		}
		Transform robotTrans = Instantiate(CustomResources.Load(prefabFile, typeof(Transform), TorriMexAB.mainBundle)) as Transform;
		ChangeLayersRecursively(robotTrans, "OpponentInfo");
		robotTrans.name = robotName;
		robotTrans.parent = m_oppRobotParent;
		robotTrans.localPosition = Vector3.zero;
		robotTrans.localRotation = Quaternion.Euler(0f,40f,0f);
		robotTrans.localScale = m_opponentRobot.ScaleMultipler * Vector3.one;
		Transform cameraNodeTrans = Utility.FindTransform(robotTrans, "camera_node");
		m_opponentRobotCamera.position = cameraNodeTrans.position;
		m_opponentRobotCamera.position += new Vector3(0.1f, 0f, 2.5f);
		
		
		string stylePoseAnimName = "stylepose";
		Animation animationComp = robotTrans.GetComponent<Animation>();
		if(animationComp == null)
		{
			robotTrans.gameObject.AddComponent<Animation>();
		}
		
		string animNamePath = "robots/" + m_opponentRobot.StateManagerDataName + "/animation/" + m_opponentRobot.StateManagerDataName + "@" + stylePoseAnimName;
		robotTrans.GetComponent<Animation>().AddClip(CustomResources.Load(animNamePath, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip,stylePoseAnimName);
		robotTrans.GetComponent<Animation>().Play(stylePoseAnimName);	
		
		
		MeshRenderer[] meshRenderers = robotTrans.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < meshRenderers.Length; i++)
		{	
			meshRenderers[i].useLightProbes = true;
		}
	}
	
	/// <summary>
	/// Cheat-only shortcut: it records a three-star win with the current pairing and opens the
	/// event result screen without loading the arena.
	/// </summary>
	private void WinFight()
	{
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(m_opponentRobot);
		Globals.FightResult = eFightResult.WIN;
		Globals.WinStarCount = 3;
		MenuControllerObject.ShowMenuScreen("EventFightResultScreen");
	}
	
	/// <summary>
	/// Refreshes the player card with the robot's current energy value.
	/// </summary>
	public void GiveFullEnergyToPlayer()
	{
		m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
	}
	
	public void GiveEnergyToPlayer()
	{
		// Shows one unit more than the robot's CurrentEnergy on the player card.
		m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.CurrentEnergy + 1);
	}
	
}
