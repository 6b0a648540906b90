/*
 * Runs the robot upgrade menu. It shows the selected robot's rating, energy, abilities and three
 * upgradeable stats, and offers four actions: buy each stat's next stage with gold (a timed
 * delivery followed by a manual install), buy it with gems (installed at once), skip a running
 * delivery with gems, or buy every remaining stage with gems. ShowScreen picks a default upgrade
 * through SetPendingAndLowPriceItemPriority, then RefreshScreen refills the tab lists and reopens
 * that upgrade through ShowDefaultUpgrade and the per-stat Show methods. Every buy, skip and
 * install handler first changes the robot and the balance on UserData.Instance, then calls
 * UserDataScreenObject.UpdateScreen and RefreshScreen so the panels are rebuilt from the new
 * state. While FTUE.Instance reports the tutorial as incomplete, the same handlers disable
 * controls, show guide arrows and advance the tutorial stage.
 */
using System;
using UnityEngine;
using ArabicSupport;

/// <summary>
/// This class is a controller class for the upgrade menu
/// </summary>
public class UpgradeScreen : MenuBaseScreen, IMenuScreen
{
	private const float UPGRADE_SLOT_WIDTH = 0.335f;
	/// <summary>
	/// Screen name that BackScreenName returns and that the back button passes to
	/// MenuControllerObject.ShowMenuScreen. This class only reads it and never assigns it.
	/// </summary>
	public string BackScreen;
	private UIButton m_backButton;
	/// <summary>
	/// Found with GameObject.Find, so it is looked up in the whole scene rather than under this
	/// screen. Its children upgrade_health, upgrade_light_damage, upgrade_heavy_damage and
	/// upgrade_allparts are the part previews. HideAllUpgradeDetail switches all four off, and each
	/// Show method or the full tab then switches one back on.
	/// </summary>
	private Transform m_robotParts;
	/// <summary>
	/// Tab radio buttons. The parts tab shows m_partList and the per-stat upgrades; the full tab
	/// shows m_fullList and the buy-everything offer. RefreshScreen reads their Value to decide
	/// which list to fill and what to show afterwards.
	/// </summary>
	private UIRadioBtn m_partsUpgrade;
	private UIRadioBtn m_fullUpgrade;
	private GameObject m_partList;
	private GameObject m_fullList;
	/// <summary>
	/// Card holders around each stat's radio button. A click on a holder only sets the matching
	/// radio button's Value to true, and that radio button's own delegate then opens the stat.
	/// </summary>
	private UIButton m_healthUpgradeHolder;
	private UIButton m_lightDamageUpgradeHolder;
	private UIButton m_heavyDamageUpgradeHolder;
	/// <summary>
	/// Per-stat radio buttons. Their value-changed delegates (HealthUpgradeClick and the others)
	/// record the stat in m_defaultUpgrade and build its detail panel.
	/// </summary>
	private UIRadioBtn m_healthUpgradeButton;
	private UIRadioBtn m_lightDamageUpgradeButton;
	private UIRadioBtn m_heavyDamageUpgradeButton;
	private UIButton m_robotLogo;
	private SpriteText m_stRating;
	private SpriteText m_stGeneration;
	private EnergyMeter m_energyMeter;
	private SpriteText m_stHealth;
	private SpriteText m_stLightDamage;
	private SpriteText m_stHeavyDamage;
	/// <summary>
	/// Per-stat detail panels. Each has buy, finish and install children, and the Show methods
	/// switch on the one that matches the upgrade's state. For a stat already at MAX_UPGRADE the
	/// panel stays hidden, and only the status text shows the completed label.
	/// </summary>
	private GameObject m_healthUpgradeDetail;
	private GameObject m_lightDamageUpgradeDetail;
	private GameObject m_heavyDamageUpgradeDetail;
	private GameObject m_fullUpgradeDetail;
	private UIButton m_factionImage;
	private UIButton m_healthInfoButton;
	private UIButton m_lightDamageInfoButton;
	private UIButton m_heavyDamageInfoButton;
	/// <summary>
	/// Upgrade to reopen after each refresh. SetPendingAndLowPriceItemPriority sets it when the
	/// screen opens, each stat click handler overwrites it, and ShowDefaultUpgrade reads it. So
	/// after a purchase or install, RefreshScreen returns to the stat the player was viewing.
	/// </summary>
	private eUpgradeType m_defaultUpgrade;
	/// <summary>
	/// Current rating bar and projected rating bar, both filled with a fraction of MaxRating. The
	/// projected bar is reset to 0 in HideAllUpgradeDetail and set again by whichever upgrade is
	/// shown.
	/// </summary>
	private UIProgressBar m_ratingBar;
	private UIProgressBar m_ratingBarProjected;
	/// <summary>
	/// Rating that the shown upgrade would add: a tenth of its UpgradeValue for one stage, or
	/// MaxRating minus Rating for the full upgrade.
	/// </summary>
	private float m_projectedRating;
	private SpriteText m_stStage;
	private SpriteText m_stUpgradeName;
	private SpriteText m_stUpgradeDesc;
	/// <summary>
	/// Not found in GetAllHandler. ShowRobotAbilities assigns it to the freshly instantiated
	/// unique-ability button, and RefreshScreen disables that button when the ability is locked.
	/// </summary>
	private UIButton m_uniqueAbility;
	private SpriteText m_stHealthUpgradeStatus;
	private SpriteText m_stLightDamageUpgradeStatus;
	private SpriteText m_stHeavyDamageUpgradeStatus;
	private SpriteText m_stFullUpgradeStatus;
	/// <summary>
	/// Hologram driven only through Status with the strings "SetActiveFalse", "SetActiveTrue" and
	/// "Completed". The last call made in a handler decides what stays shown.
	/// </summary>
	private RobotShopHologram m_upgradingText;
	/// <summary>
	/// Prefix joined with the robot's Faction string to form the title key for the faction help
	/// bubble.
	/// </summary>
	private string text_id_faction = "faction_";
	/// <summary>
	/// Text key for the label written into a status text once an upgrade stage is finished.
	/// </summary>
	private string text_id_complete = "installed_label";
	/// <summary>
	/// Badges on the part cards. ShowBadge shows one for each stat whose upgrade is waiting to be
	/// installed, and each install handler hides its own badge.
	/// </summary>
	private GameObject m_healthBadge;
	private GameObject m_lightAttackBadge;
	private GameObject m_heavyAttackBadge;
	/// <summary>
	/// Tutorial guide arrows pointing at the build (buy) button, the deliver area and the health
	/// card. ShowScreen hides all three, and the tutorial branches in the stat handlers switch them
	/// on and off.
	/// </summary>
	private GameObject m_buildArrow;
	private GameObject m_deliverArrow;
	private GameObject m_selectHealthArrow;
	
