/*
 * Builds and drives the pre-fight popup for the selected progression level, reading map data,
 * player progression, buffs and the selected robot, and writing the chosen fight setup into
 * Globals before gameplay loads. GetAllHandler runs once in Awake to cache every widget by
 * hierarchy path and wire the button callbacks. ShowScreen then fills the text and reward panels,
 * spawns both 3D robot models under scene anchors and applies the tier and buff state. Each buff
 * toggle or robot switch recomputes the player rating and the difficulty band, which the fight
 * button later uses to pick the AI file. Pressing fight spends one energy point, fades, closes the
 * door and loads the arena through the loading scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class LeagueFightInfoPopupScreen : PopupBase, IMenuScreen
{
	/// <summary>
	/// Badge objects for each fight type. SetFightType activates exactly one of them per showing
	/// and attaches that badge's tap callback.
	/// </summary>
	private GameObject tutorialFightPrefab;
	private GameObject defaultFightPrefab;
	private GameObject roundFightPrefab;
	private GameObject surviveFightPrefab;
	private GameObject timeFightPrefab;
	private GameObject bossFightPrefab;
    private GameObject robotCardPrefab;
	
	/// <summary>
	/// Background tap area. It is wired to the same close handler as the close button, so tapping
	/// outside the panel also dismisses the popup.
	/// </summary>
	private UIButton m_trans;
	private UIButton m_closeButton;
	private UIButton m_fightButton;
	
	/// <summary>
	/// Each buff slot has a main toggle button and three child indicators: buy, equipped, and a
	/// count holder. The SetHealthStatus-style methods switch those indicators on and off from the
	/// BuffManager status.
	/// </summary>
	private UIButton m_healthBuffButton;
	private UIButton m_lightAttackBuffButton;
	private UIButton m_heavyAttackBuffButton;
	
	/// <summary>
	/// Shown only while that buff's status is Buy.
	/// </summary>
	private UIButton m_buyHealthBuffButton;
	private UIButton m_buyLightAttackBuffButton;
	private UIButton m_buyHeavyAttackBuffButton;
	
	/// <summary>
	/// Shown only while the buff is Equipped.
	/// </summary>
	private UIButton m_equippedHealthBuffButton;
	private UIButton m_equippedLightAttackBuffButton;
	private UIButton m_equippedHeavyAttackBuffButton;
	
	/// <summary>
	/// Count holder that wraps the SpriteText showing how many of the buff the player owns. It is
	/// hidden in the Buy state.
	/// </summary>
	private UIButton m_numHealthBuffButton;
	private UIButton m_numLightAttackBuffButton;
	private UIButton m_numHeavyAttackBuffButton;
    
    /// <summary>
    /// Background of the robot list overlay. Tapping it only hides the overlay and leaves the popup
    /// open.
    /// </summary>
    private UIButton m_robotListTrans;
    private UIButton m_openRobotListButton;
    
	private SpriteText m_numHealthBuff;
	private SpriteText m_numLightAttackBuff;
	private SpriteText m_numHeavyAttackBuff;
    private SpriteText m_fightTitle;
    private SpriteText m_fightWinReward;
    private SpriteText m_researchBonus;
    private SpriteText m_starReward;
    private SpriteText m_bonusReward;
    private SpriteText m_difficultyText;
    private UIButton m_difficltyInfoButton;
    private SpriteText m_fightDesc;
    private UIProgressBar m_difficultyBar;
    private Transform stars;
    private UIScrollList m_robotScrollList;
    
    /// <summary>
    /// Card views for the two competitors. The player card is rebuilt when the robot changes, and
    /// SetOpponentRobotData on the opponent card returns the robot this popup fights against.
    /// </summary>
    private RobotDataFightInfo m_playerData;
    private RobotDataFightInfo m_opponentData;
    private float m_OpponentRating;
    /// <summary>
    /// Overlay holding the robot scroll list. ShowScreen hides it, and OpenRobotListButtonDelegate
    /// repopulates it before showing it.
    /// </summary>
    private GameObject m_robotListScreen;
    /// <summary>
    /// Opponent for the selected level, set in ShowFightInfo. LoadOpponentRobot, UpdateScreen,
    /// GetRobotDelegate and the fight start all read it, so ShowFightInfo must run first.
    /// </summary>
    private RobotInfo m_opponentRobot;
    private GameObject m_fightButtonArrow;
    private GameObject m_healthBuffArrow;
    
    /// <summary>
    /// Guards against starting the fight twice from repeated taps. It is set on the first
    /// successful press and cleared only in ShowScreen.
    /// </summary>
    private bool m_bIsFightButtonPressed;
    /// <summary>
    /// Scene anchors under 3DRobotInfo. Each one is expected to hold a single spawned robot model
    /// as its first child.
    /// </summary>
    private Transform m_robotParent;
    private Transform m_oppRobotParent;
    /// <summary>
    /// Cameras under 3DRobotCam that render the two models. They are moved to each model's
    /// camera_node whenever a model is loaded.
    /// </summary>
    private Transform m_myRobotCamera;
    private Transform m_opponentRobotCamera;
    /// <summary>
    /// Fight type of the selected level as set by SetFightType. The fight button turns BOSS into
    /// ROUND before writing it to Globals.
    /// </summary>
    private eFightType m_fightType;
    /// <summary>
    /// Label and button shown instead of the fight button when the opponent's generation differs
    /// from the selected robot's.
    /// </summary>
    private SpriteText m_tierRobotRequired;
    private UIButton m_getRobot;
    
	/// <summary>
	/// Caches all references here so they exist before any ShowScreen call reads them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
		// While the battery is refilling, UpdateEnergyBar returns the time left until the next
		// tick. When that reaches zero or less, the card is redrawn with the new energy value, so
		// the display follows the recharge without reopening the popup.
		if(!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
		{
			if(UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar().TotalSeconds <= 0)
			{
				m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);	
			}
		}
	}
	
	/// <summary>
	/// Resolves every widget by a fixed path under this popup and also finds two global scene
	/// objects, 3DRobotInfo and 3DRobotCam. Renaming or moving any of these nodes breaks the lookup
	/// when the popup wakes. It then attaches all static button callbacks. The fight-type badge
	/// callbacks are attached later in SetFightType.
	/// </summary>
	public void GetAllHandler()
	{
		base.GetAllHandler();
		
        tutorialFightPrefab = transform.Find("fightinfo/fightType/tutorial_fight").gameObject;
		defaultFightPrefab = transform.Find("fightinfo/fightType/default_fight").gameObject;
		roundFightPrefab = transform.Find("fightinfo/fightType/round_fight").gameObject;
		surviveFightPrefab = transform.Find("fightinfo/fightType/survival_fight").gameObject;
		timeFightPrefab = transform.Find("fightinfo/fightType/timebased_fight").gameObject;
		bossFightPrefab = transform.Find("fightinfo/fightType/boss_fight").gameObject;
        // The robot list card template is loaded from Resources once. CreateCard clones it for
        // each list entry.
        robotCardPrefab = Resources.Load("menu_prefabs/RobotFightCard") as GameObject;
        
		m_trans = transform.Find("fightinfo/bg/trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("fightinfo/bg/close_button").GetComponent<UIButton>();
		m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();
		
		m_robotListTrans = transform.Find("fightinfo/robot_list_screen/trans").GetComponent<UIButton>();
        m_openRobotListButton = transform.Find("fightinfo/panel_1/robotlist_button").GetComponent<UIButton>();
        m_tierRobotRequired = transform.Find("fightinfo/tier_robot_required").GetComponent<SpriteText>();
        
		m_healthBuffButton = transform.Find("fightinfo/panel_2/buff_health").GetComponent<UIButton>();
		m_buyHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_buy").GetComponent<UIButton>();
		m_equippedHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_equipped").GetComponent<UIButton>();
		m_numHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_num_holder").GetComponent<UIButton>();
		// Each count label is found relative to its holder button rather than from the popup root.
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
				
		stars = transform.Find("fightinfo/stars");
		
		m_difficltyInfoButton = transform.Find("fightinfo/panel_1/difficulty").GetComponent<UIButton>();
		m_difficultyBar = transform.Find("fightinfo/panel_1/difficulty_level").GetComponent<UIProgressBar>();
		
        m_fightTitle = transform.Find("fightinfo/fight_info_title").GetComponent<SpriteText>();		
		m_difficultyText = transform.Find("fightinfo/panel_1/difficulty/difficulty_status").GetComponent<SpriteText>();
        
		m_fightWinReward = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
		m_researchBonus = transform.Find("fightinfo/panel_3/fight_reward/research_bonus").GetComponent<SpriteText>();
		m_starReward = transform.Find("fightinfo/panel_3/3star_reward/reward_gems").GetComponent<SpriteText>();
		m_bonusReward = transform.Find("fightinfo/panel_3/bonus_reward/bonus_gold").GetComponent<SpriteText>();
        
        m_fightDesc = transform.Find("fightinfo/fight_desc").GetComponent<SpriteText>();
        m_robotListScreen = transform.Find("fightinfo/robot_list_screen").gameObject;
        m_robotScrollList = m_robotListScreen.transform.Find("robot_list").GetComponent<UIScrollList>();
        
        Transform playerCompCard = transform.Find("fightinfo/panel_1/player_card");
        // The second argument marks the player card as true and the opponent card as false.
        // CreateCard also passes true for list cards.
        m_playerData = new RobotDataFightInfo(playerCompCard, true);
        
        Transform opponentCard = transform.Find("fightinfo/panel_1/opponent_card");
        m_opponentData = new RobotDataFightInfo(opponentCard, false);
        
        m_fightButtonArrow = transform.Find("fightinfo/arrow").gameObject;
        m_healthBuffArrow = transform.Find("fightinfo/panel_2/buff_health/arrow").gameObject;
        
        // GameObject.Find searches the whole scene, so the 3D stage must already be loaded and
        // active when this popup wakes.
        Transform threeDObjects = GameObject.Find("3DRobotInfo").transform;
        m_robotParent = threeDObjects.Find("robot");
        m_oppRobotParent = threeDObjects.Find("opponent_robot");
        
        Transform threeDCamera = GameObject.Find("3DRobotCam").transform;
        m_myRobotCamera = threeDCamera.Find("MyRobotCamera");
        m_opponentRobotCamera = threeDCamera.Find("OpponentCamera");
        
        m_getRobot = transform.Find("fightinfo/get_robot").GetComponent<UIButton>();
                
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_robotListTrans.SetValueChangedDelegate(CloseRobotListDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_fightButton.SetValueChangedDelegate(FightButtonDelegate);
		m_healthBuffButton.SetValueChangedDelegate(HealthBuffButtonDelegate);
		m_lightAttackBuffButton.SetValueChangedDelegate(LightAttackBuffButtonDelegate);
		m_heavyAttackBuffButton.SetValueChangedDelegate(HeavyAttackBuffButtonDelegate);
        m_openRobotListButton.SetValueChangedDelegate(OpenRobotListButtonDelegate);
		m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);
        m_getRobot.SetValueChangedDelegate(GetRobotDelegate);
	}
    
	/// <summary>
	/// Order matters here. ShowFightInfo assigns m_opponentRobot and sets the difficulty, then both
	/// models are spawned, and UpdateScreen compares tiers against the opponent. CallFTUE runs last
	/// so that its arrows and button locks override the defaults set just before it.
	/// </summary>
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);
        
        // The sound dictionary may still be empty, so every sound in this class is played only
        // when it has entries.
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict["_UI_VERSUS"],0.6f,Globals.SFXVol,"amtag_SFX");
		
		m_bIsFightButtonPressed = false;
		m_robotListScreen.SetActive(false);
        
		ShowFightInfo();
        LoadMyRobot();
        LoadOpponentRobot();
		
        // With at most one owned robot there is nothing to switch to, so the robot list button is
        // hidden.
        if(UserData.Instance.OwnedRobots.Count <= 1) // only default robot
            m_openRobotListButton.gameObject.SetActive(false);
        else
            m_openRobotListButton.gameObject.SetActive(true);
        
		
		m_fightButtonArrow.SetActive(false);
		m_healthBuffArrow.SetActive(false);
		UpdateScreen();
        CallFTUE();
	}
    
    /// <summary>
    /// Applies tutorial restrictions only while the first-time flow is incomplete.
    /// ButtonControl(false) locks close and the buff buttons, but it leaves the fight button alone,
    /// so each stage branch decides whether to enable it. The bubble helpers are called with Invoke
    /// by method name, so renaming ShowEnergyIntroBubble or ShowRatingBubble silently stops them
    /// from running.
    /// </summary>
    public void CallFTUE()
    {
        if(!FTUE.Instance.IsFTUEComplete)
        {
            ButtonControl(false);
            m_healthBuffArrow.SetActive(false);
            if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE)
            {
                Invoke("ShowEnergyIntroBubble",0.2f);
            }
            else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE)
            {
                Invoke("ShowRatingBubble",0.2f);
            }
            else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE)
            {
                // On the boss stage, when buffs have not been introduced yet, the fight button
                // stays disabled. Two chained NPC dialogs play, and only after the second one
                // closes are the health buff arrow and button enabled, which steers the player to
                // equip a buff first.
                if(!BuffManager.Instance.IsBuffIntroduced)
                {
                    m_fightButtonArrow.SetActive(false);
                    m_fightButton.controlIsEnabled = false;
                    NPCManager.ShowNPCSupportCharacter(GetTextById("npc_t1_1_name"),GetTextById("ftue_npc_17"),"t1_1",()=>
                        {
                            NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_18"),InfoBubble.eCallOfAction.None,()=>
                                {
                                    m_healthBuffArrow.SetActive(true);
                                    m_healthBuffButton.controlIsEnabled = true;
                                });
                        });
                }
                else
                {
                    m_fightButtonArrow.SetActive(true);
                    m_fightButton.controlIsEnabled = true;
                }
                
            }
            else
            {
                m_fightButtonArrow.SetActive(true);
                m_fightButton.controlIsEnabled = true;
            }
        }
    }
    
    /// <summary>
    /// Deletes my robot.
    /// </summary>
    private void DeleteMyRobot()
	{
		if(m_robotParent.childCount > 0)
		{
			Destroy(m_robotParent.GetChild(0).gameObject);	
		}
	}
	
	// -------------------- deleteOpponentRobot --------------
	// Deletes the opponent robot.
	private void DeleteOpponentRobot()
	{
		if(m_oppRobotParent.childCount > 0)
		{
			Destroy(m_oppRobotParent.GetChild(0).gameObject);	
		}
	}
    
	// ---------------------- LoadMyRobot ---------------------
	// Loads my robot model from the path.
	private void LoadMyRobot()
	{
		DeleteMyRobot();
        string robotPathName = "robots/" + UserData.Instance.SelectedRobotName + "/" + UserData.Instance.SelectedRobotName;
        
        if(Globals.IsLDDevice)
        {
            robotPathName += "_lo";
        }
        
		Transform robotInstance = UnityEngine.Object.Instantiate((Transform)CustomResources.Load(robotPathName, typeof(Transform), TorriMexAB.mainBundle)) as Transform;
        ChangeLayersRecursively(robotInstance,"MyRobotInfo");
		robotInstance.name = UserData.Instance.SelectedRobotName;
		robotInstance.parent = m_robotParent;
		robotInstance.localPosition = Vector3.zero;
		robotInstance.localRotation = Quaternion.Euler(0,135,0);
		robotInstance.localScale = UserData.Instance.SelectedRobot.ScaleMultipler*Vector3.one;
        
		// --------- position camera on robot camera node ------
		Transform camNode = Utility.FindTransform(robotInstance, "camera_node");
		// The camera takes the world position of the model's camera_node and is then pushed 2.5
		// units back on z. The opponent camera uses +2.5 instead, matching the mirrored setup.
		m_myRobotCamera.position = camNode.position;
		m_myRobotCamera.position += new Vector3(0.1f, 0, -2.5f);		
		
		string animationName="stylepose";
			
		Animation animComponent = robotInstance.GetComponent<Animation>();
		// Some models come without an Animation component, so one is added before the pose clip is
		// attached.
		if(animComponent == null)
		{
			robotInstance.gameObject.AddComponent<Animation>();
		}
			
		// The pose clip comes from the StateManagerDataName folder rather than the model name. For
		// example, data name S gives robots/S/animation/S@stylepose, registered under the name
		// stylepose and then played.
		string animPath = "robots/" + UserData.Instance.SelectedRobot.StateManagerDataName + "/animation/" + UserData.Instance.SelectedRobot.StateManagerDataName + "@" + animationName;
		
		robotInstance.GetComponent<Animation>().AddClip((AnimationClip)CustomResources.Load(animPath, typeof(AnimationClip), TorriMexAB.mainBundle), animationName);
		robotInstance.GetComponent<Animation>().Play(animationName);
		
		MeshRenderer[] renderers = robotInstance.GetComponentsInChildren<MeshRenderer>();
		for(int i=0; i < renderers.Length; ++i)
		{
			renderers[i].useLightProbes = true;
		}
		
		// Only the player's model has its boss node switched off. The opponent model keeps it.
		Utility.DisableObjectWithName(robotInstance,"boss");
	}
	
	// ---------------------- LoadOpponentRobot ---------------------
	// Loads the opponent robot model from the path.
	private void LoadOpponentRobot()
	{
		DeleteOpponentRobot();
        string robotPathName = "robots/" + m_opponentRobot.Name + "/" + m_opponentRobot.Name;
        
        if(Globals.IsLDDevice)
        {
            robotPathName += "_lo";
        }
        
		Transform robotInstance = UnityEngine.Object.Instantiate((Transform)CustomResources.Load(robotPathName, typeof(Transform), TorriMexAB.mainBundle)) as Transform;
        ChangeLayersRecursively(robotInstance,"OpponentInfo");
		robotInstance.name = m_opponentRobot.Name;
		robotInstance.parent = m_oppRobotParent;
		robotInstance.localPosition = Vector3.zero;
		robotInstance.localRotation = Quaternion.Euler(0,40,0);
		robotInstance.localScale = m_opponentRobot.ScaleMultipler*Vector3.one;
        
		// --------- position camera on robot camera node ------
		Transform camNode = Utility.FindTransform(robotInstance, "camera_node");
		m_opponentRobotCamera.position = camNode.position;
		m_opponentRobotCamera.position += new Vector3(0.1f, 0, 2.5f);
			
		string animationName="stylepose";
			
		Animation animComponent = robotInstance.GetComponent<Animation>();
		if(animComponent == null)
		{
			robotInstance.gameObject.AddComponent<Animation>();
		}
			
		string animPath = "robots/" + m_opponentRobot.StateManagerDataName + "/animation/" + m_opponentRobot.StateManagerDataName + "@" + animationName;
			
		robotInstance.GetComponent<Animation>().AddClip((AnimationClip)CustomResources.Load(animPath, typeof(AnimationClip), TorriMexAB.mainBundle), animationName);
		robotInstance.GetComponent<Animation>().Play(animationName);
		
		MeshRenderer[] renderers = robotInstance.GetComponentsInChildren<MeshRenderer>();
		for(int i=0; i < renderers.Length; ++i)
		{
			renderers[i].useLightProbes = true;
		}
	}
    
    /// <summary>
    /// Sets the layer on the node and on every descendant depth-first, because a layer set on a
    /// parent does not carry over to its children in Unity.
    /// </summary>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
	
	/// <summary>
	/// Invoked 0.2 s after CallFTUE on the first-fight stage. It points a 5-second bubble at the
	/// energy display on the player card, then enables the fight button and shows its arrow, ending
	/// the lock set by ButtonControl(false).
	/// </summary>
	private void ShowEnergyIntroBubble()
	{
		Transform energyNode = m_playerData.GetEnergyPosition();
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		
		HelpBubble.ShowBubbleFTUE(energyNode.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("intro_energy_short_desc"), 5f);
		
		m_fightButtonArrow.SetActive(true);
		m_fightButton.controlIsEnabled = true;
	}
	
	private void ShowRatingBubble()
	{
		Transform ratingNode = m_playerData.GetRatingPosition();
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		
		// The bubble is nudged 0.8 right and 0.1 down from the rating node, and it stays for 4
		// seconds.
		HelpBubble.ShowBubbleFTUE(ratingNode.position + new Vector3(0.8f,-0.1f,0), InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("intro_card_rating_short_desc"), 4f);
		
		m_fightButtonArrow.SetActive(true);
		m_fightButton.controlIsEnabled = true;
	}
    
    /// <summary>
    /// Buttons the control.
    /// </summary>
    /// <param name="enable">If set to <c>true</c> enable.</param>
	public void ButtonControl(bool enable)
	{
		m_trans.controlIsEnabled = enable ;
		m_closeButton.controlIsEnabled = enable ;
		m_healthBuffButton.controlIsEnabled = enable;
		m_lightAttackBuffButton.controlIsEnabled = enable;
		m_heavyAttackBuffButton.controlIsEnabled = enable ;
	}
    
	/// <summary>
	/// Removes both spawned models so the 3D stage is left empty, then brings back the user data
	/// screen. It always reports success.
	/// </summary>
	public bool HideScreen( bool immidiate = false )
	{
		base.HideScreen( immidiate ) ;
		
        DeleteMyRobot();
        DeleteOpponentRobot();
        
		MenuControllerObject.UserDataScreenObject.ShowScreen(false);
		return true ;
	}
    
	/// <summary>
	/// Refreshes the buff display, rating and difficulty through SetBuffStatus, then gates the
	/// fight on tier. If the generations match, the fight button is shown. Otherwise the
	/// required-tier text is formatted with the opponent's generation as an integer and a get-robot
	/// button takes the fight button's place.
	/// </summary>
	public void UpdateScreen()
	{
		base.UpdateScreen();
		
		SetBuffStatus();
        
        if(m_opponentRobot.GenerationType == UserData.Instance.SelectedRobot.GenerationType)
        {
            m_tierRobotRequired.gameObject.SetActive(false);
            m_fightButton.gameObject.SetActive(true);
            m_getRobot.gameObject.SetActive(false);
        }
        else
        {
            m_fightButton.gameObject.SetActive(false);
            m_tierRobotRequired.gameObject.SetActive(true);
            m_tierRobotRequired.Text = string.Format(GetTextById("tier_robot_required"),(int)m_opponentRobot.GenerationType);
            m_getRobot.gameObject.SetActive(true);
        }
	}
	
	/// <summary>
	/// Returns an empty name no matter what the base call returns.
	/// </summary>
	public string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}
	
	/// <summary>
	/// CloseTheDoor returns how long the door animation takes. LoadGamePlay is scheduled after that
	/// many seconds so the scene only changes once the door is shut.
	/// </summary>
	private void CloseDoor()
	{
		float waitTime = DoorSlider.Instance.CloseTheDoor();
		Invoke("LoadGamePlay",waitTime);
	}
	
	/// <summary>
	/// Sets the arena of the selected level as the next level, then switches to the Loading scene,
	/// which is expected to load it.
	/// </summary>
	private void LoadGamePlay()
	{
		LoadLevel.NextLevel = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].Arena;
		Application.LoadLevel("Loading");
	}
    
    /// <summary>
    /// Rebuilds the list from scratch each time the overlay opens. The currently selected robot
    /// always becomes the first card, followed by the owned robots in the order
    /// OwnedRobotWithSorting returns.
    /// </summary>
    private void InitRobotScrollList()
    {
        m_robotScrollList.ClearList(true);
        CreateCard(UserData.Instance.SelectedRobotName);
        List<RobotRatingStruct> robotDatas;
        UserData.Instance.OwnedRobotWithSorting(out robotDatas);
        
        for(int i=0; i<robotDatas.Count; i++)
        {
            CreateCard(robotDatas[i].RobotName);
        }
    }
    
    /// <summary>
    /// Clones a card, adds it to the scroll list and fills it from a new PlayerRobot built from the
    /// name. The card_holder button is wired to SelectRobotDelegate, which later reads the name
    /// back from the card's robotname label, so that label must show the exact robot name.
    /// </summary>
    private void CreateCard(string robotName)
    {
        GameObject card = Instantiate(robotCardPrefab) as GameObject;
        m_robotScrollList.AddItem(card);
        m_robotScrollList.PositionItems();
        UIButton button = card.transform.Find("Robot_card/card_holder").GetComponent<UIButton>();
        button.SetValueChangedDelegate(SelectRobotDelegate);
        Transform cardData = card.transform.GetChild(0);
        RobotDataFightInfo robotDataFigtInfo = new RobotDataFightInfo(cardData, true);
        robotDataFigtInfo.SetPlayerRobotData(new PlayerRobot(robotName, false));
    }
    
    /// <summary>
    /// Fills the static panels first, then the player card. It then sets m_opponentRobot from the
    /// opponent card, and SetDifficultyLevel needs that value, so the last two steps must stay in
    /// this order.
    /// </summary>
    private void ShowFightInfo()
    {
		SetFightType();
        SetFightCategory();
        SetStarCount();
        SetGoldReward();
        SetGemsReward();
        SetBonusReward();
    
		m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
        m_opponentRobot =  m_opponentData.SetOpponentRobotData(PlayerProgression.Instance.SelectedProgressionLevel);
	    SetDifficultyLevel();
	}
	
	/// <summary>
	/// Each of the first three children of stars is a star slot whose own first child is the lit
	/// marker. Counts 0 to 3 light that many slots from the left. Any other value leaves the
	/// markers as they were.
	/// </summary>
	private void SetStarCount()
	{
		int starCount = PlayerProgression.Instance.GetStarCount(PlayerProgression.Instance.SelectedProgressionLevel);
		switch(starCount)
		{
		case 0:
			stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(false);
			stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
			stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
			break;
		case 1:
			stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
			stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
			stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
			break;
		case 2:
			stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
			stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
			stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
			break;
		case 3:
			stars.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
			stars.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
			stars.GetChild(2).transform.GetChild(0).gameObject.SetActive(true);
			break;
		default:
			break;
		}
	}

    private void SetGoldReward()
    {
        // A level that already has at least one star pays its ReplayReward instead of the
        // first-win reward.
        int fightWinReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightWinReward;
        if(PlayerProgression.Instance.GetStarCount(PlayerProgression.Instance.SelectedProgressionLevel) != 0)
            fightWinReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].ReplayReward;
        
        // The research bonus is the reward times the total coin bonus from support cards, floored.
        // For example, 1500 gold with a bonus of 0.25 gives 375, shown as +375.
        int researchBonus = Mathf.FloorToInt(fightWinReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty,eCardCategory.COINS));
        m_fightWinReward.Text = "∞ " + fightWinReward.ToString("###,###,###");
        // The # pattern prints nothing for zero, so a zero bonus uses its own " +0" format to keep
        // a visible number.
        if(researchBonus == 0)
            m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString(" +0") + "~";
        else
            m_researchBonus.Text = Globals.ResearchBonusColor + researchBonus.ToString(" +###,###,###")+"~";
    }
    
    /// <summary>
    /// Defaults to a dash. A bonus appears only for a boss fight at or beyond the current
    /// progression level when the map screen allows one, and it is taken from the boss bonus entry
    /// indexed by the number of bosses already cleared.
    /// </summary>
    private void SetBonusReward()
    {
        m_bonusReward.Text = "-";
        if(PlayerProgression.Instance.SelectedProgressionLevel < PlayerProgression.Instance.CurrentProgressionLevel)
        {
            return;
        }
        if(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType == eFightType.BOSS && MenuControllerObject.MapScreenObject.CanGiveBonusRewardToPlayer)
        {
            m_bonusReward.Text = "∞ " + MapScreenManager.Instance.BossBonusDataList[PlayerProgression.Instance.ClearedBossCount].GoldReward.ToString();
        }
    }
    
    /// <summary>
    /// Picks a display name in fallback order: the social login name, then the platform game-centre
    /// name, then the localized guest_name text.
    /// </summary>
    private void SetOwnerNames()
    {
        eFightType fightType = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType;
        string playerName = FacebookScript.Instance.GetPlayerName();
        if(string.IsNullOrEmpty(playerName))
        {
            playerName = CustomGCManager.GetGCUserName();
            if(string.IsNullOrEmpty(playerName))
            {
                playerName = GetTextById("guest_name");
            }
        }
    }
	
	/// <summary>
	/// If the full-star reward has not been collected, the level's FullStarReward amount is shown.
	/// Once it has been collected, 0 is shown. Any other enum value leaves the text unchanged.
	/// </summary>
	private void SetGemsReward()
	{
		eGotFullStarReward gotFullStarReward = PlayerProgression.Instance.GetStarReward(PlayerProgression.Instance.SelectedProgressionLevel);
		switch(gotFullStarReward)
		{
		case eGotFullStarReward.NO:
			int fullStarReward = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FullStarReward;
			m_starReward.Text = "‰ " + fullStarReward.ToString();
			break;
		case eGotFullStarReward.YES:	
			m_starReward.Text = "‰ 0";
			break;
		}
	}  	
    
    void SetFightType()
    {
        // Shows one badge for the level's fight type and hides the rest, wiring that badge's tap
        // to its help or cheat callback and setting the matching short description. The TUTORIAL
        // case does not set m_fightDesc, so that label keeps whatever it showed before.
        m_fightType = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType;
        switch(m_fightType)
        {
        case eFightType.TUTORIAL:
            tutorialFightPrefab.SetActive(true);
            tutorialFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(TutorialFightDelegate);
            
            defaultFightPrefab.SetActive(false);
            roundFightPrefab.SetActive(false);
            surviveFightPrefab.SetActive(false);
            timeFightPrefab.SetActive(false);
            bossFightPrefab.SetActive(false);
            break;
            
        case eFightType.KO:
            defaultFightPrefab.SetActive(true);
            defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(DefaultFightDelegate);
            m_fightDesc.Text = GetTextById("komode_short_desc");
            
            tutorialFightPrefab.SetActive(false);
            roundFightPrefab.SetActive(false);
            surviveFightPrefab.SetActive(false);
            timeFightPrefab.SetActive(false);
            bossFightPrefab.SetActive(false);
            break;
            
        case eFightType.ROUND:
            roundFightPrefab.SetActive(true);
            roundFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
            m_fightDesc.Text = GetTextById("roundmode_short_desc");
            
            tutorialFightPrefab.SetActive(false);
            defaultFightPrefab.SetActive(false);
            surviveFightPrefab.SetActive(false);
            timeFightPrefab.SetActive(false);
            bossFightPrefab.SetActive(false);
            break;
            
        case eFightType.SURVIVE:
            surviveFightPrefab.SetActive(true);
            surviveFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(SurviveFightDelegate);
            m_fightDesc.Text = GetTextById("survivalmode_short_desc");
            
            tutorialFightPrefab.SetActive(false);
            defaultFightPrefab.SetActive(false);
            roundFightPrefab.SetActive(false);
            timeFightPrefab.SetActive(false);
            bossFightPrefab.SetActive(false);
            break;
            
        case eFightType.TIME:
            timeFightPrefab.SetActive(true);
            timeFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(TimeFightDelegate);
            m_fightDesc.Text = GetTextById("timemode_short_desc");
            
            tutorialFightPrefab.SetActive(false);
            defaultFightPrefab.SetActive(false);
            roundFightPrefab.SetActive(false);
            surviveFightPrefab.SetActive(false);
            bossFightPrefab.SetActive(false);
            break;
            
        // Boss fights reuse the round description and the round callback. The badge also gets the
        // boss's own texture and alpha texture from boss/other/<BossName> and
        // boss/other/<BossName>_Alpha.
        case eFightType.BOSS:
            tutorialFightPrefab.SetActive(false);
            defaultFightPrefab.SetActive(false);
            roundFightPrefab.SetActive(false);
            surviveFightPrefab.SetActive(false);
            timeFightPrefab.SetActive(false);
            bossFightPrefab.SetActive(true);
            m_fightDesc.Text = GetTextById("roundmode_short_desc");
            
            string bossName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].BossName;
            bossFightPrefab.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/other/" + bossName) as Texture;
            bossFightPrefab.GetComponent<Renderer>().material.SetTexture("_AlphaTex",Resources.Load("boss/other/" + bossName + "_Alpha") as Texture);
            bossFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(RoundFightDelegate);
            break;
        }
    }
    
    private void SetFightCategory()
    {
        // The league title format gets an empty string for its placeholder.
        m_fightTitle.Text = string.Format(GetTextById("league_fight_text"),string.Empty);
	}
	
    /// <summary>
    /// Disables the three buff toggles without changing their indicator state.
    /// </summary>
    private void CantBuyBuff()
    {
        m_healthBuffButton.controlIsEnabled = false;
        m_lightAttackBuffButton.controlIsEnabled = false;
        m_heavyAttackBuffButton.controlIsEnabled = false;
    }
    
	/// <summary>
	/// Compares the selected robot's power with the opponent rating and sorts the gap into four
	/// bands, with thresholds scaled by the opponent's power. Each equipped buff adds one tenth of
	/// its stat to the player's power. For example, rating 500 with health 1200 and the health buff
	/// equipped gives 620. The band chosen here is written to Globals.FightDifficuty, which the
	/// fight button uses to choose the AI file.
	/// </summary>
	private void SetDifficultyLevel()
	{
		float myPower = UserData.Instance.SelectedRobot.Stats.Rating;
		if(BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped)
			myPower+= UserData.Instance.SelectedRobot.Stats.Health.CurrentValue/10.0f;
		if(BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped)				
		myPower+= UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue/10.0f;
		if(BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped)
			myPower+= UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue/10.0f;
		
		float oppPower = m_opponentData.GetRobotRating();
		
        // When w1 or w2 is non-zero, each damage stat is scaled by that weight and added to the
        // player's or the opponent's power.
        float w1 = 0.0f;
        float w2 = 0.0f;
        
        if(w1 != 0)
        {
            myPower += (UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue * w1);
            myPower += (UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue * w1);
        }
        
        
        if(w2 != 0)
        {
            oppPower += m_opponentRobot.Stats.LightDamage.CurrentValue * w2;
            oppPower += m_opponentRobot.Stats.HeavyDamage.CurrentValue * w2;
        }
		// rating is the opponent's lead. With oppPower 100: myPower 110 gives -10, below -5, so
		// easy. myPower 100 gives 0, in [-5, 20), so medium. myPower 75 gives 25, in [20, 45), so
		// hard. myPower 50 gives 50, so extreme.
		float rating = oppPower - myPower;
		if(rating < oppPower*(-0.05f))
		{
			m_difficultyBar.Value = 0.25f;
			m_difficultyBar.SetColor(new Color(0,1,0,1));
			m_difficultyText.Text = GetTextById("difficulty_easy");
            Globals.FightDifficuty = eDifficulty.EASY;
		}
		else if(rating >= oppPower*(-0.05f) && rating < oppPower*(0.2f))
		{
			m_difficultyBar.Value = 0.5f;
			m_difficultyBar.SetColor(new Color(1,1,0,1));
			m_difficultyText.Text = GetTextById("difficulty_medium");
            Globals.FightDifficuty = eDifficulty.MEDIUM;
		}
		else if(rating >= oppPower*(0.2f) && rating < oppPower*(0.45f))
		{
			m_difficultyBar.Value = 0.75f;
			m_difficultyBar.SetColor(new Color(1,0.49f,0,1));
			m_difficultyText.Text = GetTextById("difficulty_hard");
            Globals.FightDifficuty = eDifficulty.HARD;
		}
		else 
		{
			m_difficultyBar.Value = 1.0f;
			m_difficultyBar.SetColor(new Color(1,0,0,1));
			m_difficultyText.Text = GetTextById("difficulty_extreme");
            Globals.FightDifficuty = eDifficulty.EXTREME;
		}
	}    
	
	/// <summary>
	/// Redraws all three buff slots, then recomputes the player card rating and the difficulty, so
	/// any equip change shows up immediately in both.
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
	/// Writes the owned count, then sets the indicators from the status. Buy shows only the buy
	/// marker. Equipped shows the equipped marker and the count. NotEquipped shows only the count.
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
	/// Closes the popup through the menu controller rather than calling HideScreen directly.
	/// </summary>
	private void CloseButtonDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		
		MenuControllerObject.HidePopupScreen();
	}
    
    private void CloseRobotListDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        
        m_robotListScreen.SetActive(false);
    }
    
    /// <summary>
    /// Switches the selected robot to the name printed on the tapped card. The player card,
    /// difficulty, 3D model and tier gate then all read the new UserData.Instance.SelectedRobot.
    /// UpdateScreen also runs SetBuffStatus, which recomputes the difficulty a second time with the
    /// refreshed rating.
    /// </summary>
    private void SelectRobotDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MAP_MOVEMENT"], Globals.SFXVol, false, "amtag_SFX");
        
        string robotName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;
        UserData.Instance.SelectedRobotName = robotName;
        
		m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
		m_robotListScreen.SetActive(false);
        
        SetDifficultyLevel();
        LoadMyRobot();
        UpdateScreen();
    }
    
    private void LoadGarage()
    {
        MenuControllerObject.ShowMenuScreen("GarageScreen");
    }
	
	/// <summary>
	/// An out-of-energy robot opens the refill popup instead of starting. Otherwise the first press
	/// commits the fight. It writes fight type, squads, time and AI settings to Globals, spends one
	/// energy point, then fades out and starts the door and scene-load chain. Later presses are
	/// ignored until ShowScreen runs again.
	/// </summary>
	private void FightButtonDelegate(IUIObject obj)
	{
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2","fight_info_screen","fight_button",0);
		
        if(UserData.Instance.SelectedRobot.RobotEnergy.IsRobotOutOfEnergy)
		{           
            if(UISFXHelper.uiSfxDict.Count > 0)
			    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
            
			MenuControllerObject.ShowMiniPopupScreen("EnergyRefillPopUp");
		}
		else if(!m_bIsFightButtonPressed)
		{
            m_bIsFightButtonPressed = true;
            
            if(UISFXHelper.uiSfxDict.Count > 0)
			    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"],Globals.SFXVol, false, "amtag_SFX");
			
			if(AudioManager.acBGMusic != null)
				StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name,Globals.MusicFadeOutDuration_ExitingFromGarageScene));
			
			// Boss fights are played as ROUND fights. The AI file lookup below uses this mapped
			// type.
			if(m_fightType == eFightType.BOSS)
            {
                Globals.FightType = eFightType.ROUND;
            }
            else
            {
			    Globals.FightType = m_fightType;
            }
			
			// Both squads are cleared first so that each holds exactly one robot for this fight.
			Globals.PlayerSquad.Clear();
			Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
			
			Globals.FightTime = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightTime;
			
			Globals.OpponentSquad.Clear();
			Globals.OpponentSquad.Add(m_opponentRobot);
			
			// The AI file is chosen from the fight type set above and the difficulty band that
			// SetDifficultyLevel last stored.
			Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType,Globals.FightDifficuty);
			Globals.AIParameters.SmartLevelUpPoints = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].SmartLevelUpPoints;
			Globals.AIParameters.SmartLevelDownPoints = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].SmartLevelDownPoints;
			
			// deplete battery of player
			UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
			m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
            
			MenuControllerObject.FadeIn(false,()=>
            {
                CloseDoor();				
            });

			// After spending energy, the battery-full reminder for this robot is rescheduled. Any
			// existing one with the same id is removed first, then a new one is set for now plus
			// the seconds left until full.
			if(!UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull)
			{
				string notificationId = "robot_battery_full_for_" + UserData.Instance.SelectedRobotName;
				CustomLocalNotificationManager.RemoveNotification(notificationId);
				DateTime notificationTime = System.DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.RobotEnergy.SecondsLeftToBatteryFull);
				string notificationMessage = string.Format(GetTextByTextID("robot_battery_full"),GetTextByTextID("robot_name_" + UserData.Instance.SelectedRobotName));
				CustomLocalNotificationManager.ScheduleLocalNotification(notificationId,notificationMessage,notificationTime,"ironkill_notification_sound",1,"noimage",true);
			}
		}
	}
	
	/// <summary>
	/// BuffType is set first because the analytics event below reads it, and EquipBuff and
	/// UnEquipBuff take no argument. With at least one owned, a tap toggles Equipped and
	/// NotEquipped; a Buy status leaves the buff unchanged. With none owned, the buff purchase
	/// popup opens instead.
	/// </summary>
	private void HealthBuffButtonDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        
		BuffManager.Instance.BuffType = eBuffType.Health;
		if(BuffManager.Instance.NumberHealthBuff > 0)
		{
			switch(BuffManager.Instance.HealthBuffStatus)	
			{
				case eBuffStatus.Equipped:
					BuffManager.Instance.UnEquipBuff();
					break;
				case eBuffStatus.NotEquipped:
					BuffManager.Instance.EquipBuff();
					break;
			}
			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen") ;
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2","buff",BuffManager.Instance.BuffType.ToString(),"view",0);
		}
	}
	
	/// <summary>
	/// Same toggle-or-buy flow as the health buff, applied to the light attack buff.
	/// </summary>
	private void LightAttackBuffButtonDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        
		BuffManager.Instance.BuffType = eBuffType.LightAttack;
		if(BuffManager.Instance.NumberLightAttackBuff > 0)
		{
			switch(BuffManager.Instance.LightAttackBuffStatus)	
			{
				case eBuffStatus.Equipped:
					BuffManager.Instance.UnEquipBuff();
					break;
				case eBuffStatus.NotEquipped:
					BuffManager.Instance.EquipBuff();
					break;
			}
			SetBuffStatus();
		}
		else
		{
            MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen") ;
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2","buff",BuffManager.Instance.BuffType.ToString(),"view",0);
		}
	}
	
	/// <summary>
	/// Same toggle-or-buy flow as the health buff, applied to the heavy attack buff.
	/// </summary>
	private void HeavyAttackBuffButtonDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        
		BuffManager.Instance.BuffType = eBuffType.HeavyAttack;
		if(BuffManager.Instance.NumberHeavyAttackBuff > 0)
		{
			switch(BuffManager.Instance.HeavyAttackBuffStatus)	
			{
				case eBuffStatus.Equipped:
					BuffManager.Instance.UnEquipBuff();
					break;
				case eBuffStatus.NotEquipped:
					BuffManager.Instance.EquipBuff();
					break;
			}
			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen") ;
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2","buff",BuffManager.Instance.BuffType.ToString(),"view",0);
		}
	}
	
    /// <summary>
    /// Cards are rebuilt before the overlay is shown, and PositionItems runs again once it is
    /// active so the items are laid out in the visible list. Any open help bubble is hidden so it
    /// does not sit on top of the list.
    /// </summary>
    private void OpenRobotListButtonDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        InitRobotScrollList();
        m_robotListScreen.SetActive(true);
        HelpBubble.HideBubble();
        m_robotScrollList.PositionItems();
    }
    
	/// <summary>
	/// The tutorial badge only shows its description. It has no cheat path.
	/// </summary>
	private void TutorialFightDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        
		HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("tutorialmode_short_desc"), 4f);
	}
	
	private void DefaultFightDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        
		// With cheats enabled, tapping the badge skips the fight and goes straight to a win.
		// Otherwise it shows the mode description for 4 seconds.
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("komode_short_desc"), 4f);
		}
	}
	
	private void RoundFightDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("roundmode_short_desc"), 4f);
		}
	}
	
	private void SurviveFightDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("survivalmode_short_desc"), 4f);
		}
	}
	
	private void TimeFightDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        
		if(Globals.CheatEnabled)
		{
			WinFight();
		}
		else
		{
			HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.TopLeft, string.Empty, GetTextById("timemode_short_desc"), 4f);
		}
	}
	
	private void DifficultyInfoButtonDelegate(IUIObject obj)
	{
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        
        // Shows the explanation for the band stored by the last SetDifficultyLevel call. It
        // follows the currently selected robot and buffs.
        switch(Globals.FightDifficuty)
        {
            case eDifficulty.EASY:
                HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("easy_difficulty_info"), 4f);
                break;
            case eDifficulty.MEDIUM:
                HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("medium_difficulty_info"), 4f);
                break;
            case eDifficulty.HARD:
                HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("hard_difficulty_info"), 4f);
                break;
            case eDifficulty.EXTREME:
                HelpBubble.ShowBubble(obj.transform.position,InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("extreme_difficulty_info"), 4f);
                break;
        }
	}
	
	/// <summary>
	/// Cheat win path. It adds both robots to the squads, sets the result to WIN with three stars,
	/// and opens the result screen directly, without spending energy or loading the arena.
	/// </summary>
	private void WinFight()
	{
		Globals.PlayerSquad.Clear();
		Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
		Globals.OpponentSquad.Clear();
		Globals.OpponentSquad.Add(m_opponentRobot);
		Globals.FightResult = eFightResult.WIN;
        Globals.WinStarCount = 3;
		MenuControllerObject.ShowMenuScreen("LeagueFightResultScreen");
	}
    
    private void GetRobotDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        
        // Maps the opponent's generation to the matching tier filter for the robot cards screen.
        // Generations outside G_I to G_IV leave the filter unchanged.
        switch(m_opponentRobot.GenerationType)
        {
        case eGenerationType.G_I:
            MenuControllerObject.RobotsCardsScreen.SpecificTier = eTierType.TIER_I;
            break;
        case eGenerationType.G_II:
            MenuControllerObject.RobotsCardsScreen.SpecificTier = eTierType.TIER_II;
            break;
        case eGenerationType.G_III:
            MenuControllerObject.RobotsCardsScreen.SpecificTier = eTierType.TIER_III;
            break;
        case eGenerationType.G_IV:
            MenuControllerObject.RobotsCardsScreen.SpecificTier = eTierType.TIER_IV;
            break;
        default:
            break;
        }
        
        MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
    }
    
	/// <summary>
	/// Redraws the player card with the robot's current stored energy.
	/// </summary>
	public void GiveFullEnergyToPlayer()
    {
    	m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
    }
    
    /// <summary>
    /// Redraws the player card with an energy value of 1, without reading the robot's stored
    /// energy.
    /// </summary>
    public void GiveEnergyToPlayer()
    {
        m_playerData.SetPlayerEnergy(1);
    }
}
