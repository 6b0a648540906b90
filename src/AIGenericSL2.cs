/*
 * Drives a computer-controlled fighter by choosing its next state on a timer: attacks, blocks,
 * stances, combo follow-ups, ability activations and a revenge move. Start reads a comma-separated
 * text resource into an AISettingsGenericSL2 and hooks the state-change events of both this
 * robot's StateManager and its opponent's. Each Update counts down the decision timer and the hold
 * time. Once both run out, it either picks a fresh action when the robot is ready to act, or rolls
 * whether to queue a combo continuation while an attack plays. The state-change handler keeps a
 * points tally from reactions on either side and moves SmartLevel, which selects the entry used in
 * every settings table.
 */
#region Using Directives

using UnityEngine;
using System;
using System.Globalization;

#endregion Using Directives

/// <summary>
/// AI for Robots.
/// </summary>
[RequireComponent(typeof(StateManager))]
public class AIGenericSL2 : MonoBehaviour
{
    #region Public Properties

    /// <summary>
    /// Resource name under data/ai/ that Start loads the settings text from; it must name a text
    /// asset in the line layout that ReadAISettingsData expects.
    /// </summary>
    public string AIFileName;

    #endregion Public Properties

    #region Private Properties

    private StateManager m_mySM;
    private AnimEventListner m_animEventListner;

    /// <summary>
    /// Tables parsed from the settings file in Start; each is indexed by SmartLevel, so the values
    /// only hold real data after Start has run.
    /// </summary>
    private AISettingsGenericSL2 m_aiSettingData = new AISettingsGenericSL2();
    /// <summary>
    /// Seconds until the next decision; refilled from UpdateTimeStep[SmartLevel] each time Update
    /// gets past both countdowns.
    /// </summary>
    private float m_timeLeftForUpdate;
    /// <summary>
    /// Extra wait that holds off decisions after a block, stance or finished combo; cleared when
    /// this robot is hit outside a block reaction.
    /// </summary>
    private float m_holdTime;
    /// <summary>
    /// Starts at 1 and is moved between 1 and 0 by SetStateEvent: down when this robot keeps
    /// getting hit, up when the opponent does.
    /// </summary>
    private int m_smartLevel = 1;
    private bool m_lightComboOn;
    private bool m_heavyComboOn;

    //Adaptive AI Related Properties
    private int m_smartnessPoints;
    private string m_prevProvableStateName;

    /// <summary>
    /// Points per reaction, read by GetSmartLevelPoint: entries 0 to 3 for light attack reactions 1
    /// to 4, and entry 4 for blockreaction, which scores zero.
    /// </summary>
    private int[] LIGHT_ATTACK_SL_POINT = new int[5] { 5, 5, 5, 6, 0 };
    /// <summary>
    /// Points for heavy attack reactions 1 to 3 and, in entry 3, specialmove1reaction; with a
    /// threshold of 80, eight heavyattack1reaction hits or two specialmove1reaction hits lower the
    /// level.
    /// </summary>
    private int[] HEAVY_ATTACK_SL_POINT = new int[4] { 10, 10, 12, 50 };

    /// <summary>
    /// Set once a combo roll has been made for the current attack state, so GetQueuedState rolls
    /// only once per state; cleared on any state change of this robot and whenever it becomes ready
    /// to act.
    /// </summary>
    private bool m_isQueuedStateProcesss;

    private float RevengeHoldTime;
    #endregion Private Properties

    /*********************************** Constructor *************************************/

    #region Constructor

    public int SMART_LEVEL_UP_POINT = 80;
    /// <summary>
    /// Thresholds for the points tally; being public, they can be set from the Unity Inspector.
    /// Crossing one moves SmartLevel by one step and pulls the tally back by the threshold.
    /// </summary>
    public int SMART_LEVEL_DOWN_POINT = -80;

    private Rect rect = new Rect(10, 100, 200, 200);
    private GUISkin customSkin;

    #endregion Constructor

    #region Public Properties

    public float TimeLeftForUpdate
    {
        get
        {
            return m_timeLeftForUpdate;
        }
        set
        {
            m_timeLeftForUpdate = value;
        }
    }

    public float HoldTime
    {
        get
        {
            return m_holdTime;
        }
        set
        {
            m_holdTime = value;
        }
    }

    public int SmartLevel
    {
        get
        {
            return m_smartLevel;
        }
        set
        {
            m_smartLevel = value;
        }
    }