	/// <summary>
	/// This function is called when an object instance is been create
	/// </summary>
	private void Awake()
	{
		// The base class's Awake runs first, then every reference and button delegate is wired
		// here. This makes the fields usable before ShowScreen or any click can run.
		base.Awake();
		
		GetAllHandler();
	}
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start()
	{
		// Only forwards to the base class; the screen has no per-start setup of its own.
		base.Start();
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	private void Update()
	{
		// Only forwards to the base class; this screen does no per-frame work, since countdowns
		// and buttons run their own components.
		base.Update();
	}
	
	/// <summary>
	/// Get references for interactable UI objects
	/// </summary>
	public void GetAllHandler()
	{
		// Most references are found by transform.Find paths relative to this screen, which also
		// finds inactive children. A renamed node makes the lookup return null, and the chained
		// GetComponent or gameObject then throws here in Awake.
		m_backButton = transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
		// GameObject.Find searches the whole scene but only returns active objects. The robot
		// parts object, and the UpgradeText object found at the end of this method, must therefore
		// be active when this screen wakes.
		m_robotParts = GameObject.Find("cards/robotparts").transform;
		m_partsUpgrade = transform.Find("BC/bottom_bar/parts_radioBtn").GetComponent<UIRadioBtn>();
		m_fullUpgrade = transform.Find("BC/bottom_bar/full_radioBtn").GetComponent<UIRadioBtn>();
		m_partsUpgrade = transform.Find("BC/bottom_bar/parts_radioBtn").GetComponent<UIRadioBtn>();
		m_fullUpgrade = transform.Find("BC/bottom_bar/full_radioBtn").GetComponent<UIRadioBtn>();
		m_partList = transform.Find("BC/Cards/parts_list").gameObject;
		m_fullList = transform.Find("BC/Cards/full_list").gameObject;
		m_stRating = transform.Find("CR/upgrade/info_bar/rating").GetComponent<SpriteText>();
		m_stGeneration = transform.Find("CR/upgrade/info_bar/gen").GetComponent<SpriteText>();
		m_energyMeter = transform.Find("CR/upgrade/info_bar/energy/energy_bg").GetComponent<EnergyMeter>();
		m_stHealth = transform.Find("CR/upgrade/upgrade_panel/health/value").GetComponent<SpriteText>();
		m_stLightDamage = transform.Find("CR/upgrade/upgrade_panel/light_damage/value").GetComponent<SpriteText>();
		m_stHeavyDamage = transform.Find("CR/upgrade/upgrade_panel/heavy_damage/value").GetComponent<SpriteText>();
		m_healthUpgradeHolder = transform.Find("BC/Cards/parts_list/health/holder").GetComponent<UIButton>();
		m_lightDamageUpgradeHolder = transform.Find("BC/Cards/parts_list/light_damage/holder").GetComponent<UIButton>();
		m_heavyDamageUpgradeHolder = transform.Find("BC/Cards/parts_list/heavy_damage/holder").GetComponent<UIButton>();
		m_healthUpgradeButton = transform.Find("BC/Cards/parts_list/health/holder/button").GetComponent<UIRadioBtn>();
		m_lightDamageUpgradeButton = transform.Find("BC/Cards/parts_list/light_damage/holder/button").GetComponent<UIRadioBtn>();
		m_heavyDamageUpgradeButton = transform.Find("BC/Cards/parts_list/heavy_damage/holder/button").GetComponent<UIRadioBtn>();
		m_healthUpgradeDetail = transform.Find("CR/upgrade/upgrade_panel/health/upgrade_detail").gameObject;
		m_lightDamageUpgradeDetail = transform.Find("CR/upgrade/upgrade_panel/light_damage/upgrade_detail").gameObject;
		m_heavyDamageUpgradeDetail = transform.Find("CR/upgrade/upgrade_panel/heavy_damage/upgrade_detail").gameObject;
		m_fullUpgradeDetail = transform.Find("CR/upgrade/upgrade_panel/full_upgrade/upgrade_detail").gameObject;
		m_robotLogo = transform.Find("CR/upgrade/robot_logo").GetComponent<UIButton>();
		// Located by name through Utility.FindTransform rather than by a fixed path like the other
		// references.
		m_factionImage = Utility.FindTransform (transform, "faction_image").GetComponent<UIButton>();
		m_healthInfoButton = transform.Find("CR/upgrade/upgrade_panel/health/stats").GetComponent<UIButton>();
		m_lightDamageInfoButton = transform.Find("CR/upgrade/upgrade_panel/light_damage/stats").GetComponent<UIButton>();
		m_heavyDamageInfoButton = transform.Find("CR/upgrade/upgrade_panel/heavy_damage/stats").GetComponent<UIButton>();
		m_ratingBar = transform.Find("CR/upgrade/info_bar/rating_bar").GetComponent<UIProgressBar>();
		m_ratingBarProjected = transform.Find("CR/upgrade/info_bar/rating_bar_projected").GetComponent<UIProgressBar>();
		m_stStage = transform.Find("CC/upgrade_stage").GetComponent<SpriteText>();
		m_stUpgradeName = transform.Find("CC/upgrade_name").GetComponent<SpriteText>();
		m_stUpgradeDesc = transform.Find("CC/upgrade_description").GetComponent<SpriteText>();
		m_stHealthUpgradeStatus = transform.Find("CR/upgrade/upgrade_panel/health/upgrade_status").GetComponent<SpriteText>();
		m_stLightDamageUpgradeStatus = transform.Find("CR/upgrade/upgrade_panel/light_damage/upgrade_status").GetComponent<SpriteText>();
		m_stHeavyDamageUpgradeStatus = transform.Find("CR/upgrade/upgrade_panel/heavy_damage/upgrade_status").GetComponent<SpriteText>();
		m_stFullUpgradeStatus = transform.Find("CR/upgrade/upgrade_panel/full_upgrade/upgrade_status").GetComponent<SpriteText>();
		
		m_healthBadge = transform.Find("BC/Cards/parts_list/health/holder/badge").gameObject;
		m_lightAttackBadge = transform.Find("BC/Cards/parts_list/light_damage/holder/badge").gameObject;
		m_heavyAttackBadge = transform.Find("BC/Cards/parts_list/heavy_damage/holder/badge").gameObject;
		m_buildArrow = transform.Find("CR/upgrade/bg/build_arrow").gameObject;
		m_deliverArrow = transform.Find("CR/upgrade/bg/deliever_arrow").gameObject;
		m_selectHealthArrow = transform.Find("BC/Cards/selectHealth_arrow").gameObject;
		
    	// These delegates are attached once, here in Awake. Buttons inside the detail panels are
    	// bound again each time a panel is built, in the Show and upgrade methods.
    	m_partsUpgrade.SetValueChangedDelegate(PartsUpgradeClick);
    	m_fullUpgrade.SetValueChangedDelegate(FullUpgradeClick);
    	m_healthUpgradeHolder.SetValueChangedDelegate(HealthUpgradeHolderClick);
    	m_lightDamageUpgradeHolder.SetValueChangedDelegate(LightDamageUpgradeHolderClick);
    	m_heavyDamageUpgradeHolder.SetValueChangedDelegate(HeavyDamageUpgradeHolderClick);
    	m_healthUpgradeButton.SetValueChangedDelegate(HealthUpgradeClick);
		m_lightDamageUpgradeButton.SetValueChangedDelegate(LightDamageUpgradeClick);
		m_heavyDamageUpgradeButton.SetValueChangedDelegate(HeavyDamageUpgradeClick);
		m_backButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_factionImage.SetValueChangedDelegate(FactionInfoClick);
		m_healthInfoButton.SetValueChangedDelegate(HealthInfoClick);
		m_lightDamageInfoButton.SetValueChangedDelegate(LightDamageInfoClick);
		m_heavyDamageInfoButton.SetValueChangedDelegate(HeavyDamageInfoClick);

		// The hologram is looked up in the whole scene, not under this screen.
		m_upgradingText = GameObject.Find("UpgradeText").GetComponent<RobotShopHologram>(); 
    }
	
	/// <summary>
	/// Shows given screen
	/// </summary>
	public void ShowScreen(bool immidiate=false)
	{
		// Order matters here. Static robot data (logo, generation, faction, energy, abilities) is
		// filled first. The tutorial lock is then applied, the default upgrade is chosen, and only
		// then is the screen refreshed, so that RefreshScreen and ShowDefaultUpgrade see the
		// chosen m_defaultUpgrade.
		this.gameObject.SetActive(true);
		m_buildArrow.SetActive(false);
		m_deliverArrow.SetActive(false);
		m_selectHealthArrow.SetActive(false);
		//Change Logo
		m_robotLogo.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_logo/"+ UserData.Instance.SelectedRobot.StateManagerDataName);
		// The logo's second texture goes into the shader's _AlphaTex slot. It is loaded from the
		// same folder under the robot's StateManagerDataName plus "_Alpha".
		m_robotLogo.GetComponent<Renderer>().material.SetTexture( "_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_logo/"+ UserData.Instance.SelectedRobot.StateManagerDataName+ "_Alpha"));
		
		// A selected robot name containing "_se" switches on the pro_robot marker under the logo;
		// any other name switches it off.
		if(UserData.Instance.SelectedRobotName.Contains("_se"))
		{
			m_robotLogo.transform.Find("pro_robot").gameObject.SetActive(true);
		}
		else{
			m_robotLogo.transform.Find("pro_robot").gameObject.SetActive(false);
		}
		
		
		// Generation is used as a text key, so the label shows the localized text for that value
		// rather than the raw value.
		m_stGeneration.Text = GetTextById (UserData.Instance.SelectedRobot.Generation);
		EnableRobotFaction(UserData.Instance.SelectedRobot.Faction);
		// The energy meter is given the robot's current energy and then told to redraw.
		m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.CurrentEnergy;
		m_energyMeter.UpdateRobotEnergy();
		ShowRobotAbilities();
    	// Clears any projection left from the previous visit before a new upgrade is shown.
    	m_projectedRating = 0;
		
		// Runs before RefreshScreen so the tutorial button lock is in place. RefreshScreen can
		// then re-enable the back button once the first health stage exists.
		CallFTUE();
		
		// Chooses m_defaultUpgrade; it must run before RefreshScreen, whose ShowDefaultUpgrade
		// reads it.
		SetPendingAndLowPriceItemPriority();
		// If the parts tab is already selected, setting Value to true again would not be a change,
		// so RefreshScreen is called directly. Otherwise, selecting the tab lets PartsUpgradeClick
		// show the list and refresh.
		if ( m_partsUpgrade.Value == true )
			RefreshScreen();
		else
			m_partsUpgrade.Value = true;
		
		// Badges are set last, after any delivery that RefreshScreen's DeliverPendingUpgrades may
		// have completed.
		ShowBadge();
	}
	
	/// <summary>
	/// While the tutorial is incomplete, the navigation and tab controls start disabled. Later
	/// tutorial steps in this class re-enable the back button and the health holder one at a time.
	/// </summary>
	private void CallFTUE()
	{
		if ( !FTUE.Instance.IsFTUEComplete )
		{
			ButtonControl ( false );
		}
	}
	
	/// <summary>
	/// Toggles the back button, the three part holders and both tabs together. The per-stat radio
	/// buttons, info buttons and the buy buttons inside the detail panels are not affected.
	/// </summary>
	public void ButtonControl(bool enable)
	{
		m_backButton.controlIsEnabled = enable;
		m_healthUpgradeHolder.controlIsEnabled = enable;
		m_lightDamageUpgradeHolder.controlIsEnabled = enable;
		m_heavyDamageUpgradeHolder.controlIsEnabled = enable;
		m_fullUpgrade.controlIsEnabled = enable;
		m_partsUpgrade.controlIsEnabled = enable;
	}
	
