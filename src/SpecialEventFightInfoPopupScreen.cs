/*
 * Drives the pre-fight popup for the current special-event fight: it reads that fight's entry from
 * SpecialEventManager, fills in the type icon, title, reward and difficulty, and shows the
 * player's robot and the opponent as 3D models in their own camera layers. Awake caches every
 * widget and wires the tap handlers once, and ShowScreen rebuilds the whole view on each opening.
 * Changing a boost or switching robots recomputes the rating and difficulty from the same shared
 * state. The fight button writes the fight setup into Globals, spends one energy, schedules a
 * battery-full reminder, then fades out, closes the door and loads the arena through the Loading
 * scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpecialEventFightInfoPopupScreen : PopupBase, IMenuScreen
{
	#region Private members

	/// <summary>
	/// The five fight-type fields are existing child objects under fightinfo/fightType, not loaded
	/// assets, and exactly one of them is shown at a time; robotCardPrefab is the only one loaded
	/// from Resources.
	/// </summary>
	private GameObject defaultFightPrefab;
	private GameObject roundFightPrefab;
	private GameObject surviveFightPrefab;
	private GameObject timeFightPrefab;
	private GameObject bossFightPrefab;
	private GameObject robotCardPrefab;

	private UIButton m_trans;
	private UIButton m_closeButton;
	private UIButton m_fightButton;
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
	private UIScrollList m_robotScrollList;

	/// <summary>
	/// Card views for the left (player) and right (opponent) robot panels; the bool passed to the
	/// constructor marks the player's side.
	/// </summary>
	private RobotDataFightInfo m_playerData;
	private RobotDataFightInfo m_opponentData;
	private float m_OpponentRating;
	private GameObject m_robotListScreen;
	/// <summary>
	/// Opponent returned by SetSpecialEventOpponentRobotData; LoadOpponentRobot, the fight setup
	/// and the cheat win all read it, so ShowFightInfo must run before any of them.
	/// </summary>
	private RobotInfo m_opponentRobot;
	/// <summary>
	/// Blocks repeated fight taps while the fade and door close are running; ShowScreen resets it
	/// on each opening.
	/// </summary>
	private bool m_bIsFightButtonPressed;
	/// <summary>
	/// Band chosen by the last SetDifficultyLevel call, later read by the difficulty info bubble.
	/// </summary>
	private eDifficulty m_eDifficulty;
	
	/// <summary>
	/// Scene anchors for the two 3D models; each holds at most one child because the load methods
	/// delete the old model first.
	/// </summary>
	private Transform m_robotParent;
	private Transform m_oppRobotParent;
	
	/// <summary>
	/// Cameras that are moved onto each freshly loaded robot's camera_node.
	/// </summary>
	private Transform m_myRobotCamera;
	private Transform m_opponentRobotCamera;
	
	#endregion

	#region MonoBehaviour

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
		// Runs every frame while the selected robot's energy is not full.
		if(!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
		{
			// The value returned by UpdateEnergyBar is a span; once it reaches zero or less, the
			// card is refreshed with the robot's current energy.
			if(UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar().TotalSeconds <= 0)
			{
				m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			}
		}
	}

	#endregion

	#region Public methods

	public void GetAllHandler()
	{
		base.GetAllHandler();

		// Every path below must match the popup hierarchy exactly, because a failed Find returns
		// null and the following .gameObject or GetComponent call throws.
		defaultFightPrefab 		= transform.Find("fightinfo/fightType/default_fight").gameObject;
		roundFightPrefab 		= transform.Find("fightinfo/fightType/round_fight").gameObject;
		surviveFightPrefab 		= transform.Find("fightinfo/fightType/survival_fight").gameObject;
		timeFightPrefab 		= transform.Find("fightinfo/fightType/timebased_fight").gameObject;
		bossFightPrefab 		= transform.Find("fightinfo/fightType/boss_fight").gameObject;

		// Returns null if the asset is missing, and CreateCard would then fail when it
		// instantiates the card.
		robotCardPrefab			= Resources.Load("menu_prefabs/RobotFightCard") as GameObject;
		
		// Both the dimmed background (trans) and the close button are bound to
		// CloseButtonDelegate, so tapping outside the panel also closes the popup.
		m_trans 				= transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();
		m_closeButton 			= transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>();
		m_fightButton			= transform.Find("fightinfo/fight_button").GetComponent<UIButton>();
		m_robotListTrans 		= transform.Find("fightinfo/robot_list_screen/trans").GetComponent<UIButton>();
		m_openRobotListButton	= transform.Find("fightinfo/panel_1/robotlist_button").GetComponent<UIButton>();

		m_healthBuffButton		= transform.Find("fightinfo/panel_2/buff_health").GetComponent<UIButton>();
		m_buyHealthBuffButton	= transform.Find("fightinfo/panel_2/buff_health/buff_buy").GetComponent<UIButton>();
		m_equippedHealthBuffButton	= transform.Find("fightinfo/panel_2/buff_health/buff_equipped").GetComponent<UIButton>();
		m_numHealthBuffButton	= transform.Find("fightinfo/panel_2/buff_health/buff_num_holder").GetComponent<UIButton>();
		m_numHealthBuff			= m_numHealthBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

		m_lightAttackBuffButton			= transform.Find("fightinfo/panel_2/buff_light_attack").GetComponent<UIButton>();
		m_buyLightAttackBuffButton		= transform.Find("fightinfo/panel_2/buff_light_attack/buff_buy").GetComponent<UIButton>();
		m_equippedLightAttackBuffButton	= transform.Find("fightinfo/panel_2/buff_light_attack/buff_equipped").GetComponent<UIButton>();
		m_numLightAttackBuffButton	= transform.Find("fightinfo/panel_2/buff_light_attack/buff_num_holder").GetComponent<UIButton>();
		m_numLightAttackBuff		= m_numLightAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

		m_heavyAttackBuffButton			= transform.Find("fightinfo/panel_2/buff_heavy_attack").GetComponent<UIButton>();
		m_buyHeavyAttackBuffButton		= transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_buy").GetComponent<UIButton>();
		m_equippedHeavyAttackBuffButton	= transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_equipped").GetComponent<UIButton>();
		m_numHeavyAttackBuffButton	= transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_num_holder").GetComponent<UIButton>();
		m_numHeavyAttackBuff		= m_numHeavyAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

		m_difficltyInfoButton	= transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>();
		m_difficultyBar			= transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>();

		m_fightTitle			= transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>();
		m_difficultyText		= transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>();
		m_fightWinReward		= transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
		m_researchBonus			= transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>();		
		m_fightDesc				= transform.Find("fightinfo/fight_desc").GetComponent<SpriteText>();

		m_robotListScreen		= transform.Find("fightinfo/robot_list_screen").gameObject;
		m_robotScrollList		= m_robotListScreen.transform.Find("robot_list").GetComponent<UIScrollList>();

		// The player and opponent cards wrap the existing panel objects, so they are created once
		// here and refilled on each ShowScreen.
		Transform playerCardTrans = transform.Find("fightinfo/panel_1/player_card");
		m_playerData = new RobotDataFightInfo(playerCardTrans, true);

		Transform opponentCardTrans = transform.Find("fightinfo/panel_1/opponent_card");
		m_opponentData = new RobotDataFightInfo(opponentCardTrans, false);

		// 3DRobotInfo and 3DRobotCam are looked up by name across the whole scene, so they must
		// exist and be active when Awake runs.
		Transform tempTrans = GameObject.Find("3DRobotInfo").transform;
		m_robotParent = tempTrans.Find("robot").transform;
		m_oppRobotParent = tempTrans.Find("opponent_robot").transform;

		Transform temp = GameObject.Find( "3DRobotCam" ).transform;
		m_myRobotCamera = temp.Find("MyRobotCamera").transform;
		m_opponentRobotCamera = temp.Find("OpponentCamera").transform;

		// EZ GUI's SetValueChangedDelegate sets the handler rather than adding one, so binding
		// each button once here is enough.
		m_trans.SetValueChangedDelegate( CloseButtonDelegate );
		m_robotListTrans.SetValueChangedDelegate( CloseRobotListDelegate );
		m_closeButton.SetValueChangedDelegate( CloseButtonDelegate );
		m_fightButton.SetValueChangedDelegate( FightButtonDelegate );
		m_healthBuffButton.SetValueChangedDelegate( HealthBuffButtonDelegate );
		m_lightAttackBuffButton.SetValueChangedDelegate( LightAttackBuffButtonDelegate );
		m_heavyAttackBuffButton.SetValueChangedDelegate( HeavyAttackBuffButtonDelegate );
		m_openRobotListButton.SetValueChangedDelegate( OpenRobotListButtonDelegate );
		m_difficltyInfoButton.SetValueChangedDelegate( DifficultyInfoButtonDelegate );
	}

	public void ShowScreen( bool immidiate = false )
    {
        base.ShowScreen(immidiate);

		// The dictionary is checked first because indexing an empty sound table by key would
		// throw; the versus sound is played after a 0.6 delay.
		if( UISFXHelper.uiSfxDict.Count > 0 )
        {
            AudioManager.PlayClipDelayed( UISFXHelper.uiSfxDict[ "_UI_VERSUS" ], 0.6f, Globals.SFXVol, "amtag_SFX" );
        }

		// The fight button is re-armed here, and the robot list starts closed on every opening.
		m_bIsFightButtonPressed = false;
		m_robotListScreen.SetActive(false);
		// ShowFightInfo sets m_opponentRobot, which LoadOpponentRobot needs, so this call must
		// come before both model loads.
		ShowFightInfo();
		LoadMyRobot();
		LoadOpponentRobot();
		
		// With one robot or none there is nothing to switch to, so the robot list button is
		// hidden.
		if( UserData.Instance.OwnedRobots.Count <= 1 )
		{
			m_openRobotListButton.gameObject.SetActive( false );
		}
		else
		{
			m_openRobotListButton.gameObject.SetActive( true );
		}

		// UpdateScreen refreshes the boost panels and then recomputes the rating and difficulty,
		// so the final display reflects the current equip state.
		UpdateScreen();
	}

    // Hide the screen
    public bool HideScreen( bool immidiate = false )
    {
		// Destroy in Unity takes effect at the end of the frame, so the models stay visible for
		// the rest of this frame.
		base.HideScreen(immidiate);
		
		DeleteMyRobot();
		DeleteOpponentRobot();
		
		// The user data screen is shown again after the popup closes.
		MenuControllerObject.UserDataScreenObject.ShowScreen( false );
		
        return true;
    }

	public void UpdateScreen()
	{
		base.UpdateScreen();
		SetBuffStatus();
	}

	public string BackScreenName()
	{
		// Returns an empty name no matter what the base returns.
		base.BackScreenName();
		return string.Empty;
	}

	#endregion

	#region Private methods
	
	private void CloseDoor()
	{	
		// The door close returns its duration, and LoadGamePlay is invoked by name after that
		// delay so the scene switch happens only once the door is shut.
		float duration = DoorSlider.Instance.CloseTheDoor();
		Invoke("LoadGamePlay", duration);
	}

	private void LoadGamePlay() 
	{
		// CurrentEventFightLevel is 1-based and the data list is 0-based, so level 1 reads index
		// 0; this same pattern appears throughout the file.
		LoadLevel.NextLevel = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel-1].Arena;
		Application.LoadLevel("Loading");
	}

	private void InitRobotScrollList()
	{
		// ClearList(true) destroys the old cards, so each opening builds the list from scratch.
		m_robotScrollList.ClearList(true);
		// The selected robot's card goes in first so it sits at the top, ahead of the owned robots
		// in the order UserData sorts them.
		CreateCard(UserData.Instance.SelectedRobotName);

		List<RobotRatingStruct> robotList;
		UserData.Instance.OwnedRobotWithSorting(out robotList);
		for(int i=0; i<robotList.Count; i++)
		{
			CreateCard(robotList[i].RobotName);
		}
	}
	
	private void CreateCard(string robotName)
	{
		// Each card is added and the list re-laid out at once, so the positions stay right as
		// cards accumulate.
		GameObject temp = ( GameObject )Instantiate(robotCardPrefab);
		m_robotScrollList.AddItem(temp);
		m_robotScrollList.PositionItems();
		
		// SelectRobotDelegate later reads the robotname text under this card_holder and uses it as
		// the robot key, so that text must equal the exact name given here.
		UIButton robotCardButton 	= temp.transform.Find("Robot_card/card_holder").GetComponent<UIButton>();
		robotCardButton.SetValueChangedDelegate( SelectRobotDelegate );
		
		// The card's first child is filled the same way as the player panel, using a new
		// PlayerRobot built from the name.
		RobotDataFightInfo fightInfo = new RobotDataFightInfo( temp.transform.GetChild( 0 ), true);
		fightInfo.SetPlayerRobotData( new PlayerRobot(robotName,false) );
	}
	
	// To show the fight information on the screen
    private void ShowFightInfo()
    {
		SetFightType();
		SetFightCategory();
		SetGoldReward();
		m_playerData.SetPlayerRobotData( UserData.Instance.SelectedRobot );
		// The opponent for this event level is created by the card and kept for the 3D load and
		// the fight setup; SetDifficultyLevel then reads its rating, so this step must come first.
		m_opponentRobot = m_opponentData.SetSpecialEventOpponentRobotData( SpecialEventManager.Instance.CurrentEventFightLevel-1 );
		SetDifficultyLevel();
    }

	private void SetGoldReward()
	{
		// Example: a reward of 1234567 is shown as 1,234,567, with the group separator taken from
		// the current culture.
		int winReward = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel-1].FightWinReward;
		// The bonus is the reward times the summed coin-card bonus, floored; for example, 500 ×
		// 0.1 gives 50, shown as +50.
		int testResearch = Mathf.FloorToInt( winReward*SupportCardManager.Instance.GetAllCardsBonus(string.Empty,eCardCategory.COINS) );
		m_fightWinReward.Text = "∞ "+winReward.ToString("###,###,###");
		// A custom format of only # placeholders prints no digits for zero, so zero gets its own "
		// +0" format.
		if(testResearch == 0)
		{
			m_researchBonus.Text = Globals.ResearchBonusColor+testResearch.ToString(" +0")+"~";
		}
		else
		{
			m_researchBonus.Text = Globals.ResearchBonusColor+testResearch.ToString(" +###,###,###")+"~";
		}
	}
	
	private void SetOwnerNames()
    {
		// Tries the Facebook name first, then CustomGCManager, then the localized guest name,
		// moving on whenever the result is null or empty.
		string name = FacebookScript.Instance.GetPlayerName();
		if(string.IsNullOrEmpty(name))
		{
			name = CustomGCManager.GetGCUserName();
			if(string.IsNullOrEmpty(name))
			{
				name = GetTextById( "guest_name" );
			}
		}

	}

	private void SetFightType()
    {
		// Every branch shows one type icon, hides the other four, binds that icon's tap handler
		// and sets the description; a type not listed leaves the icons as they were.
		eFightType fightType = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel-1].FightType;
		
		switch(fightType)
		{
		case eFightType.KO:
			defaultFightPrefab.SetActive(true);
			defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate( DefaultFightDelegate );
			m_fightDesc.Text = GetTextById( "komode_short_desc" );

			roundFightPrefab.SetActive(false);
			surviveFightPrefab.SetActive(false);
			timeFightPrefab.SetActive(false);
			bossFightPrefab.SetActive(false);
			break;
			
		case eFightType.ROUND:
			roundFightPrefab.SetActive(true);
			roundFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate( RoundFightDelegate );
			m_fightDesc.Text = GetTextById( "roundmode_short_desc" );

			defaultFightPrefab.SetActive(false);
			surviveFightPrefab.SetActive(false);
			timeFightPrefab.SetActive(false);	
			bossFightPrefab.SetActive(false);
			break;
			
		case eFightType.SURVIVE:
			surviveFightPrefab.SetActive(true);
			surviveFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate( SurviveFightDelegate );
			m_fightDesc.Text = GetTextById( "survivalmode_short_desc" );

			defaultFightPrefab.SetActive(false);
			roundFightPrefab.SetActive(false);
			timeFightPrefab.SetActive(false);
			bossFightPrefab.SetActive(false);
			break;
			
		case eFightType.TIME:
			timeFightPrefab.SetActive(true);
			timeFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate( TimeFightDelegate );
			m_fightDesc.Text = GetTextById( "timemode_short_desc" );

			defaultFightPrefab.SetActive(false);
			roundFightPrefab.SetActive(false);
			surviveFightPrefab.SetActive(false);
			bossFightPrefab.SetActive(false);

			break;

		// Boss fights reuse the round description and RoundFightDelegate, but they swap in the
		// boss art.
		case eFightType.BOSS:
			defaultFightPrefab.SetActive(false);
			roundFightPrefab.SetActive ( false );
			surviveFightPrefab.SetActive ( false );
			timeFightPrefab.SetActive ( false );
			bossFightPrefab.SetActive( true );
			m_fightDesc.Text = GetTextById( "roundmode_short_desc" );
			
			string bossName = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel-1].BossName;
			// Renderer.material gives this renderer its own material instance, so setting the boss
			// texture and the _AlphaTex alpha texture, both loaded by boss name, leaves the shared
			// material untouched.
			bossFightPrefab.GetComponent<Renderer>().material.mainTexture =
				(Texture)Resources.Load( "boss/other/"+bossName );

			bossFightPrefab.GetComponent<Renderer>().material.SetTexture( "_AlphaTex",
				(Texture)Resources.Load( "boss/other/"+bossName+"_Alpha" ) );

			bossFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate( RoundFightDelegate );
			break;
		}
	}
	
	private void SetFightCategory()
	{
		m_fightTitle.Text = GetTextById("event_fight_text")+" "+SpecialEventManager.Instance.CurrentEventFightLevel;
	}

	private void SetDifficultyLevel()
	{
		
		// Each equipped boost adds a tenth of the matching stat to the player's rating; for
		// example, a rating of 100 with health 300 equipped becomes 130.
		float playerRating = UserData.Instance.SelectedRobot.Stats.Rating; 
		if(BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped)
		{
			playerRating += UserData.Instance.SelectedRobot.Stats.Health.CurrentValue/10f;
		}
		if(BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped)
		{
			playerRating += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue/10f;
		}
		if(BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped)
		{
			playerRating += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue/10f;
		}
		
		float opponentRating = m_opponentData.GetRobotRating();

		float bossBonus = 0;
		
		if(bossBonus != 0)
		{
			playerRating += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue*bossBonus;
			playerRating += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue*bossBonus;
		}
		
		bossBonus = 0;
		
		if(bossBonus != 0)
		{
			opponentRating += m_opponentRobot.Stats.LightDamage.CurrentValue*bossBonus;
			opponentRating += m_opponentRobot.Stats.HeavyDamage.CurrentValue*bossBonus;
		}
		
		// The difference is compared with fractions of the opponent rating. With an opponent
		// rating of 100 the gap maps as follows: below −5 is EASY, −5 up to 20 is MEDIUM, 20 up to
		// 45 is HARD, and 45 or more is EXTREME.
		float difficulty = opponentRating-playerRating;
		// A player rating of 110 against 100 gives a gap of −10, which is under −5, so the bar
		// shows 0.25 in green.
		if(difficulty < opponentRating*(-0.05f))
		{
			m_difficultyBar.Value = 0.25f;
			m_difficultyBar.SetColor ( new Color(0, 1, 0) );
			m_difficultyText.Text = GetTextById( "difficulty_easy" );
			m_eDifficulty = eDifficulty.EASY;
		}
		else if(difficulty >= opponentRating*(-0.05f) && difficulty < opponentRating*0.2f)
		{
			m_difficultyBar.Value = 0.5f;
			m_difficultyBar.SetColor ( new Color(1, 1, 0) );
			m_difficultyText.Text = GetTextById( "difficulty_medium" );
			m_eDifficulty = eDifficulty.MEDIUM;
		}
		else if(difficulty >= opponentRating*0.2f && difficulty < opponentRating*0.45f)
		{
			m_difficultyBar.Value = 0.75f;
			m_difficultyBar.SetColor ( new Color(1, 0.49f, 0) );
			m_difficultyText.Text = GetTextById( "difficulty_hard" );
			m_eDifficulty = eDifficulty.HARD;
		}
		else
		{
			m_difficultyBar.Value = 1;
			m_difficultyBar.SetColor ( new Color(1, 0, 0) );
			m_difficultyText.Text = GetTextById( "difficulty_extreme" );
			m_eDifficulty = eDifficulty.EXTREME;
		}
	}
	
	private void SetBuffStatus()
	{
		// The boost badges are updated first, then the player rating shown on the card, then the
		// difficulty, so every display uses the same equip state.
		SetHealthStatus();
		SetLightAttackStatus();
		SetHeavyAttackStatus();
		m_playerData.UpdatePlayerRating(UserData.Instance.SelectedRobot);
		SetDifficultyLevel();
	}
	
	private void SetHealthStatus()
	{
		// The stock count text is updated even when the holder that shows it is hidden.
		m_numHealthBuff.Text = BuffManager.Instance.NumberHealthBuff.ToString();
		// Buy shows only the purchase badge, Equipped shows the check mark and the count, and
		// NotEquipped shows only the count; the light and heavy attack panels below follow the
		// same mapping.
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

	#endregion
	
	#region Button delegates
	
	private void CloseButtonDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_HOME_EXIT" ], Globals.SFXVol, false, "amtag_SFX" );
		}
		
		MenuControllerObject.HidePopupScreen();
	}
	
	private void CloseRobotListDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_HOME_EXIT" ], Globals.SFXVol, false, "amtag_SFX" );
		}
		
		m_robotListScreen.SetActive(false);
	}
	
	private void SelectRobotDelegate( IUIObject obj )
	{
		// The card's displayed name is taken as the robot key; for it to work, it must match an
		// owned robot's name exactly.
		string robotName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;

		// Changing SelectedRobotName changes which robot UserData.Instance.SelectedRobot returns,
		// so the card, difficulty and 3D model below all follow it.
		UserData.Instance.SelectedRobotName = robotName;
		m_playerData.SetPlayerRobotData( UserData.Instance.SelectedRobot );
		m_robotListScreen.SetActive(false);
		SetDifficultyLevel();
		LoadMyRobot();
	}
	
	private void FightButtonDelegate( IUIObject obj )
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "fight_info_screen","fight_button",0);

		// A robot with no energy opens the refill popup without setting the pressed flag, so the
		// player can tap again after refilling.
		if( UserData.Instance.SelectedRobot.RobotEnergy.IsRobotOutOfEnergy )
		{
			if( UISFXHelper.uiSfxDict.Count > 0 )
			{
				AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );
			}
			
			MenuControllerObject.ShowMiniPopupScreen( "EnergyRefillPopUp");
		}
		else
		if(! m_bIsFightButtonPressed)
		{
			// The flag is set first so that further taps during the fade do nothing.
			m_bIsFightButtonPressed = true;

			if( UISFXHelper.uiSfxDict.Count > 0 )
			{
				AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_FIGHT_BUTTON" ], Globals.SFXVol, false, "amtag_SFX" );
			}
			
			// The menu music fades out over the duration set for leaving the garage.
			if(AudioManager.acBGMusic != null)
			{
				StartCoroutine(AudioManager.StopByFaddingOut( AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene ));
			}
			
			// The fight type, time, squads and AI parameters are stored in Globals, where the
			// gameplay scene reads them after loading.
			Globals.FightType = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel-1].FightType;

			Globals.FightTime = SpecialEventManager.Instance.CurrentEventDataList[ SpecialEventManager.Instance.CurrentEventFightLevel-1].FightTime;

			// Both squads are cleared first so each fight starts with exactly one robot per side.
			Globals.PlayerSquad.Clear();
			Globals.PlayerSquad.Add( UserData.Instance.SelectedRobot );
			
			Globals.OpponentSquad.Clear();
			Globals.OpponentSquad.Add( m_opponentRobot );

			// The AI file is picked from the fight type and the FightDifficuty already in Globals;
			// this screen's m_eDifficulty is not used here.
			Globals.AIParameters.AIFile = Utility.AIFile( Globals.FightType, Globals.FightDifficuty );
			Globals.AIParameters.SmartLevelUpPoints = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel-1].SmartLevelUpPoints;
			Globals.AIParameters.SmartLevelDownPoints = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel-1].SmartLevelDownPoints;

			// The fade-out completes first, and only then does its callback close the door and
			// start the level load.
			MenuControllerObject.FadeIn( false, new Action( () => { CloseDoor(); } ) );

			// One energy is spent per fight, and the card is updated at once.
			UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
			m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);

			// When energy is no longer full, a battery-full reminder is scheduled.
			if(!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
			{
				// The notification id is tied to the robot name, so removing it first leaves at
				// most one pending reminder per robot.
				string robotName = "robot_battery_full_for_"+UserData.Instance.SelectedRobotName;
				CustomLocalNotificationManager.RemoveNotification(robotName);	
				// The reminder time is now plus the seconds the robot reports until it is full;
				// for example, 1800 seconds left gives half an hour from now.
				DateTime dt = DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull);
				string notificationText = string.Format(MenuBaseScreen.GetTextByTextID("robot_battery_full"),MenuBaseScreen.GetTextByTextID("robot_name_"+UserData.Instance.SelectedRobotName));
				CustomLocalNotificationManager.ScheduleLocalNotification(robotName,notificationText,dt,"ironkill_notification_sound",1, "noimage", true);
			}
		}
	}
	
	private void HealthBuffButtonDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );
		}
		
		// BuffType is set before EquipBuff, UnEquipBuff and the buy popup, none of which take a
		// boost argument.
		BuffManager.Instance.BuffType = eBuffType.Health;
		
		// With stock, a tap toggles between equipped and not equipped and then refreshes the
		// rating and difficulty; a Buy status with stock changes nothing but still refreshes.
		if(BuffManager.Instance.NumberHealthBuff > 0)
		{
			if( BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped )
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if( BuffManager.Instance.HealthBuffStatus == eBuffStatus.NotEquipped )
			{
				BuffManager.Instance.EquipBuff();
			}
			SetBuffStatus();
		}
		else
		{
			// With no stock, the purchase popup opens, and a view event is logged with the boost
			// type.
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff",BuffManager.Instance.BuffType.ToString() ,"view",0);
		}
	}
	
	private void LightAttackBuffButtonDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );
		}
		
		BuffManager.Instance.BuffType = eBuffType.LightAttack;
		
		if(BuffManager.Instance.NumberLightAttackBuff > 0)
		{
			if( BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped )
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if( BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.NotEquipped )
			{
				BuffManager.Instance.EquipBuff();
			}
			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff",BuffManager.Instance.BuffType.ToString() ,"view",0);
		}
	}
	
	private void HeavyAttackBuffButtonDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );
		}
		
		BuffManager.Instance.BuffType = eBuffType.HeavyAttack;
		
		if(BuffManager.Instance.NumberHeavyAttackBuff > 0)
		{
			if( BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped )
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if( BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.NotEquipped )
			{
				BuffManager.Instance.EquipBuff();
			}
			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff",BuffManager.Instance.BuffType.ToString() ,"view",0);
		}
	}
	
	private void OpenRobotListButtonDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_MENU" ], Globals.SFXVol, false, "amtag_SFX" );
		}
		
		// The list is rebuilt every time it is opened, so it always reflects the current selection
		// and owned robots.
		InitRobotScrollList();
		m_robotListScreen.SetActive(true);
		// The items are positioned again once the screen is active, so the layout is worked out on
		// the visible list.
		m_robotScrollList.PositionItems();
		
	}
	
	private void DefaultFightDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false, "amtag_SFX" );
		}

		// With cheats on, tapping the type icon skips straight to a win; otherwise it shows the
		// mode's short description in a bubble.
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble( obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("komode_short_desc"), 4);
		}
	}
	
	private void RoundFightDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false, "amtag_SFX" );
		}

		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble( obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("roundmode_short_desc"), 4);	
		}
	}
	
	private void SurviveFightDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false, "amtag_SFX" );
		}

		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble( obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("survivalmode_short_desc"), 4);	
		}
	}
	
	private void TimeFightDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict[ "_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false, "amtag_SFX" );
		}

		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble( obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("timemode_short_desc"), 4);	
		}
	}
	
	private void DifficultyInfoButtonDelegate( IUIObject obj )
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict[ "_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false, "amtag_SFX");
		}

		// Shows the info text for the band stored by the last SetDifficultyLevel call.
		switch(m_eDifficulty)
		{
		case eDifficulty.EASY:
			HelpBubble.ShowBubble( obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty,GetTextById("easy_difficulty_info"), 4);	
			break;
		case eDifficulty.MEDIUM:
			HelpBubble.ShowBubble( obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty,GetTextById("medium_difficulty_info"), 4);	
			break;
		case eDifficulty.HARD:
			HelpBubble.ShowBubble( obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty,GetTextById("hard_difficulty_info"), 4);	
			break;
		case eDifficulty.EXTREME:
			HelpBubble.ShowBubble( obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty,GetTextById("extreme_difficulty_info"), 4);	
			break;
		}
	}

	#endregion
	
	#region Robots 
	
	private void ChangeLayersRecursively (Transform trans, string layerName) 
	{
		// The layer names MyRobotInfo and OpponentInfo must exist in the project's layer settings,
		// because NameToLayer returns −1 for unknown names.
		trans.gameObject.layer = LayerMask.NameToLayer (layerName);
		foreach (Transform child in trans) 
		{
			ChangeLayersRecursively (child, layerName);
		}
	}
	
	private void DeleteMyRobot()
	{
		// Only the first child is removed, which holds because each load deletes the previous
		// model before adding a new one.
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
	
	//Load Players Robot in the popup
	private void LoadMyRobot()
	{
        DeleteMyRobot();

		// Assets are found at robots/<name>/<name>, with _lo added on low-detail devices; for
		// example, a robot named X loads robots/X/X_lo there.
		string robotPath = "robots/"+UserData.Instance.SelectedRobotName+"/"+UserData.Instance.SelectedRobotName;
		if( Globals.IsLDDevice ) robotPath += "_lo";

		Transform temp = ( Transform )Instantiate(( Transform )CustomResources.Load(robotPath, typeof( Transform ), TorriMexAB.mainBundle ));
		// The whole model is moved to MyRobotInfo so it is kept on its own layer, apart from the
		// opponent's OpponentInfo layer.
		ChangeLayersRecursively (temp, "MyRobotInfo");
		temp.name = UserData.Instance.SelectedRobotName;
		temp.parent = m_robotParent;
		temp.localPosition = Vector3.zero;
		// The player's model is turned 135 degrees and the opponent's 40 degrees, so the two face
		// each other across the panel.
		temp.localRotation = Quaternion.Euler(0, 135, 0);
		temp.localScale = UserData.Instance.SelectedRobot.ScaleMultipler*Vector3.one;
		
		Transform cameraNode = Utility.FindTransform(temp,"camera_node");
		
		// The camera is placed at the model's camera_node and then moved 2.5 back along z; the
		// opponent's camera uses +2.5 because it faces from the other side.
		m_myRobotCamera.position = cameraNode.position;
		m_myRobotCamera.position += new Vector3(0.1f,0,-2.5f);
		
		string style = "stylepose";
		Animation tempAni = temp.GetComponent<Animation>();

		// An Animation component is added if the model has none, so the pose clip can always be
		// attached.
		if (tempAni == null)
		{
			temp.gameObject.AddComponent<Animation>();
		}

		// The pose clip comes from the robot's StateManagerDataName folder, which can differ from
		// the model name used above.
		string animPath = "robots/"+UserData.Instance.SelectedRobot.StateManagerDataName+"/animation/"+ UserData.Instance.SelectedRobot.StateManagerDataName +"@"+style; 
		
		temp.GetComponent<Animation>().AddClip( (AnimationClip)CustomResources.Load(animPath, typeof( AnimationClip ), TorriMexAB.mainBundle) , style);	
		temp.GetComponent<Animation>().Play( style );
		
		MeshRenderer[] renderers = temp.GetComponentsInChildren<MeshRenderer>();
		
		for (int i = 0; i < renderers.Length; i++) 
		{
			// Light probes are enabled on every mesh so the model is lit by the menu scene's
			// probes.
			renderers[i].useLightProbes = true;
		}

		// Any child named boss is turned off on the player's model; the opponent's model keeps it.
		Utility.DisableObjectWithName( temp, "boss" );
		
	}
	
	private void LoadOpponentRobot()
	{
		DeleteOpponentRobot();
		
		// m_opponentRobot must already be set by ShowFightInfo, or reading Name here throws.
		string name = m_opponentRobot.Name;
		
		string robotPath = "robots/"+name+"/"+name;
		if( Globals.IsLDDevice ) robotPath += "_lo";
		
		Transform temp = ( Transform )Instantiate(( Transform )CustomResources.Load(robotPath, typeof( Transform ),
		                                                                       		TorriMexAB.mainBundle));
		ChangeLayersRecursively (temp, "OpponentInfo");
		temp.name = name;
		temp.parent = m_oppRobotParent;
		temp.localPosition = Vector3.zero;
		// The opponent's model gets the same setup as the player's, but with its own layer,
		// parent, angle and camera offset.
		temp.localRotation = Quaternion.Euler(0, 40, 0);
		temp.localScale = m_opponentRobot.ScaleMultipler*Vector3.one;
		
		Transform cameraNode = Utility.FindTransform(temp,"camera_node");
		m_opponentRobotCamera.position = cameraNode.position;
		m_opponentRobotCamera.position += new Vector3(0.1f,0,2.5f);
		
		string style = "stylepose";
		Animation tempAni = temp.GetComponent<Animation>();
		
		if (tempAni == null)
		{
			temp.gameObject.AddComponent<Animation>();
		}
		
		string animPath = "robots/"+m_opponentRobot.StateManagerDataName+"/animation/"+ m_opponentRobot.StateManagerDataName +"@"+style; 
		
		temp.GetComponent<Animation>().AddClip( (AnimationClip)CustomResources.Load(animPath, typeof( AnimationClip ), TorriMexAB.mainBundle) , style);	
		temp.GetComponent<Animation>().Play( style );
		
		MeshRenderer[] renderers = temp.GetComponentsInChildren<MeshRenderer>();
		
		for (int i = 0; i < renderers.Length; i++) 
		{
			renderers[i].useLightProbes = true;
		}
	}
	
	private void WinFight()
		{
			// Adds both robots to the squads, marks the fight as a three-star win and opens the
			// event result screen directly.
			Globals.PlayerSquad.Clear();
			Globals.PlayerSquad.Add( UserData.Instance.SelectedRobot );
			Globals.OpponentSquad.Clear();
			Globals.OpponentSquad.Add( m_opponentRobot );
			Globals.FightResult = eFightResult.WIN;
			Globals.WinStarCount = 3;
			MenuControllerObject.ShowMenuScreen("SpecialEventFightResultScreen");
		}
	
	#endregion

	#region Debug
	
	public void GiveFullEnergyToPlayer()
	{
		// Pushes the robot's current energy to the card so the display matches the stored value.
		m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
	}
	
	public void GiveEnergyToPlayer()
	{
		// Passes the current energy plus one to the card; for example, 3 is shown as 4.
		m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.CurrentEnergy+1);
	}
	
	#endregion
}