    #endregion Public Properties

    #region Unity Methods

    void Awake()
    {
        // Components are fetched here so they exist before Start subscribes to events and before
        // Update checks m_mySM.
        m_mySM = GetComponent<StateManager>();
        m_animEventListner = GetComponent<AnimEventListner>();
    }

    // Use this for initialization
    void Start()
    {
        // Decisions start at level 1, which selects entry 1 of each two-entry table.
        SmartLevel = 1;

        TextAsset aiAsset = (TextAsset)Resources.Load("data/ai/" + AIFileName, typeof(TextAsset));

        ReadAISettingsData(aiAsset, m_aiSettingData);

        // Delays the first decision by one full update step for the starting level.
        TimeLeftForUpdate = m_aiSettingData.UpdateTimeStep[SmartLevel];


        // Listening to both robots lets SetStateEvent score reactions on either side; OpponentSM
        // must already be assigned when Start runs.
        m_mySM.SetStateEvent += SetStateEvent;
        m_mySM.OpponentSM.SetStateEvent += SetStateEvent;

        customSkin = (GUISkin)Resources.Load("custom_skin");
    }

    void OnDestroy()
    {
        // Unsubscribes from the same two events Start hooked, checking each reference because
        // either may be null at teardown.
        if (m_mySM != null)
        {
            m_mySM.SetStateEvent -= SetStateEvent;
            if (m_mySM.OpponentSM != null)
            {
                m_mySM.OpponentSM.SetStateEvent -= SetStateEvent;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_mySM == null)
        {
            return;
        }
        // No decisions until the StateManager reports the fight has started; the timers stay
        // frozen until then too.
        if (!(m_mySM.IsReadyToFight))
        {
            return;
        }

        // Both timers tick every frame, so they overlap rather than add up: with a 0.5 second step
        // and a 1.2 second hold, the next decision comes after 1.2 seconds.
        TimeLeftForUpdate -= Time.deltaTime;
        HoldTime -= Time.deltaTime;

        RevengeHoldTime -= Time.deltaTime;

        // Both countdowns must have run out; only then is the decision timer refilled, below.
        if (TimeLeftForUpdate > 0.0f)
        {
            return;
        }

        if (HoldTime > 0.0f)
        {
            return;
        }
        TimeLeftForUpdate = m_aiSettingData.UpdateTimeStep[SmartLevel];
        string action = string.Empty;

        // When free to act, priority goes to the revenge move, then an ability, then a weighted
        // pick from the probability matrix.
        if (m_mySM.IsReadyToAct)
        {
            // A new action is about to start, so the combo roll made for the previous attack no
            // longer applies.
            m_isQueuedStateProcesss = false;
            if (m_mySM.RevengeMgr.IsBarFull)
            {
                // A successful revenge move ends this tick; otherwise the normal choice still
                // runs.
                if (ExecuteRevenge())
                {
                    return;
                }
            }
            //check for ability.. so that we can give 
            //priority to Ability State

            string abilityState = CheckForAbilityState();

            if (abilityState != string.Empty)
            {
                action = abilityState;
            }

            if (action == string.Empty)
            {
                // Only consulted when no ability fired; GetProvableState may also set HoldTime for
                // block or stance.
                action = GetProvableState();
            }

            // Empty means the weighted pick found no column, so nothing changes this tick.
            if (action != string.Empty)
            {
                m_mySM.SetState(action , 0.1f);
            }
        }
        else
        {
            // While an attack is playing and nothing is queued yet, roll whether to chain the next
            // hit.
            if ((m_mySM.QueuedStateName == string.Empty) && m_mySM.IsInAction)
            {
                action = GetQueuedState();

                // Empty comes from a failed roll or from a roll already made for this state;
                // either way, further decisions wait for the level's after-combo hold time.
                if (action == string.Empty)
                {
                    HoldTime = m_aiSettingData.HoldTimeAfterCombo[SmartLevel];
                }
                else
                {
                    m_mySM.QueuedStateName = action;
                }
            }
        }
    }

    /// <summary>
    /// Sends the ability's activation trigger, suffixed with '~' and this object's name, to the
    /// animation event listener; ability types not listed send nothing.
    /// </summary>
    private void CreateAbilityVFX(RobotAbility ability)
    {
        switch (ability.AbilityType)
        {
            case eRobotAbility.AutoRepair:
                m_animEventListner.AbilityActivationTrigger("ability_activation_autorepair~" + transform.name);
                break;
            case eRobotAbility.Corrosion:
                m_animEventListner.AbilityActivationTrigger("ability_activation_corrosion~" + transform.name);
                break;
            case eRobotAbility.CriticalStrick:
                m_animEventListner.AbilityActivationTrigger("ability_activation_criticalstrike~" + transform.name);
                break;
            case eRobotAbility.Evade:
                m_animEventListner.AbilityActivationTrigger("ability_activation_evade~" + transform.name);
                break;
            case eRobotAbility.HocusPokus:
                m_animEventListner.AbilityActivationTrigger("ability_activation_hocuspocus~" + transform.name);
                break;
            case eRobotAbility.Immunity:
                m_animEventListner.AbilityActivationTrigger("ability_activation_immunity~" + transform.name);
                break;
            case eRobotAbility.ShockShield:
                m_animEventListner.AbilityActivationTrigger("ability_activation_shockshield~" + transform.name);
                break;
            case eRobotAbility.Vigor:
                m_animEventListner.AbilityActivationTrigger("ability_activation_vigor~" + transform.name);
                break;

            case eRobotAbility.Stun:
                m_animEventListner.AbilityActivationTrigger("ability_activation_stun~" + transform.name);
                break;
            case eRobotAbility.LifeSteal:
                m_animEventListner.AbilityActivationTrigger("ability_activation_lifesteal~" + transform.name);
                break;
            case eRobotAbility.OverPower:
                m_animEventListner.AbilityActivationTrigger("ability_activation_overpower~" + transform.name);
                break;
            case eRobotAbility.PowerDrain:
                m_animEventListner.AbilityActivationTrigger("ability_activation_powerdrain~" + transform.name);
                break;
            case eRobotAbility.ActivateArmor:
                m_animEventListner.AbilityActivationTrigger("ability_activation_activatearmour~" + transform.name);
                break;
            case eRobotAbility.ActivatePower:
                m_animEventListner.AbilityActivationTrigger("ability_activation_activatepower~" + transform.name);
                break;
            case eRobotAbility.ActivateShockShield:
                m_animEventListner.AbilityActivationTrigger("ability_activation_activateshockshield~" + transform.name);
                break;
            case eRobotAbility.FrostBite:
                m_animEventListner.AbilityActivationTrigger("ability_activation_frostbyte~" + transform.name);
                break;
            case eRobotAbility.FreedomCry:
                m_animEventListner.AbilityActivationTrigger("ability_activation_freedomcry~" + transform.name);
                break;
            default:
                break;
        }
    }

    void OnGUI()
    {
    }
    #endregion Unity Methods

    #region Class Interface

    /// <summary>
    /// Returns the AI to level 1 and clears timers, combo flags and the points tally, so the first
    /// Update after the fight is ready decides at once; the settings and event subscriptions are
    /// kept.
    /// </summary>
    public void ResetParameters()
    {
        m_smartLevel = 1;
        m_timeLeftForUpdate = 0f;
        m_holdTime = 0f;
        m_lightComboOn = false;
        m_heavyComboOn = false;

        m_smartnessPoints = 0;
        m_isQueuedStateProcesss = false;

        RevengeHoldTime = 0.0f;
    }

    #endregion Class Interface

    #region Private Methods

    /// <summary>
    /// A reaction on this robot raises the tally and, at SMART_LEVEL_UP_POINT, lowers SmartLevel
    /// toward 0; a reaction on the opponent lowers it and, at SMART_LEVEL_DOWN_POINT, raises
    /// SmartLevel toward 1. Example: at level 1 with 75 points, a heavyattack1reaction adds 10 to
    /// reach 85, so the level drops to 0 and 5 points carry over.
    /// </summary>
    private void SetStateEvent(string stateName, StateManager sm)
    {
        if (sm == m_mySM)
        {
            m_isQueuedStateProcesss = false;
            if (m_mySM.IsThisReaction(stateName))
            {
                m_smartnessPoints += GetSmartLevelPoint(stateName);

                if (m_smartnessPoints >= SMART_LEVEL_UP_POINT)
                {
                    // At level 0 the tally keeps growing with no level change and no subtraction.
                    if (SmartLevel > 0)
                    {
                        SmartLevel--;
                        m_smartnessPoints -= SMART_LEVEL_UP_POINT;
                    }
                }
                // Being hit outside a block reaction cancels any pending hold so the AI can
                // respond at its next decision.
                if (!m_mySM.IsInBlockReaction)
                {
                    HoldTime = 0.0f;
                }
            }
        }
        else
        {
            if (m_mySM.IsThisReaction(stateName))
            {
                m_smartnessPoints -= GetSmartLevelPoint(stateName);

                if (m_smartnessPoints <= SMART_LEVEL_DOWN_POINT)
                {
                    if (SmartLevel < 1)
                    {
                        SmartLevel++;
                        // Subtracting the negative threshold adds 80 back, so -85 becomes -5.
                        m_smartnessPoints -= SMART_LEVEL_DOWN_POINT;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rolls 0 to 100 once per attack state and subtracts the continuation chance for the current
    /// combo step at this level; a result at or below zero returns another attack of the same kind.
    /// Example: a chance of 60 with a roll of 45 leaves -15 and returns lightattack, while a roll
    /// of 70 leaves 10 and returns empty.
    /// </summary>
    private string GetQueuedState()
    {
        string action = string.Empty;

        if (!m_isQueuedStateProcesss)
        {
            m_isQueuedStateProcesss = true;
            float luckValue = UnityEngine.Random.value * 100;
            float[,] comboProbabilityMatrix;

            // Any state that is not a light attack uses the heavy table; only lightattack1 to 3
            // and heavyattack1 to 2 can continue, and other states return empty.
            if (m_mySM.IsInLightAttack)
            {
                comboProbabilityMatrix = m_aiSettingData.LightComboProvability;

                switch (m_mySM.StateName)
                {
                    case "lightattack1":
                        luckValue -= comboProbabilityMatrix[SmartLevel, 0];
                        if (luckValue <= 0)
                        {
                            action = "lightattack";
                        }
                        break;

                    case "lightattack2":
                        luckValue -= comboProbabilityMatrix[SmartLevel, 1];
                        if (luckValue <= 0)
                        {
                            action = "lightattack";
                        }
                        break;

                    case "lightattack3":
                        luckValue -= comboProbabilityMatrix[SmartLevel, 2];
                        if (luckValue <= 0)
                        {
                            action = "lightattack";
                        }
                        break;
                }
            }
            else
            {
                comboProbabilityMatrix = m_aiSettingData.HeavyComboProvability;

                switch (m_mySM.StateName)
                {
                    case "heavyattack1":
                        luckValue -= comboProbabilityMatrix[SmartLevel, 0];
                        if (luckValue <= 0)
                        {
                            action = "heavyattack";
                        }
                        break;

                    case "heavyattack2":
                        luckValue -= comboProbabilityMatrix[SmartLevel, 1];
                        if (luckValue <= 0)
                        {
                            action = "heavyattack";
                        }
                        break;
                }
            }
        }
        return action;
    }

    /// <summary>
    /// Maps a reaction state name to its point weight; any other name scores 0.
    /// </summary>
    private int GetSmartLevelPoint(string stateName)
    {
        int smartLevelPoints = 0;
        switch (stateName)
        {
            case "lightattack1reaction":
                smartLevelPoints = LIGHT_ATTACK_SL_POINT[0];
                break;

            case "lightattack2reaction":
                smartLevelPoints = LIGHT_ATTACK_SL_POINT[1];
                break;

            case "lightattack3reaction":
                smartLevelPoints = LIGHT_ATTACK_SL_POINT[2];
                break;

            case "lightattack4reaction":
                smartLevelPoints = LIGHT_ATTACK_SL_POINT[3];
                break;

            case "blockreaction":
                smartLevelPoints = LIGHT_ATTACK_SL_POINT[4];
                break;

            case "heavyattack1reaction":
                smartLevelPoints = HEAVY_ATTACK_SL_POINT[0];
                break;

            case "heavyattack2reaction":
                smartLevelPoints = HEAVY_ATTACK_SL_POINT[1];
                break;

            case "heavyattack3reaction":
                smartLevelPoints = HEAVY_ATTACK_SL_POINT[2];
                break;

            case "specialmove1reaction":
                smartLevelPoints = HEAVY_ATTACK_SL_POINT[3];
                break;
        }
        return smartLevelPoints;
    }

    /// <summary>
    /// Picks one of four actions by cumulative weights. The columns are light attack, heavy attack,
    /// block and stance, in the row for the current situation. Example: a row of 40, 20, 25, 15
    /// with a roll of 65 leaves 25, then 5, then -20, stopping at column 2 and choosing block. If
    /// the row sums below the roll, the loop ends at 4 and no action is returned.
    /// </summary>
    private string GetProvableState()
    {
        string action = string.Empty;
        float[,] provabilityMatrix;

        provabilityMatrix = m_aiSettingData.ProvabilityMatrix;

        int provablityRowIndex = GetProvableRowIndex();

        float randomNumber = UnityEngine.Random.value * 100;
        int columnIndex = 0;

        for (; columnIndex < 4; columnIndex++)
        {
            randomNumber -= provabilityMatrix[provablityRowIndex, columnIndex];
            if (randomNumber <= 0.0f)
            {
                break;
            }
        }

        switch (columnIndex)
        {
            case 0:
                action = "lightattack";
                break;

            case 1:
                action = "heavyattack";
                break;

            case 2:
                // Block and stance also start a hold, so the AI stays in them for the level's hold
                // time before deciding again.
                HoldTime = m_aiSettingData.BlockHoldTime[SmartLevel];
                action = "block";
                break;

            case 3:
                HoldTime = m_aiSettingData.StanceHoldTime[SmartLevel];
                action = "stance";
                break;
        }

        return action;
    }

    /// <summary>
    /// Builds a row index from situation flags: 8 when the opponent is idle or past its hit frame,
    /// and 4 when out of range. It adds 2 when the opponent is not blocking (idle case) or not
    /// light attacking (attacking case), then SmartLevel. With SmartLevel at 0 or 1 this spans 0 to
    /// 15. Example: an idle opponent, out of range and not blocking, at level 1, gives 8 + 4 + 2 +
    /// 1 = 15.
    /// </summary>
    private int GetProvableRowIndex()
    {
        int rowIndex = 0;
        if ( (!m_mySM.OpponentSM.IsInAction) || (m_mySM.OpponentSM.IsHitFramePassed))
        {
            rowIndex += 8;
            if (!m_mySM.IsInRange)
            {
                rowIndex += 4;
            }
            if (!m_mySM.OpponentSM.IsInBlock)
            {
                rowIndex += 2;
            }
        }
        else
        {
            if (!m_mySM.IsInRange)
            {
                rowIndex += 4;
            }
            if (!m_mySM.OpponentSM.IsInLightAttack)
            {
                rowIndex += 2;
            }
        }
        rowIndex += SmartLevel;
        return rowIndex;
    }

    /// <summary>
    /// If the unique ability is inactive the weight stays 100, so only the common one is tried.
    /// Otherwise a roll of 0 to 99 picks the common ability above 50 and the unique one at 50 or
    /// below. If the chosen ability is not ready, nothing happens and the other is not tried.
    /// </summary>
    private string CheckForAbilityState()
    {
        int provability = 100;
        string action = string.Empty;

        if (!m_mySM.IsReadyToActivateAbility)
        {
            return action;
        }
        if (m_mySM.MyInfo.UniqueAbility.Status != eAbilityStatus.Inactive)
        {
            provability = UnityEngine.Random.Range(0, 100);
        }

        if (provability > 50)
        {
            if (m_mySM.MyInfo.CommonAbility.Status == eAbilityStatus.ReadyToActive)
            {
                // The chosen ability moves to Activating and a ready rival is set Inactive; 100
                // ability points are spent, and the opponent is paused before the action is
                // returned.
                m_mySM.MyInfo.CommonAbility.Status = eAbilityStatus.Activating;
                if (m_mySM.MyInfo.UniqueAbility.Status == eAbilityStatus.ReadyToActive)
                {
                    m_mySM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
                }
                CreateAbilityVFX(m_mySM.MyInfo.CommonAbility);
                m_mySM.AbilityMgr.ReduceAbilityPoints(100f);
                action = "activateability";
                m_mySM.OpponentSM.Pause(true);
                // The sound plays only once the UI sound dictionary has entries.
                if (UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BTN_ABILITY_ACTIVATION"], Globals.SFXVol, false, "amtag_SFX");
				}
            }
        }
        else
        {
            if (m_mySM.MyInfo.UniqueAbility.Status == eAbilityStatus.ReadyToActive)
            {
                m_mySM.MyInfo.UniqueAbility.Status = eAbilityStatus.Activating;
                if (m_mySM.MyInfo.CommonAbility.Status == eAbilityStatus.ReadyToActive)
                {
                    m_mySM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
                }
                CreateAbilityVFX(m_mySM.MyInfo.UniqueAbility);
                m_mySM.AbilityMgr.ReduceAbilityPoints(100f);
                action = "activateability";
                m_mySM.OpponentSM.Pause(true);
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BTN_ABILITY_ACTIVATION"], Globals.SFXVol, false, "amtag_SFX");
                }
            }
        }
        return action;
    }

    /// <summary>
    /// Triggers the special move when revenge is available and a 0 to 100 roll is at or below the
    /// level's revenge chance; returning true tells Update to stop for this tick.
    /// </summary>
    private bool ExecuteRevenge()
    {
        if (m_mySM.IsReadyToActivateRevenge)
        {
            float luck = UnityEngine.Random.value * 100;
            if (luck <= m_aiSettingData.RevengeMoveProvability[SmartLevel])
            {
                m_mySM.ExecuteSpecialMove1();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads 25 lines in a fixed order: 16 lines of 4 values for the probability matrix, then one
    /// line each for update step, block hold and stance hold times. Two lines of 3 light combo
    /// chances and two lines of 2 heavy combo chances follow, then one line each for after-combo
    /// hold times and revenge chances. Extra values on a line are ignored; fewer lines or values
    /// make the indexing throw.
    /// </summary>
    private void ReadAISettingsData(TextAsset aiAsset, AISettingsGenericSL2 aiSettings)
    {
        string[] fileData = aiAsset.text.Split('\n');
        string[] tempFileData;
        int googleLineCount = 0;

        for (int i = 0; i < 16; i++)
        {
            tempFileData = fileData[googleLineCount].Split(',');
            for (int props = 0; props < 4; props++)
            {
                // The invariant culture makes '.' the decimal separator whatever the device
                // locale.
                aiSettings.ProvabilityMatrix[i, props] = Convert.ToSingle(tempFileData[props], CultureInfo.InvariantCulture);
            }
            googleLineCount++;
        }

        tempFileData = fileData[googleLineCount].Split(',');
        googleLineCount++;
        for (int props = 0; props < 2; props++)
        {
            aiSettings.UpdateTimeStep[props] = Convert.ToSingle(tempFileData[props], CultureInfo.InvariantCulture);
        }

        tempFileData = fileData[googleLineCount].Split(',');
        googleLineCount++;
        for (int props = 0; props < 2; props++)
        {
            aiSettings.BlockHoldTime[props] = Convert.ToSingle(tempFileData[props], CultureInfo.InvariantCulture);
        }

        tempFileData = fileData[googleLineCount].Split(',');
        googleLineCount++;
        for (int props = 0; props < 2; props++)
        {
            aiSettings.StanceHoldTime[props] = Convert.ToSingle(tempFileData[props], CultureInfo.InvariantCulture);
        }

        // Combo rows are per level: row i holds the chances used at SmartLevel i.
        for (int i = 0; i < 2; i++)
        {
            tempFileData = fileData[googleLineCount].Split(',');
            for (int j = 0; j < 3; j++)
            {
                aiSettings.LightComboProvability[i, j] = Convert.ToSingle(tempFileData[j], CultureInfo.InvariantCulture);
            }
            googleLineCount++;
        }

        for (int i = 0; i < 2; i++)
        {
            tempFileData = fileData[googleLineCount].Split(',');
            for (int j = 0; j < 2; j++)
            {
                aiSettings.HeavyComboProvability[i, j] = Convert.ToSingle(tempFileData[j], CultureInfo.InvariantCulture);
            }
            googleLineCount++;
        }

        tempFileData = fileData[googleLineCount].Split(',');
        googleLineCount++;

        for (int i = 0; i < 2; i++)
        {
            aiSettings.HoldTimeAfterCombo[i] = Convert.ToSingle(tempFileData[i], CultureInfo.InvariantCulture);
        }
        tempFileData = fileData[googleLineCount].Split(',');
        googleLineCount++;
        for (int i = 0; i < 2; i++)
        {
            aiSettings.RevengeMoveProvability[i] = Convert.ToSingle(tempFileData[i], CultureInfo.InvariantCulture);
        }
    }

    #endregion Private Methods
}