	/// <summary>
	/// Hides current screen
	/// </summary>
	public bool HideScreen(bool immidiate=false)
	{
		// The cloud auto-save is triggered before the screen closes, after any purchases made on
		// it.
		FileSystem.Instance.AutoSaveToCloud();
		
		this.gameObject.SetActive(false);
		
		// hide the robot shop hologram wheel.
		m_upgradingText.Status( "SetActiveFalse" );

		// After closing, the garage screen updates its rating display, and the shared XP bar is
		// given the projection for an empty id, replacing the projection this screen may have set.
		MenuControllerObject.GarageScreenObject.SetRatingUpdateScreen();
		MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar ( XPManager.Instance.ProjectedXP(string.Empty) );
		
		// Always reports that the screen was hidden.
		return true;
	}
	
	/// <summary>
	/// Refreshes the screen and marks the hologram as completed
	/// </summary>
	public void UpdateScreen()
	{
		// Public refresh that also leaves the hologram in its completed state. The countdowns set
		// up in this class receive this screen through their UpdateScreen field.
		RefreshScreen ();
		m_upgradingText.Status( "Completed" );
	}
	
	/// <summary>
	/// Return the screen to the game should back to when back button is clooked
	/// </summary>
	public string BackScreenName()
	{
		return BackScreen;
	}
	
	/// <summary>
	/// Show badges for upgrades waiting to be installed
	/// </summary>
	private void ShowBadge()
	{
		// All three badges are hidden first, then each is shown again only if its stat has an
		// upgrade waiting to be installed. Calling this repeatedly therefore never leaves a stale
		// badge.
		m_healthBadge.SetActive(false);
		m_lightAttackBadge.SetActive(false);
		m_heavyAttackBadge.SetActive(false);
		
		if(UserData.Instance.SelectedRobot.IsHealthUpgradeInstallPending)
		{
			m_healthBadge.SetActive(true);
		}
		
		if(UserData.Instance.SelectedRobot.IsLightDamageUpgradeInstallPending)
		{
			m_lightAttackBadge.SetActive(true);
		}
		
		if(UserData.Instance.SelectedRobot.IsHeavyDamageUpgradeInstallPending)
		{
			m_heavyAttackBadge.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hide all upgrade details
	/// </summary>
	private void HideAllUpgradeDetail()
	{
		// Resets the shared display before a different upgrade is drawn. The three stat values go
		// back to plain upgraded values without a bonus, both projections go to zero, and every
		// part preview, detail panel and status text is cleared. Each Show method starts by
		// calling this, so only one upgrade's details are ever visible.
		m_stHealth.Text = UserData.Instance.SelectedRobot.Stats.Health.UpgradedValue.ToString();
		m_stLightDamage.Text = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradedValue.ToString();
		m_stHeavyDamage.Text = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradedValue.ToString();
		m_ratingBarProjected.Value = 0f;
		MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar ( 0 );
		
		m_robotParts.Find("upgrade_health").gameObject.SetActive(false);
		m_robotParts.Find("upgrade_light_damage").gameObject.SetActive(false);
		m_robotParts.Find("upgrade_heavy_damage").gameObject.SetActive(false);
		m_robotParts.Find("upgrade_allparts").gameObject.SetActive(false);
		
		m_healthUpgradeDetail.SetActive(false);
		m_lightDamageUpgradeDetail.SetActive(false);
		m_heavyDamageUpgradeDetail.SetActive(false);
		m_fullUpgradeDetail.SetActive(false);
		
		m_stHealthUpgradeStatus.Text = string.Empty;
		m_stLightDamageUpgradeStatus.Text = string.Empty;
		m_stHeavyDamageUpgradeStatus.Text = string.Empty;
		m_stFullUpgradeStatus.Text = string.Empty;
	}
	
	/// <summary>
	/// Refresh screen
	/// </summary>
	private void RefreshScreen()
	{
		// DeliverPendingUpgrades runs before anything is read from the robot, so the stage texts,
		// statuses and panels built below reflect its result. A refresh after a delivery time has
		// passed can therefore show the install button instead of the countdown.
		UserData.Instance.SelectedRobot.DeliverPendingUpgrades();
		HideAllUpgradeDetail();
		// Reset the wheel off
		m_upgradingText.Status( "SetActiveFalse" );
		
		// Only the list of the active tab is filled. Each card shows stage over maximum, for
		// example UpgradeStage 2 with MAX_UPGRADE 5 gives "2/5".
		if (m_partsUpgrade.Value == true)
		{
			m_partList.transform.Find("Mover/health/holder/stage_txt").GetComponent<SpriteText>().Text = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE;
			m_partList.transform.Find("Mover/light_damage/holder/stage_txt").GetComponent<SpriteText>().Text = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE;
			m_partList.transform.Find("Mover/heavy_damage/holder/stage_txt").GetComponent<SpriteText>().Text = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE;
		
			// The status toggle reads finished only when the stage equals MAX_UPGRADE exactly; any
			// other stage shows pending.
			if(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage == UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
			{
				m_partList.transform.Find("Mover/health/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
			}
			else
			{
				m_partList.transform.Find("Mover/health/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
			}
			
			if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
			{
				m_partList.transform.Find("Mover/light_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
			}
			else
			{
				m_partList.transform.Find("Mover/light_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
			}
			
			if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
			{
				m_partList.transform.Find("Mover/heavy_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
			}
			else
			{
				m_partList.transform.Find("Mover/heavy_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
			}
		}
		
		// The full tab repeats the same stage texts and statuses on its own list, whose nodes sit
		// directly under Mover without a holder level.
		if(m_fullUpgrade.Value == true)
		{
			m_fullList.transform.Find("Mover/health/stage_txt").GetComponent<SpriteText>().Text = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE;
			m_fullList.transform.Find("Mover/light_damage/stage_txt").GetComponent<SpriteText>().Text = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE;
			m_fullList.transform.Find("Mover/heavy_damage/stage_txt").GetComponent<SpriteText>().Text = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE;
		
			if(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage == UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
			{
				m_fullList.transform.Find("Mover/health/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
			}
			else
			{
				m_fullList.transform.Find("Mover/health/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
			}
			
			if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
			{
				m_fullList.transform.Find("Mover/light_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
			}
			else
			{
				m_fullList.transform.Find("Mover/light_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
			}
			
			if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
			{
				m_fullList.transform.Find("Mover/heavy_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
			}
			else
			{
				m_fullList.transform.Find("Mover/heavy_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
			}
		}
		
		// The rating text is the raw Rating prefixed with a fixed glyph.
		m_stRating.Text = "†" + UserData.Instance.SelectedRobot.Stats.Rating.ToString();
		// The bar fill is Rating divided by MaxRating, computed in float as 1f/MaxRating*Rating.
		// For example, Rating 20 with MaxRating 50 gives 0.02 * 20 = 0.4.
		m_ratingBar.Value = (1f/UserData.Instance.SelectedRobot.Stats.MaxRating*UserData.Instance.SelectedRobot.Stats.Rating);
		
		// m_uniqueAbility was assigned by ShowRobotAbilities, which ShowScreen calls before this
		// method, so the locked ability's button is disabled here.
		if(UserData.Instance.SelectedRobot.UniqueAbility.Status == eAbilityStatus.LOCK)
		{
			m_uniqueAbility.controlIsEnabled = false;
		}
		
		// During the tutorial, once the first health stage is installed (UpgradeStage above 0),
		// the mini popup is closed and the back button is enabled again.
		if ( !FTUE.Instance.IsFTUEComplete && UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage > 0 )
		{
			MenuControllerObject.HideMiniPopupScreen( );
			m_backButton.controlIsEnabled = true;
		}
		
		// On the parts tab the default upgrade is reopened. On the full tab only the all-parts
		// preview is switched back on, because HideAllUpgradeDetail above turned it off.
		if (m_partsUpgrade.Value == true)
			ShowDefaultUpgrade();
		else
			m_robotParts.Find("upgrade_allparts").gameObject.SetActive(true);
		
	}
	
	private void EnableRobotFaction(string strFaction)
	{
		// Enum.Parse is case-sensitive and throws an ArgumentException when the faction string
		// matches no eFactionType name. The parsed name is lowercased to form the Resources path
		// of the faction image.
		eFactionType f = (eFactionType)Enum.Parse(typeof(eFactionType), strFaction);
		m_factionImage.SetTexture(Resources.Load("events_images/" + f.ToString().ToLower()) as Texture2D);
	}
	
	private void SetPendingAndLowPriceItemPriority()
	{
		// Chooses which upgrade ShowScreen opens first, by this priority: a pending install
		// (Health, then LightDamage, then HeavyDamage); then a running delivery; and otherwise the
		// unfinished stat with the lowest gold price. min holds the lowest price seen so far, and
		// 0 means none has been seen yet.
		int min = 0;
		m_projectedRating = 0;
		m_defaultUpgrade = eUpgradeType.None;
		if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.Health))
		{
			m_defaultUpgrade = eUpgradeType.Health;
			return;
		}
		if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.LightDamage))
		{
			m_defaultUpgrade = eUpgradeType.LightDamage;
			return;
		}
		if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.HeavyDamage))
		{
			m_defaultUpgrade = eUpgradeType.HeavyDamage;
			return;
		}
		// A running Health delivery wins once no install is pending. The delivery checks for the
		// other two stats are interleaved with the price comparison below, but any of them still
		// returns at once when reached.
		if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.Health))
		{
			m_defaultUpgrade = eUpgradeType.Health;
			return;
		}
		// Each stat's detail panel is hidden as the scan passes it, so a panel can be left hidden
		// even on the paths that return early.
		m_healthUpgradeDetail.SetActive(false);
		// Health is the first price candidate, so when it is unfinished it simply takes min. For
		// example, at Health price 100 a later LightDamage price of 300 does not replace it.
		if((UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage) < UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
		{
			m_defaultUpgrade = eUpgradeType.Health;
			min = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold;
		}
		if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.LightDamage))
		{
			m_defaultUpgrade = eUpgradeType.LightDamage;
			return;
		}
		m_lightDamageUpgradeDetail.SetActive(false);
		if((UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage) < UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
		{
			// Replaces the choice only for a strictly lower price, so on a tie the earlier stat
			// stays chosen. The min == 0 branch below adopts this price when nothing was chosen
			// yet, for example when Health is already at its maximum.
			if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold < min)
			{
				min = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
				m_defaultUpgrade = eUpgradeType.LightDamage;
			}
			else if(min == 0)
			{
				min = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
				m_defaultUpgrade = eUpgradeType.LightDamage;
			}
		}
		if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.HeavyDamage))
		{
			m_defaultUpgrade = eUpgradeType.HeavyDamage;
			return;
		}
		m_heavyDamageUpgradeDetail.SetActive(false);
		if((UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage) < UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
		{
			// Same rule for HeavyDamage. For example, with Health finished, LightDamage at 300 and
			// HeavyDamage at 200, min becomes 300 for LightDamage and is then replaced by
			// HeavyDamage's 200. If every stat is finished, m_defaultUpgrade stays None.
			if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold < min)
			{
				min = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
				m_defaultUpgrade = eUpgradeType.HeavyDamage;
			}
			else if(min == 0)
			{
				min = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
				m_defaultUpgrade = eUpgradeType.HeavyDamage;
			}
		}
	}
	
	/// <summary>
	/// Show the upgrade with highest priority
	/// </summary>
	private void ShowDefaultUpgrade()
	{
		// None means nothing was pending or unfinished, so the health upgrade is shown.
		if(m_defaultUpgrade == eUpgradeType.None)
			m_defaultUpgrade = eUpgradeType.Health;
		
		switch (m_defaultUpgrade)
		{
			case eUpgradeType.Health :
				// If the radio button is already on, setting Value again would not be a change, so
				// the click handler is called directly. Otherwise, turning the button on lets its
				// delegate open the panel.
				if( m_healthUpgradeButton.Value == true)
					HealthUpgradeClick(m_healthUpgradeButton);
				else
					m_healthUpgradeButton.Value = true;
				break;
			case eUpgradeType.LightDamage :
				if( m_lightDamageUpgradeButton.Value == true)
					LightDamageUpgradeClick(m_lightDamageUpgradeButton);
				else
					m_lightDamageUpgradeButton.Value = true;
				break;
			case eUpgradeType.HeavyDamage :
				if( m_heavyDamageUpgradeButton.Value == true)
					HeavyDamageUpgradeClick(m_heavyDamageUpgradeButton);
				else
					m_heavyDamageUpgradeButton.Value = true;
				break;
		}
	}
	
	/// <summary>
	/// Action for close button click
	/// </summary>
	private void CloseButtonDelegate(IUIObject obj)
	{
		// The click sound plays only when the UI sound table has entries; every sound call in this
		// class is guarded this way.
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX" ); }
		
		// Clears the projections and part previews before leaving, so the next screen's XP bar is
		// not left showing this screen's projection.
		HideAllUpgradeDetail();
		MenuControllerObject.ShowMenuScreen(BackScreenName());
		// During the tutorial, control is handed back to the garage screen's own tutorial step
		// after the switch.
		if(!FTUE.Instance.IsFTUEComplete)
			MenuControllerObject.GarageScreenObject.CallFTUE();
	}
	
	private void HealthUpgradeHolderClick(IUIObject obj)
	{
		// Turning the radio button on lets its delegate, HealthUpgradeClick, do the actual work.
		m_healthUpgradeButton.Value = true;
	}
	
	/// <summary>
	/// Action for health upgrade button click
	/// </summary>
	private void HealthUpgradeClick(IUIObject obj)
	{
		// A view event is posted and the sound played each time the health upgrade is opened,
		// including when ShowDefaultUpgrade opens it without a player tap.
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "health_upgrade", "view", 0);
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		m_defaultUpgrade = eUpgradeType.Health;
		ShowHealthUpgrade();
	}
	
	/// <summary>
	/// Show the details for health upgrade
	/// </summary>
	private void ShowHealthUpgrade()
	{
		HideAllUpgradeDetail();
		// The stage label shows the stage to be bought, clamped to the maximum. For example, stage
		// 2 of 5 shows 3, and stage 5 of 5 shows 5 rather than 6.
		m_stStage.Text =  String.Format(GetTextById("upgrade_stage"), Mathf.Clamp(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage+1, 0, UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE) );
		// The enum value converts to its name, so the key becomes "Health_part_name".
		m_stUpgradeName.Text = GetTextById(eUpgradeType.Health + "_part_name");
		m_stUpgradeDesc.Text = GetTextById(eUpgradeType.Health + "_part_description");
		
		m_robotParts.Find("upgrade_health").gameObject.SetActive(true);
		
		// A stat at or above MAX_UPGRADE shows the completed label and returns before any
		// projection is set. The projected bar therefore stays at the 0 that HideAllUpgradeDetail
		// left.
		if(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage >= UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
		{
			m_stHealthUpgradeStatus.Text = GetTextById(text_id_complete);
			return;
		}
		else
		{
			m_healthUpgradeDetail.SetActive(true);
			
			// The value text is the upgraded value, then Color.green's string form, then " +" and
			// the one-stage bonus. For example, value 500 with a bonus of 50 ends in " +50".
			m_stHealth.Text = UserData.Instance.SelectedRobot.Stats.Health.UpgradedValue.ToString() + Color.green + " +" + UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.UpgradeValue.ToString();
			
			// The three states are checked in order: waiting for install, delivery running, or
			// nothing bought. Each state shows a different child of the detail panel.
			if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.Health))
			{
				m_healthUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_healthUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
				m_healthUpgradeDetail.transform.Find("install").gameObject.SetActive(true);
				// The install button is bound again each time this state is drawn.
				m_healthUpgradeDetail.transform.Find("install/install_button").GetComponent<UIButton>().SetValueChangedDelegate(HealthUpgradeInstallClick);
				
				// Upgrade is completed, enable hologram text
				m_upgradingText.Status( "Completed" );
				if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
				{
					m_deliverArrow.SetActive(true);
				}
			}
			else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.Health))
			{
				m_healthUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_healthUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
				m_healthUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
				// The skip price is recomputed from the remaining delivery time at the moment the
				// panel is built, and formatted with grouping, so 1500 shows as 1,500.
				m_healthUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = "‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.Health)).ToString("###,###");
				m_healthUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(HealthUpgradeFinishClick);
				TimeCountDown count = m_healthUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
				// The countdown is given the full delivery duration and the stored target time,
				// plus this screen through UpdateScreen.
				count.MaxDuration = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration;
				count.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.Health);
				count.UpdateScreen = this;
				
				//Delivery in progress, show hologram wheel
				m_upgradingText.Status( "SetActiveTrue" );
				if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
				{
					m_deliverArrow.SetActive(true);
				}
			}
			else
			{
				// XP id for the next stage: robot name, lowercased stat name and UpgradeStage + 1.
				// Stage 2 therefore yields an id ending in "_health_3", and it feeds the projected
				// XP bar below.
				string id = UserData.Instance.SelectedRobotName + "_" + eUpgradeType.Health.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage + 1).ToString();
				m_healthUpgradeDetail.transform.Find("buy/delivery_time").GetComponent<SpriteText>().Text = Utility.FormatTimeEx(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration);
				// The gold and gem prices are written next to their buttons with "###,###,###", so
				// a price of 0 prints no digits at all.
				m_healthUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "∞ " + UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold.ToString("###,###,###");
				m_healthUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().SetValueChangedDelegate(HealthBuyClick);
				m_healthUpgradeDetail.transform.Find("buy/instant_price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gems.ToString("###,###,###");
				UIButton instantbutton = m_healthUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>();
				instantbutton.SetValueChangedDelegate(HealthInstantBuyClick);
				m_healthUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
				m_healthUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
				m_healthUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
				MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar ( XPManager.Instance.ProjectedXP(id) );
				
				m_upgradingText.Status( "SetActiveFalse" );
				
				// In the health tutorial step only gold buying is allowed: the instant gem button
				// is disabled, and the arrow moves from the health card to the build button.
				if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
				{
					(instantbutton).controlIsEnabled = false;
					m_selectHealthArrow.SetActive(false);
					m_buildArrow.SetActive(true);
				}
			}
		}
		// Projected gain is a tenth of the stage bonus. For example, UpgradeValue 30 gives 3, and
		// with Rating 20 and MaxRating 50 the bar shows (20 + 3) / 50 = 0.46.
		m_projectedRating =  (float)UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.UpgradeValue/10;
		m_ratingBarProjected.Value = (UserData.Instance.SelectedRobot.Stats.Rating + m_projectedRating) / UserData.Instance.SelectedRobot.Stats.MaxRating;
	}
	
	/// <summary>
	/// Action for health upgrade install button click
	/// </summary>
	private void HealthUpgradeInstallClick(IUIObject obj)
	{
		// Installs the delivered health stage, so UpgradeStage advances before the refresh below.
		UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);
		if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
		{
			m_buildArrow.SetActive(false);
			m_deliverArrow.SetActive(false);
			// Installing health in the health tutorial step moves the tutorial on to the
			// third-fight stage and saves that stage right away.
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
			
			// Two support lines are shown in a chain: the second is shown from the first's
			// callback, and the map screen opens only from the second's callback.
			NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_14"), InfoBubble.eCallOfAction.None, delegate() {
				NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_15"), InfoBubble.eCallOfAction.None, delegate() {
					MenuControllerObject.ShowMenuScreen("MapScreen");
				});
			});
		}
		// The player data display is updated first, then this screen is rebuilt from the installed
		// state.
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		RefreshScreen();
		
		// The badge is hidden after RefreshScreen, so it stays off whatever the refresh reopened.
		m_healthBadge.SetActive(false);
	}
	
	/// <summary>
	/// Action for health instant buy button click
	/// </summary>
	private void HealthInstantBuyClick(IUIObject obj)
	{
		// Instant purchase: gold is passed as 0 so that HealthUpgrade takes its gem path.
		int gold = 0;
		int gems = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gems;
		
		// The purchase goes ahead when the gem balance is at least the price, equal included;
		// otherwise the shortage popup is shown.
		if(UserData.Instance.BalanceCurrency.Gems >= gems)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
			//gemspend
			HealthUpgrade(gold, gems);
			// Set after HealthUpgrade, so this status overrides whatever its RefreshScreen calls
			// left on the hologram.
			m_upgradingText.Status( "SetActiveFalse" );
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			// The popup's confirm callback records the purchase reason for analytics and opens the
			// shop popup on its gems tab. Nothing is bought here.
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"),
				string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
					if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
					CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.HEALTH_UPGRADE;
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");	
			});
		}
	}
	
	/// <summary>
	/// Action for health buy button click
	/// </summary>
	private void HealthBuyClick(IUIObject obj)
	{
		// Gold purchase: the gold price is passed with 0 gems, so HealthUpgrade starts a timed
		// delivery.
		int gold = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold;
		int gems = 0;
		
		if(UserData.Instance.BalanceCurrency.Gold >= gold)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
			
			//goldspend
			HealthUpgrade(gold, gems);
			// Called after HealthUpgrade so the delivery hologram is the last status set, after
			// the refreshes inside it.
			m_upgradingText.Status( "SetActiveTrue" );
			
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"), GetTextById("buy_missing_gold_msg"),
				string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
					if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD;
					CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.HEALTH_UPGRADE;
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");	
			});
		}
	}
	
	/// <summary>
	/// Each helper posts three spend events with the same amount: one tagged with the player level,
	/// one with the league node, and one untagged. Both numbers use "000" formatting, so level 7
	/// becomes "player_level_007".
	/// </summary>
	private void GemSpendBuyTracking(int gems)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("gem_spend_v2", "player_level_" + XPManager.Instance.CurrentLevel.ToString("000"), "buy", "upgrade", gems);
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "buy", "upgrade", gems);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "upgrade", gems);
	}
	
	private void GemSpendSkipTracking(int gemPrice)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("gem_spend_v2", "player_level_" + XPManager.Instance.CurrentLevel.ToString("000"), "skip", "upgrade", gemPrice);
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "skip", "upgrade", gemPrice);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "skip", "upgrade", gemPrice);
	}
	
	private void GoldSpendBuyTracking(int gold)
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("gold_spend_v2", "player_level_" + XPManager.Instance.CurrentLevel.ToString("000"), "buy", "upgrade", gold);
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("gold_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "buy", "upgrade", gold);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_spend_v2", "buy", "upgrade", gold);
	}
	
	/// <summary>
	/// Action for health upgrade
	/// </summary>
	private void HealthUpgrade(int gold, int gems)
	{
		// The path is chosen by gold > 0 alone: callers pass either the gold price with 0 gems, or
		// 0 gold with the gem price. Both paths then subtract both amounts (one of them zero), set
		// up the finish panel, refresh, award XP for id and refresh again.
		string id;
		if(gold > 0)
		{
			// Gold path: the stage is bought for delivery, and a local notification is scheduled
			// for now plus DeliveryDuration seconds.
			UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.Health);
			System.DateTime targetTime = System.DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration);
			string notificationText = GetTextByTextID("robo_finished_upgrading");
			CustomLocalNotificationManager.ScheduleLocalNotification("upgrade_complete", notificationText, targetTime, "ironkill_notification_sound", 1, "noimage", true);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "health_upgrade", "bought_via_gold", 0);
			GoldSpendBuyTracking(gold);
			
			// Built after BuyUpgrade from UpgradeStage + 1, naming the stage that is being
			// delivered. For example, stage 2 gives an id ending in "_health_3".
			id = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.Health.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage + 1).ToString();
			
			// In the health tutorial step the arrow moves from the build button to the deliver
			// area.
			if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
			{
				m_buildArrow.SetActive(false);
				m_deliverArrow.SetActive(true);
			}
		}
		else
		{
			// Gem path: the stage is installed at once, without delivery or notification.
			UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "health_upgrade", "bought_via_gems", 0);
			
			GemSpendBuyTracking(gems);
			
			// Built after InstallUpgrade from UpgradeStage as it then stands, with no + 1.
			id = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.Health.ToString().ToLower() + "_" + UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage.ToString();
		}
		UserData.Instance.BalanceCurrency.SubtractGold(gold);
		UserData.Instance.BalanceCurrency.SubtractGems(gems);
		// The finish panel is drawn immediately with a skip price based on the full
		// DeliveryDuration. RefreshScreen below then rebuilds the panels from the robot's state.
		m_healthUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
		m_healthUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
		m_healthUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = "‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration).ToString("###,###");
		m_healthUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(HealthUpgradeFinishClick);
		TimeCountDown count = m_healthUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
		count.MaxDuration = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration;
		count.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.Health);
		count.UpdateScreen = this;
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		RefreshScreen();

		
		// XP is added for id. When this reports a level-up, the level-up popup is shown before the
		// second refresh below.
		if(XPManager.Instance.AddCurrentXP(id, true))
		{
			MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
		}
		
		MenuControllerObject.UserDataScreenObject.UpdateScreen();//update parttial screen rather than full to avoid popup flicker
    	RefreshScreen();
	}
	
	/// <summary>
	/// Action for health upgrade finish now button click
	/// </summary>
	private void HealthUpgradeFinishClick(IUIObject obj)
	{
		// The skip price is recomputed from the remaining delivery time when the button is
		// pressed, so it can be lower than the label drawn earlier.
		int gems = Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.Health));
		if(UserData.Instance.BalanceCurrency.Gems >= gems)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_UPGRADE_FINISH"], Globals.SFXVol, false, "amtag_SFX" ); }
			// Skipping installs the stage at once and charges the gems only after the balance
			// check above.
			UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);
			UserData.Instance.BalanceCurrency.SubtractGems(gems);
			GemSpendSkipTracking(gems);
			// Skipping in the health tutorial step ends that step the same way the install button
			// does: arrows off, stage set to the third fight, saved, then the two support lines
			// before the map.
			if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
			{
				m_buildArrow.SetActive(false);
				m_deliverArrow.SetActive(false);
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				
				NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_14"), InfoBubble.eCallOfAction.None, delegate() {
					NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_15"), InfoBubble.eCallOfAction.None, delegate() {
						MenuControllerObject.ShowMenuScreen("MapScreen");
					});
				});
			}

			MenuControllerObject.UserDataScreenObject.UpdateScreen();//update parttial screen rather than full to avoid popup flicker
    		RefreshScreen();
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"),
				string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
					if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_UPGRADE_DELIVERY;
					CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.HEALTH_UPGRADE;
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");	
			});
		}
	}
	
	/// <summary>
	/// Turning the radio button on lets LightDamageUpgradeClick do the work.
	/// </summary>
	private void LightDamageUpgradeHolderClick(IUIObject obj)
	{
		m_lightDamageUpgradeButton.Value = true;
	}
	
	/// <summary>
	/// Action for light damage upgrade button click
	/// </summary>
	private void LightDamageUpgradeClick(IUIObject obj)
	{
		// Same flow as HealthUpgradeClick, for the light damage stat.
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "light_damage_upgrade", "view", 0);
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		m_defaultUpgrade = eUpgradeType.LightDamage;
		ShowLightDamageUpgrade();
	}
	
	/// <summary>
	/// Show the details for light damage upgrade
	/// </summary>
	private void ShowLightDamageUpgrade()
	{
		// Builds the light damage panel with the same three-state logic, stage clamp and
		// projection as ShowHealthUpgrade. The keys, buttons and tutorial stage are those of light
		// damage.
		HideAllUpgradeDetail();
		m_stStage.Text =  String.Format(GetTextById("upgrade_stage"), Mathf.Clamp(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage+1, 0, UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE) );
		m_stUpgradeName.Text = GetTextById(eUpgradeType.LightDamage + "_part_name");
		m_stUpgradeDesc.Text = GetTextById(eUpgradeType.LightDamage + "_part_description");
		
		m_robotParts.Find("upgrade_light_damage").gameObject.SetActive(true);
		
		if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage >= UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
		{
			m_stLightDamageUpgradeStatus.Text = GetTextById(text_id_complete);
			return;
		}
		else
		{
			m_lightDamageUpgradeDetail.SetActive(true);
		
			m_stLightDamage.Text = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradedValue.ToString() + Color.green + " +" + UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.UpgradeValue.ToString();
			
			if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.LightDamage))
			{
				m_lightDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_lightDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
				m_lightDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(true);
				m_lightDamageUpgradeDetail.transform.Find("install/install_button").GetComponent<UIButton>().SetValueChangedDelegate(LightAttackUpgradeInstallClick);
				
				// Upgrade is completed, enable hologram text
				m_upgradingText.Status( "Completed" );
				// In the light damage tutorial step, an upgrade waiting to be installed points the
				// deliver arrow at it.
				if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
				{
					m_deliverArrow.SetActive(true);
				}
			}
			else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.LightDamage))
			{
				m_lightDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_lightDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
				m_lightDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
				m_lightDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = "‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.LightDamage)).ToString("###,###");
				m_lightDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(LightAttackUpgradeFinishClick);
				TimeCountDown count = m_lightDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
				count.MaxDuration = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration;
				count.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.LightDamage);
				count.UpdateScreen = this;
				
				//Delivery in progress, show hologram wheel
				m_upgradingText.Status( "SetActiveTrue" );
				if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
				{
					m_deliverArrow.SetActive(true);
				}
			}
			else
			{
				string id = UserData.Instance.SelectedRobotName + "_" + eUpgradeType.LightDamage.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage + 1).ToString();
				m_lightDamageUpgradeDetail.transform.Find("buy/delivery_time").GetComponent<SpriteText>().Text = Utility.FormatTimeEx(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration);
				m_lightDamageUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "∞ " + UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold.ToString("###,###,###");
				UIButton prciebutton =m_lightDamageUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>();
				prciebutton.SetValueChangedDelegate(LightDamageBuyClick);
				m_lightDamageUpgradeDetail.transform.Find("buy/instant_price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gems.ToString("###,###,###");
				UIButton instantpricebutton =m_lightDamageUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>();
				instantpricebutton.SetValueChangedDelegate(LightDamageInstantBuyClick);
				m_lightDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
				m_lightDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
				m_lightDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
				MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar ( XPManager.Instance.ProjectedXP(id) );
				
				m_upgradingText.Status( "SetActiveFalse" );
				// In the light damage tutorial step only gold buying is allowed. In the health
				// step this card's buy buttons are both disabled and the health card is enabled
				// and pointed at, which steers the player to health.
				if(!FTUE.Instance.IsFTUEComplete)
				{
					if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
					{
						m_buildArrow.SetActive(true);
						(instantpricebutton).controlIsEnabled = false;
					}
					else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
					{
						(prciebutton).controlIsEnabled = false;
						(instantpricebutton).controlIsEnabled = false;
						
						m_selectHealthArrow.SetActive(true);
						m_healthUpgradeHolder.controlIsEnabled = true;
					}
				}
			}
		}
		// Same projection as for health. For example, UpgradeValue 40 adds 4 to Rating before
		// dividing by MaxRating.
		m_projectedRating =  (float)UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.UpgradeValue/10;
		m_ratingBarProjected.Value = (UserData.Instance.SelectedRobot.Stats.Rating + m_projectedRating) / UserData.Instance.SelectedRobot.Stats.MaxRating;
		
	}
	
	/// <summary>
	/// Action for light attack upgrade install button click
	/// </summary>
	private void LightAttackUpgradeInstallClick(IUIObject obj)
	{
		// Installs the delivered light damage stage.
		UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);
		if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
		{
			m_buildArrow.SetActive(false);
			m_deliverArrow.SetActive(false);
			// Installing light damage in its tutorial step moves the tutorial on to the health
			// upgrade step and saves it.
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.UPGRADE_HEALTH_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
		} 
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
    	RefreshScreen();
		
		m_lightAttackBadge.SetActive(false);
	}
	
	/// <summary>
	/// Action for light attack instant buy button click
	/// </summary>
	private void LightDamageInstantBuyClick(IUIObject obj)
	{
		// Instant purchase: gold is passed as 0 so LightAttackUpgrade takes its gem path.
		int gold = 0;
		int gems = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gems;
		
		if(UserData.Instance.BalanceCurrency.Gems >= gems)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
			LightAttackUpgrade(gold, gems);
			m_upgradingText.Status( "SetActiveFalse" );
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"),
				string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
					if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
					CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.LA_UPGRADE;
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
				});
		}
	}
	
	/// <summary>
	/// Action for light attack buy button click
	/// </summary>
	private void LightDamageBuyClick(IUIObject obj)
	{
		// Gold purchase: the gold price with 0 gems makes LightAttackUpgrade start a timed
		// delivery.
		int gold = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
		int gems = 0;
		
		if(UserData.Instance.BalanceCurrency.Gold >= gold)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
			
			LightAttackUpgrade(gold, gems);
			
			// Set after LightAttackUpgrade so this status overrides its refreshes.
			m_upgradingText.Status( "SetActiveTrue" );
			
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"), GetTextById("buy_missing_gold_msg"),
				string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
					if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD;
					CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.LA_UPGRADE;
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
				});
		}
	}
	
	/// <summary>
	/// Action for light attack upgrade
	/// </summary>
	private void LightAttackUpgrade(int gold, int gems)
	{
		// Same two paths as HealthUpgrade for light damage. Gold buys for delivery with a
		// notification and an id from UpgradeStage + 1; gems install at once with an id from the
		// updated stage.
		string id;
		if(gold > 0)
		{
			UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.LightDamage);
			System.DateTime targetTime = System.DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration);
			string notificationText = GetTextByTextID("robo_finished_upgrading");
			CustomLocalNotificationManager.ScheduleLocalNotification("upgrade_complete", notificationText, targetTime, "ironkill_notification_sound", 1, "noimage", true);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "light_damage_upgrade", "bought_via_gold", 0);
			GoldSpendBuyTracking(gold);
			
			id = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.LightDamage.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage + 1).ToString();
			
			// In the light damage tutorial step the arrow moves from the build button to the
			// deliver area.
			if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
			{
				m_buildArrow.SetActive(false);
				m_deliverArrow.SetActive(true);
			}
		}
		else
		{
			UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "light_damage_upgrade", "bought_via_gems", 0);
			GemSpendBuyTracking(gems);
			
			id = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.LightDamage.ToString().ToLower() + "_" + UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage.ToString();
		}
		UserData.Instance.BalanceCurrency.SubtractGold(gold);
		UserData.Instance.BalanceCurrency.SubtractGems(gems);
		m_lightDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
		m_lightDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
		m_lightDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = "‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration).ToString("###,###");
		m_lightDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(LightAttackUpgradeFinishClick);
		TimeCountDown count = m_lightDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
		count.MaxDuration = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration;
		count.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.LightDamage);
		count.UpdateScreen = this;
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		RefreshScreen();
		
		// A level-up from this purchase's XP opens the level-up popup before the final refresh.
		if(XPManager.Instance.AddCurrentXP(id, true))
		{
			MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
		}
		MenuControllerObject.UserDataScreenObject.UpdateScreen();//update parttial screen rather than full to avoid popup flicker
    	RefreshScreen();
	}
	
	/// <summary>
	/// Action for attack upgrade finish now button click
	/// </summary>
	private void LightAttackUpgradeFinishClick(IUIObject obj)
	{
		// The skip price is recomputed from the remaining light damage delivery time at the moment
		// of the click.
		int gems = Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.LightDamage));
		if(UserData.Instance.BalanceCurrency.Gems >= gems)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_UPGRADE_FINISH"], Globals.SFXVol, false, "amtag_SFX" ); }
			UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);
			UserData.Instance.BalanceCurrency.SubtractGems(gems);
			GemSpendSkipTracking(gems);
			// The player data display is updated right after the gems are spent, before the
			// tutorial step changes.
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
			{
				m_buildArrow.SetActive(false);
				m_deliverArrow.SetActive(false);
				// Skipping in the light damage tutorial step advances to the health step, the same
				// as installing does.
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.UPGRADE_HEALTH_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
			} 
			RefreshScreen();
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"),
				string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
					if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_UPGRADE_DELIVERY;
					CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.LA_UPGRADE;
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
				});
		}
	}
	
	/// <summary>
	/// Turning the radio button on lets HeavyDamageUpgradeClick do the work.
	/// </summary>
	private void HeavyDamageUpgradeHolderClick(IUIObject obj)
	{
		m_heavyDamageUpgradeButton.Value = true;
	}
	
	/// <summary>
	/// Action for heavy damage upgrade button click
	/// </summary>
	private void HeavyDamageUpgradeClick(IUIObject obj)
	{
		// Same flow as the other two stat clicks, for heavy damage.
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "heavy_damage_upgrade", "view", 0);
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		m_defaultUpgrade = eUpgradeType.HeavyDamage;
		ShowHeavyDamageUpgrade();
	}
	
	/// <summary>
	/// Show the details for heavy damage upgrade
	/// </summary>
	private void ShowHeavyDamageUpgrade()
	{
		// Builds the heavy damage panel with the same three-state logic, clamp and projection as
		// the other stats; its branches set no tutorial arrows.
		HideAllUpgradeDetail();
		m_stStage.Text =  String.Format(GetTextById("upgrade_stage"), Mathf.Clamp(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage+1, 0, UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE) );
		m_stUpgradeName.Text = GetTextById(eUpgradeType.HeavyDamage + "_part_name");
		m_stUpgradeDesc.Text = GetTextById(eUpgradeType.HeavyDamage + "_part_description");
		
		m_robotParts.Find("upgrade_heavy_damage").gameObject.SetActive(true);
		
		if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage >= UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
		{
			m_stHeavyDamageUpgradeStatus.Text = GetTextById(text_id_complete);
			return;
		}
		else
		{
			m_heavyDamageUpgradeDetail.SetActive(true);
		
			m_stHeavyDamage.Text = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradedValue.ToString() + Color.green + " +" + UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.UpgradeValue.ToString();
			
			// A heavy damage upgrade that is delivered and waiting gets its install button bound,
			// and the hologram is set to completed.
			if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.HeavyDamage))
			{
				m_heavyDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_heavyDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
				m_heavyDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(true);
				m_heavyDamageUpgradeDetail.transform.Find("install/install_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyAttackUpgradeInstallClick);
				
				// Upgrade is completed, enable hologram text
				m_upgradingText.Status( "Completed" );
			}
			else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.HeavyDamage))
			{
				m_heavyDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_heavyDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
				m_heavyDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
				m_heavyDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = "‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.HeavyDamage)).ToString("###,###");
				m_heavyDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyAttackUpgradeFinishClick);
				TimeCountDown count = m_heavyDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
				count.MaxDuration = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration;
				count.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.HeavyDamage);
				count.UpdateScreen = this;
				
				//Delivery in progress, show hologram wheel
				m_upgradingText.Status( "SetActiveTrue" );
			}
			else
			{
				string id = UserData.Instance.SelectedRobotName + "_" + eUpgradeType.HeavyDamage.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage + 1).ToString();
				m_heavyDamageUpgradeDetail.transform.Find("buy/delivery_time").GetComponent<SpriteText>().Text = Utility.FormatTimeEx(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration);
				m_heavyDamageUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "∞ " + UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold.ToString("###,###,###");
				m_heavyDamageUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyDamageBuyClick);
				m_heavyDamageUpgradeDetail.transform.Find("buy/instant_price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gems.ToString("###,###,###");
				m_heavyDamageUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyDamageInstantBuyClick);
				m_heavyDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
				m_heavyDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
				m_heavyDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
				MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar ( XPManager.Instance.ProjectedXP(id) );
				
				// Reset the wheel off
				m_upgradingText.Status( "SetActiveFalse" );
			}
		}
		// Projection for heavy damage. For example, UpgradeValue 60 adds 6, so Rating 20 of 50
		// projects to 26 / 50 = 0.52.
		m_projectedRating =  (float)UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.UpgradeValue/10;
		m_ratingBarProjected.Value = (UserData.Instance.SelectedRobot.Stats.Rating + m_projectedRating) / UserData.Instance.SelectedRobot.Stats.MaxRating;
	}
	
	/// <summary>
	/// Action for heavy damage upgrade install button click
	/// </summary>
	private void HeavyAttackUpgradeInstallClick(IUIObject obj)
	{
		// Installs the delivered heavy damage stage, updates player data, rebuilds the screen and
		// clears this stat's badge.
		UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
    	RefreshScreen();
		
		m_heavyAttackBadge.SetActive(false);
	}
	
	/// <summary>
	/// Action for heavy damage instant buy button click
	/// </summary>
	private void HeavyDamageInstantBuyClick(IUIObject obj)
	{
		// Instant purchase: gold is passed as 0 so HeavyAttackUpgrade installs at once for gems.
		int gold = 0;
		int gems = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gems;
		
		if(UserData.Instance.BalanceCurrency.Gems >= gems)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
			
			HeavyAttackUpgrade(gold, gems);
			
			m_upgradingText.Status( "SetActiveFalse" );
			
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"),
				string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
					if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
					CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.HA_UPGRADE;
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");	
			});
		}
	}
	
	/// <summary>
	/// Action for heavy damage buy button click
	/// </summary>
	private void HeavyDamageBuyClick(IUIObject obj)
	{
		// Gold purchase: the gold price with 0 gems makes HeavyAttackUpgrade start a timed
		// delivery.
		int gold = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
		int gems = 0;
		
		if(UserData.Instance.BalanceCurrency.Gold >= gold)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
			
			//gold spend
			HeavyAttackUpgrade(gold, gems);
			// Set after HeavyAttackUpgrade so the delivery hologram is the last status set.
			m_upgradingText.Status( "SetActiveTrue" );
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"), GetTextById("buy_missing_gold_msg"),
				string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
					if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD;
					CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.HA_UPGRADE;
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");	
			});
		}
	}
	
	/// <summary>
	/// Action for heavy damage upgrade
	/// </summary>
	private void HeavyAttackUpgrade(int gold, int gems)
	{
		string id;
		// Same two paths as the other stat upgrades: gold starts a delivery with a notification
		// and an id from UpgradeStage + 1, and gems install at once with an id from the updated
		// stage.
		if(gold > 0)
		{
			UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.HeavyDamage);
			System.DateTime targetTime = System.DateTime.Now.AddSeconds(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration);
			string notificationText = GetTextByTextID("robo_finished_upgrading");
			CustomLocalNotificationManager.ScheduleLocalNotification("upgrade_complete", notificationText, targetTime, "ironkill_notification_sound", 1, "noimage", true);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "heavy_damage_upgrade", "bought_via_gold", 0);
			GoldSpendBuyTracking(gold);
			
			id = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.HeavyDamage.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage + 1).ToString();
		}
		else
		{
			UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "heavy_damage_upgrade", "bought_via_gems", 0);
			GemSpendBuyTracking(gems);
			
			id = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.HeavyDamage.ToString().ToLower() + "_" + UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage.ToString();
		}
		UserData.Instance.BalanceCurrency.SubtractGold(gold);
		UserData.Instance.BalanceCurrency.SubtractGems(gems);
		
		m_heavyDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
		m_heavyDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
		m_heavyDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = "‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration).ToString("###,###");
		m_heavyDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyAttackUpgradeFinishClick);
		TimeCountDown count = m_heavyDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
		count.MaxDuration = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration;
		count.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.HeavyDamage);
		count.UpdateScreen = this;
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		RefreshScreen();
		
		// A level-up from this purchase's XP opens the level-up popup before the final refresh.
		if(XPManager.Instance.AddCurrentXP(id, true))
		{
			MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
		}
		
		MenuControllerObject.UserDataScreenObject.UpdateScreen();//update parttial screen rather than full to avoid popup flicker
    	RefreshScreen();
	}
	
	/// <summary>
	/// Action for heavy damage upgrade finish now button click
	/// </summary>
	private void HeavyAttackUpgradeFinishClick(IUIObject obj)
	{
		// The skip price comes from the remaining heavy damage delivery time at the moment of the
		// click; the gems are charged only if the balance covers it.
		int gems = Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.HeavyDamage));
		if(UserData.Instance.BalanceCurrency.Gems >= gems)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_UPGRADE_FINISH"], Globals.SFXVol, false, "amtag_SFX" ); }
			UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);
			UserData.Instance.BalanceCurrency.SubtractGems(gems);
			GemSpendSkipTracking(gems);
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			RefreshScreen();
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"),
				string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
					if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_UPGRADE_DELIVERY;
					CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.HA_UPGRADE;
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");	
			});
		}
	}
	
	/// <summary>
	/// Action for rating info button click
	/// </summary>
	private void RatingInfoClick(IUIObject obj)
	{
		// Shows the rating help text in a bubble anchored at the pressed object's position.
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		
		HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("rating_info"), 4f);
	}
	
	/// <summary>
	/// Action for generation info button click
	/// </summary>
	private void GenerationInfoClick(IUIObject obj)
	{
		// Shows the generation help text in a bubble at the pressed object.
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		
		HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("generation_info"), 4f);
	}
	
	/// <summary>
	/// Action for faction info button click
	/// </summary>
	private void FactionInfoClick(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		
		// The bubble title is the localized text for the faction_ prefix joined with the robot's
		// Faction string, and the body is the general faction help.
		HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, GetTextById(text_id_faction+UserData.Instance.SelectedRobot.Faction), GetTextById("faction_info"), 4f);
	}
	
	/// <summary>
	/// Action for health info button click
	/// </summary>
	private void HealthInfoClick(IUIObject obj)
	{
		// Help bubble for the health stat. The three stat info handlers pass 4.2f where the other
		// bubbles pass 4f.
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("health_info"), 4.2f);
		
	}
	
	/// <summary>
	/// Action for light damage info button click
	/// </summary>
	private void LightDamageInfoClick(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		// Help bubble for the light damage stat.
		HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("light_damage_info"), 4.2f);
	}
	
	/// <summary>
	/// Action for heavy damage info button click
	/// </summary>
	private void HeavyDamageInfoClick(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		// Help bubble for the heavy damage stat.
		HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, GetTextById("heavy_damage_info"), 4.2f);
	}
	
	private void PartsUpgradeClick(IUIObject obj)
	{
		// Shows the parts list and hides the full list before the badges are shown and the screen
		// is refreshed. RefreshScreen then reopens m_defaultUpgrade because this tab is selected.
		m_partList.SetActive(true);
		m_fullList.SetActive(false);
		
		ShowBadge();
		RefreshScreen();
	}
	
	private void FullUpgradeClick(IUIObject obj)
	{
		// RefreshScreen runs before the texts below are written, because its HideAllUpgradeDetail
		// call would reset the stat values and the projection.
		m_fullList.SetActive(true);
		m_partList.SetActive(false);
		RefreshScreen();
		// The stage label is filled with the literal "ALL" instead of a stage number.
		m_stStage.Text = String.Format(GetTextById("upgrade_stage"), "ALL");
		m_stUpgradeName.Text = GetTextById("all_upgrade_part");
		m_stUpgradeDesc.Text = GetTextById("all_upgrade_part_description");
		
		m_robotParts.Find("upgrade_allparts").gameObject.SetActive(true);
		
		// Robots with stages left get the buy offer. A fully upgraded robot only gets the
		// completed label, and its projection stays at 0.
		if(!UserData.Instance.SelectedRobot.IsFullyUpgraded)
		{
		m_fullUpgradeDetail.SetActive(true);
		
		// Each stat shows its current value followed by FullUpgradeDiffValue, the amount the full
		// upgrade would add, instead of a single stage's bonus.
		m_stHealth.Text = UserData.Instance.SelectedRobot.Stats.Health.UpgradedValue.ToString() + Color.green + " +" + UserData.Instance.SelectedRobot.Stats.Health.FullUpgradeDiffValue.ToString();
		m_stLightDamage.Text = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradedValue.ToString() + Color.green + " +" + UserData.Instance.SelectedRobot.Stats.LightDamage.FullUpgradeDiffValue.ToString();
 		m_stHeavyDamage.Text = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradedValue.ToString() + Color.green + " +" + UserData.Instance.SelectedRobot.Stats.HeavyDamage.FullUpgradeDiffValue.ToString();
		
		m_fullUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.FullyUpgradePrice.ToString("###,###,###");
		m_fullUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().SetValueChangedDelegate(FullUpgradeBuyClick);
		m_fullUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
			// The projection covers the whole remaining rating, so the projected bar is simply
			// full. For example, Rating 20 of MaxRating 50 stores 30.
			m_projectedRating =  (float)UserData.Instance.SelectedRobot.Stats.MaxRating - UserData.Instance.SelectedRobot.Stats.Rating;
		m_ratingBarProjected.Value = 1f;
		}
		else
		{
			m_stFullUpgradeStatus.Text = GetTextById(text_id_complete);
		}
	}
	
	private void FullUpgradeBuyClick(IUIObject obj)
	{
		// The full upgrade is priced only in gems, at the robot's FullyUpgradePrice.
		int gems = UserData.Instance.SelectedRobot.FullyUpgradePrice;
		if(UserData.Instance.BalanceCurrency.Gems >= gems)
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
			
			FullUpgrade(gems);
			// Written after FullUpgrade, whose RefreshScreen cleared all status texts through
			// HideAllUpgradeDetail.
			m_stFullUpgradeStatus.Text = GetTextById(text_id_complete);
		}
		else
		{
			if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX" ); }
			
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), GetTextById("buy_missing_gems_msg"), string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, delegate(string status) {
				if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" ); }
				CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
				CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.FULL_UPGRADE;
				MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
				MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
			});
		}
	}
	
	private void FullUpgrade(int gems)
	{
		bool levelUp = false;
		// XP for the full upgrade is requested before the robot is changed. Its level-up result is
		// kept so the popup can be shown after the purchase is complete.
		if(XPManager.Instance.AddXPFullyUpgradedRobot(UserData.Instance.SelectedRobotName))
		{
			levelUp = true;
		}
		
		// All remaining stages are applied at once, then the gems are subtracted.
		UserData.Instance.SelectedRobot.FullUpgrade();
		UserData.Instance.BalanceCurrency.SubtractGems(gems);

		// The same three-way spend tracking as GemSpendBuyTracking, tagged upgrade_full instead of
		// upgrade.
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("gem_spend_v2", "player_level_" + XPManager.Instance.CurrentLevel.ToString("000"), "buy", "upgrade_full", gems);
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V ("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "buy", "upgrade_full", gems);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "upgrade_full", gems);
		
		m_fullUpgradeDetail.SetActive(false);
		
		// The level-up popup is shown before the data display and screen refresh.
		if(levelUp)
		{
			MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
		}
		MenuControllerObject.UserDataScreenObject.UpdateScreen();//update parttial screen rather than full to avoid popup flicker
    	RefreshScreen();
    	
    	CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade", "full_upgrade", "bought_via_gems", 0);
	}
	
	private void ShowRobotAbilities()
	{
		// For each ability slot, any previous ability button is destroyed and a new one is
		// instantiated from the Resources prefab named after the lowercased ability type plus
		// "_button". Object.Destroy takes effect only at the end of the frame, and only the first
		// child is removed.
		Transform commonAbility = this.transform.Find("CR/upgrade/upgrade_panel/abilities/common");
		if(commonAbility.childCount > 0)
		{
			Destroy(commonAbility.GetChild(0).gameObject);
		}
		
		string abiliaty = UserData.Instance.SelectedRobot.CommonAbility.AbilityType.ToString().ToLower();
		// The loaded prefab is instantiated and cast back to a GameObject.
		GameObject ability = Instantiate((GameObject)Resources.Load("menu_prefabs/abilities/" + abiliaty + "_button")) as GameObject;
		// The instance is parented under the slot at local position (0, 0, 1) and scaled to 0.8 on
		// x and y.
		ability.transform.parent = commonAbility;
		ability.transform.localPosition = new Vector3(0f, 0f, 1f);
		ability.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		// The instance's collider is disabled, so taps reach the slot's own UIButton, which
		// carries the help delegate.
		ability.GetComponent<Collider>().enabled = false;
		UIButton btn = ability.GetComponent<UIButton>();
		// The delegate is set on the slot itself, which stays in place between visits, rather than
		// on the replaced instance.
		commonAbility.GetComponent<UIButton>().SetValueChangedDelegate(CommonAbilityDelegate);
		
		Transform UniqueAbility = this.transform.Find("CR/upgrade/upgrade_panel/abilities/unique");
		if(UniqueAbility.childCount > 0)
		{
			Destroy(UniqueAbility.GetChild(0).gameObject);
		}
		
		abiliaty = UserData.Instance.SelectedRobot.UniqueAbility.AbilityType.ToString().ToLower();
		ability = Instantiate((GameObject)Resources.Load("menu_prefabs/abilities/" + abiliaty + "_button")) as GameObject;
		ability.transform.parent = UniqueAbility;
		ability.transform.localPosition = new Vector3(0f, 0f, 1f);
		ability.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		ability.GetComponent<Collider>().enabled = false;
		// Kept so RefreshScreen can disable the unique ability button while the ability is locked.
		m_uniqueAbility = ability.GetComponent<UIButton>();
		UniqueAbility.GetComponent<UIButton>().SetValueChangedDelegate(UniqueAbilityDelegate);
	}
	
	private void CommonAbilityDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		// Title and body both come from the lowercased common ability type: the title from the
		// type plus "_name", the body from the type alone.
		HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, GetTextById(UserData.Instance.SelectedRobot.CommonAbility.AbilityType.ToString().ToLower() + "_name"), GetTextById(UserData.Instance.SelectedRobot.CommonAbility.AbilityType.ToString().ToLower()), 4f);
	}
	
	private void UniqueAbilityDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0){ AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" ); }
		// A locked unique ability's bubble shows the locked text, with the rating needed to unlock
		// it inserted into the format string. An unlocked one shows the ability's own description.
		if(UserData.Instance.SelectedRobot.UniqueAbility.Status == eAbilityStatus.LOCK)
		{
			HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight, GetTextById(UserData.Instance.SelectedRobot.UniqueAbility.AbilityType.ToString().ToLower() + "_name"), string.Format(GetTextById("locked_ability_text"), UserData.Instance.SelectedRobot.RatingToUnlcokUniqueAbility), 4f);
		}
		else
		{
			HelpBubble.ShowBubble (obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight, GetTextById(UserData.Instance.SelectedRobot.UniqueAbility.AbilityType.ToString().ToLower() + "_name"), GetTextById(UserData.Instance.SelectedRobot.UniqueAbility.AbilityType.ToString().ToLower()), 4f);
		}
	}
}
