/*
 * Runs one fighter's side of a duel, frame by frame. Start loads the robot's move table into
 * StateInfo rows and attaches animation events to its clips. Each Update then does three things in
 * order: it moves the fighter by the forward part of root motion plus any dash-back, it fires hit
 * frames and queued transitions once the clip time crosses them, and it picks the next state when
 * a clip ends. Every state change goes through SetState, which cross-fades the row's clip and
 * resets the per-state timers. Two instances point at each other through OpponentSM and change
 * each other's health, meters, ability statuses and states directly, so both must be set up before
 * Start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Awake and Start fetch these components with GetComponent and use them without null checks, so
/// the attributes keep them present. The CapsuleCollider is also required but is not listed here.
/// </summary>
[RequireComponent(typeof(RootMotionComputer))]
[RequireComponent(typeof(CollisionManager))]
[RequireComponent(typeof(RevengeManager))]
[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(AbilityManager))]
[RequireComponent(typeof(HealthManager))]
[RequireComponent(typeof(AnimEventListner))]
public class StateManager : TorriMexBehaviour {
    /// <summary>
    /// Light attacks cycle through lightattack1 to lightattack4. The LightCombo setter wraps any
    /// value above this limit back to 1.
    /// </summary>
    private const int LIGHT_COMBO_LENGTH = 4;
    /// <summary>
    /// Heavy attacks cycle through heavyattack1 to heavyattack3 in the same way.
    /// </summary>
    private const int HEAVY_COMBO_LENGTH = 3;

    #region Inspector
    public Transform MyTransform       = null;
	public StateManager OpponentSM     = null;
    /// <summary>
    /// Start overwrites this with both capsule radii plus 0.5. IsInRange and the dash-forward
    /// checks compare the fighters' distance against it.
    /// </summary>
    private float MAX_DIST             = 2.2f;
    /// <summary>
    /// A local-space step that DisplacementUsingRootMotion adds once and then clears. It is set
    /// from the dash-back rate, or by the opponent when that fighter is pressed against the ring.
    /// </summary>
    public Vector3 DashBackValue       = Vector3.zero;
    public SquadManager SquadMgr       = null;
    public RobotInfo MyInfo            = null;
    public eUnitType UnitType;
    #endregion
	
    #region Private Variables
	/// <summary>
	/// SetState clears this for states with AnimOverTime above 0. ProcessFramesEvent sets it again
	/// once the clip time reaches that value.
	/// </summary>
	private bool m_isReadyToAct                           = true;
	/// <summary>
	/// Queued transitions only run while this is true. Knockouts, Pause and Reset clear it. Resume
	/// sets it again only when no time-up is in effect.
	/// </summary>
	private bool m_bIsReadyToFight                        = false;
	
	// Next State info
	private string m_queuedStateName                      = string.Empty;  
	
	// Object caches
	private RootMotionComputer RootMotionController       = null;
	private CollisionManager m_collisionManager           = null;
	private HealthManager m_healthManager                 = null;
	private AbilityManager m_abilityManager               = null;
	private RevengeManager m_revengeManager               = null;
	private InGameMenuController m_IGMCtrl                = null;
	/// <summary>
	/// Captured in Start. ResetPosition restores the positions, and Reset also restores the
	/// rotations and scale.
	/// </summary>
	private Vector3 m_initParentPos                       = Vector3.zero;
	private Quaternion m_initParentRotation               = Quaternion.identity;
	private Vector3 m_initPos                             = Vector3.zero;
	private Quaternion m_initRotation                     = Quaternion.identity;
	private Vector3 m_initScale                           = Vector3.one;
	
	// State Info
    private string m_stateName                            = null;
	/// <summary>
	/// Null until the first SetState and again after a knockout; ProcessFramesEvent and
	/// StateTransition do nothing while it is null. A speed of 0 marks the fighter as paused.
	/// </summary>
	private AnimationState m_currentAnimState             = null;
	/// <summary>
	/// Holds the clip time seen on the previous frame and is reset to 0 on every state change. A
	/// timed event fires when its time lies between this value and the current time, so it fires
	/// once per play.
	/// </summary>
	private float m_prevFrameTime                         = 0f;
	/// <summary>
	/// Distance between the two fighters' pivots, refreshed each frame by ProcessFramesEvent. It
	/// stays 0 until the first refresh, and SetState treats 0 as not yet measured.
	/// </summary>
	private float m_distBetween                           = 0f;
	/// <summary>
	/// Move table rows keyed by state name. Attack rows carry their combo number, for example
	/// lightattack3, matching what the StateName setter stores.
	/// </summary>
	private Dictionary<string, StateInfo> m_stateInfo     = new Dictionary<string, StateInfo>();
	private List<string> m_actionStates                   = new List<string>();
	private List<string> m_reactionStates                 = new List<string>();
	private int m_lightCombo                              = 0;
	private int m_heavyCombo                              = 0;
	/// <summary>
	/// Length in seconds of the dash-back window at the start of each clip. The rate is scaled so
	/// that the whole displacement is covered within this window.
	/// </summary>
	private float m_dashBackTime                          = 1f / 6f;
	/// <summary>
	/// Dash-back speed in units per second. For example, a BackDisplacementValue of 0.5 gives 0.5 /
	/// (1/6) = 3.
	/// </summary>
	private float m_dashBackRate                          = 0f;
	/// <summary>
	/// The collider's starting radius, saved in Start. Each state's CapsuleMultipler scales this
	/// value, not the current radius, so the scaling never compounds.
	/// </summary>
	private float m_fCapsuleRadius                        = 0f;
    /// <summary>
    /// While true, SetState turns every request except disappointment into stance, all damage is
    /// set to 0, and Resume leaves fighting disabled.
    /// </summary>
    public bool isTimeUp                                  = false;
	private CapsuleCollider m_collider                    = null;
	private float m_dashforwardDelay                      = 0f;
	/// <summary>
	/// Set in Awake for objects whose name contains _se. It selects the _se variants of the armour
	/// effects.
	/// </summary>
	private bool isProRobot                               = false;
	private static bool turnBased                         = false;
	
	// Temp
	private Rect rect                                     = new Rect(0,400,100,100);	
	/// <summary>
	/// Found by object name in Start, after the first SetState. The stance request made there does
	/// not use it.
	/// </summary>
	private NotificationManager m_notiMgr                 = null;
	private AnimEventListner m_animEventListner           = null;
	private bool m_bIsHitFramePassed                      = false;
	#endregion

	#region Properties
	// Character state info
	public string StateName {
		get { return m_stateName; }
		// Attack requests get the combo counter appended, so repeated lightattack requests are
		// stored as lightattack1, 2, 3, 4, then 1 again. Any other state resets both counters.
		// Changing the state always empties the queue, including a queued win.
		private set 
		{
			// if this is a light attack, update the state name with the updated combo count
			if (value == "lightattack") {
				LightCombo += 1;
				m_stateName = value + LightCombo.ToString();
				HeavyCombo = 0;
			}
			// else if this is a heavy attack
			else if (value == "heavyattack") {
				HeavyCombo += 1;
				m_stateName = value + HeavyCombo.ToString();
				LightCombo = 0;
			}
			// all other state actions
			else {
				m_stateName = value;
				HeavyCombo = 0;
				LightCombo = 0;
			}
			// clear the queued state name after state transition
			m_queuedStateName = string.Empty;
		}
	}
	
	public bool IsReadyToFight {
		get { return m_bIsReadyToFight; }
		set { m_bIsReadyToFight = value; }
	}
	
	public bool IsReadyToAct {
		get { return m_isReadyToAct; }
	}
	
	/// <summary>
	/// Abilities are blocked while either fighter is in a special move or while this fighter is
	/// stunned. OpponentSM must already be assigned.
	/// </summary>
	public bool IsReadyToActivateAbility {
		get{ 
			if(IsInSpecialMove || OpponentSM.IsInSpecialMove)
				return false;

			if(StunStateActive)
				return false;

			return true;
		}
	}
	
	/// <summary>
	/// Revenge is refused while this fighter is mid ability activation or stunned. Unlike
	/// abilities, a running special move does not block it here.
	/// </summary>
	public bool IsReadyToActivateRevenge{
		get{ 
            if(StateName == "activateability")
                return false;

			if(StunStateActive)
				return false;

			return true;
		}
	}
	
	public bool IsIdle {
		get { return StateName == "stance"; }
	}
	
	public bool IsInForward {
		get { return StateName == "forward"; }
	}

	public bool IsInBlock {
		get { return StateName == "block"; }
	}

	/// <summary>
	/// Tests membership in the loaded action list. That list holds the numbered attack names from
	/// the table plus the bare lightattack and heavyattack names.
	/// </summary>
	public bool IsInAction {
        get { return m_actionStates.Contains (StateName); }
	}
	
	/// <summary>
	/// Both tests are needed because reaction states may also contain lightattack in their name.
	/// The action list tells the two apart.
	/// </summary>
	public bool IsInLightAttack {
        get { return  m_actionStates.Contains (StateName) && StateName.Contains("lightattack"); }
	}
	
	public bool IsInHeavyAttack {
		get { return m_actionStates.Contains (StateName) && StateName.Contains("heavyattack"); }
	}
	
	public bool IsInReaction {
        get { return m_reactionStates.Contains (StateName); }
	}
	
	public bool IsInLightReaction {
        get { return m_reactionStates.Contains (StateName) && StateName.Contains("lightattack"); }
	}

	public bool IsInHeavyReaction {
		get { return m_reactionStates.Contains (StateName) && StateName.Contains("heavyattack"); }
	}

	public bool IsInBlockReaction {
		get { return StateName == "blockreaction"; }
	}
    
    public bool IsInDeath {
        get { return StateName == "death"; }
    }
    
	public CollisionManager MyCollisonManager {
		get { return m_collisionManager; }
	}
	
	public HealthManager HealthMgr {
		get { return m_healthManager; }
	}

	public AbilityManager AbilityMgr {
		get { return m_abilityManager; }
	}

	public RevengeManager RevengeMgr {
		get { return m_revengeManager; }
	}
	
	public AnimEventListner AnimationEventListner
	{
		get{return m_animEventListner;}
	}
	
	/// <summary>
	/// Wraps to 1 when the value passes the limit: 4 + 1 = 5 becomes 1. Setting 0 is kept as is, so
	/// the next light attack becomes lightattack1.
	/// </summary>
	public int LightCombo {
		get { return m_lightCombo; }
		set { 
            m_lightCombo = value;
            if(m_lightCombo > LIGHT_COMBO_LENGTH) {
                m_lightCombo = 1;
            }
        }
	}
	
	/// <summary>
	/// Same wrapping as LightCombo, at 3: 3 + 1 = 4 becomes 1.
	/// </summary>
	public int HeavyCombo {
		get { return m_heavyCombo; }
		set { 
            m_heavyCombo = value;
            if(m_heavyCombo > HEAVY_COMBO_LENGTH) {
                m_heavyCombo = 1;
            }
        }
	}
	
	/// <summary>
	/// Once win is queued, later requests are ignored. Only a state change, through the StateName
	/// setter, empties the queue again.
	/// </summary>
	public string QueuedStateName	{
        get { return m_queuedStateName; }
        set { if(m_queuedStateName != "win") m_queuedStateName = value; }
	}
	
	/// <summary>
	/// For example, radii of 0.5 and 0.5 give a MAX_DIST of 1.5 after Start, so fighters 1.4 apart
	/// count as in range.
	/// </summary>
	public bool IsInRange	{
		get { return m_distBetween < MAX_DIST; }
	}
	
	/// <summary>
	/// Reads the next state from the current state's row. The current name must be in the table, or
	/// the dictionary lookup throws KeyNotFoundException.
	/// </summary>
	public string ExpectedNextState {
		get { return m_stateInfo[StateName].NextState; }
	}

    public CapsuleCollider CapsCollider {
        get { return m_collider; }
    }

    /// <summary>
    /// False from entering a state that has a hit frame until ProcessFramesEvent crosses that
    /// frame. States without a hit frame start out as passed.
    /// </summary>
    public bool IsHitFramePassed {
        get { return m_bIsHitFramePassed; }
    }

	private bool m_isInSpecialMove = false;
	public bool IsInSpecialMove {
		get { return m_isInSpecialMove; }
	}

	private bool m_stunStateActive = false;
	/// <summary>
	/// MakeAbilityActive sets this on the opponent for FrostBite and Stun. While it is true, this
	/// fighter can't activate abilities or revenge.
	/// </summary>
	public bool  StunStateActive {
		get { return m_stunStateActive; }
		set { m_stunStateActive = value; }
	}

    public SpecialCameraNew SpecialCam = null;
    public SpecialQTE SPQTE = null;
    /// <summary>
    /// Raised after every real transition with the requested name, which has no combo number, and
    /// this manager.
    /// </summary>
    public System.Action<string, StateManager> SetStateEvent = null;
	#endregion

	#region Public static methods
	/// <summary>
	/// Static, so every StateManager shares it. LoadAndApplyAnimEvents sets it after its first load
	/// and checks it to avoid adding the same events twice.
	/// </summary>
	public static bool isAnimEventLoaded = false;
	#endregion

	#region Public methods
    /// <summary>
    /// Switches to a new state. It faces the opponent, stores the name with a combo number for
    /// attacks, and cross-fades the row's clip. It then resets the per-state timers and flags,
    /// rescales the capsule and sets up the dash-back or overlap push.
    /// </summary>
    public void SetState(string stateName, float fadeTime = 0.1f)
    {
        // Pause sets the speed to 0, so a paused fighter drops every request until Resume restores
        // the clip speed.
        if (m_currentAnimState != null && m_currentAnimState.speed == 0)
            return;

        // After time-up, any request except disappointment becomes stance, and TimeUpAnim asks for
        // disappointment one second later. Each such call schedules its own Invoke.
        if (isTimeUp && stateName != "disappointment")
        {
            stateName = "stance";
            Invoke("TimeUpAnim", 1.0f);
        }

        // Winning turns off root motion and schedules the loser's squad MemberDie one second
        // before the win clip ends; a 4 s clip gives 3 s. It also clears the HUD and both
        // fighters' ability statuses, and deactivates the loser's object.
        if (stateName == "win")
        {
			RootMotionController.enabled = false;
            float time = GetComponent<Animation>()[stateName].length - 1f;
            OpponentSM.SquadMgr.Invoke("MemberDie", time);

            //remove all the in game menu HUD
            m_IGMCtrl.HideHUD();
            HealthMgr.HideLowHealthEffect();
            OpponentSM.HealthMgr.HideLowHealthEffect();
            MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
            if (MyInfo.UniqueAbility.Status != eAbilityStatus.NA)
            {
                MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
            }
            OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
            if (OpponentSM.MyInfo.UniqueAbility.Status != eAbilityStatus.NA)
            {
                OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
            }
            m_notiMgr.HideAbilityName(eUnitType.Player);
            m_notiMgr.HideAbilityName(eUnitType.Opponent);
            m_notiMgr.HideCombos();
			OpponentSM.gameObject.SetActive(false);
        }
            
        // look at the designated target
        Vector3 target = OpponentSM.MyTransform.position;
        // Copying this fighter's height into the target keeps LookAt a turn about the vertical
        // axis only. Facing happens before the same-state check, so repeating the current state
        // still turns the fighter toward the opponent.
        target.y = MyTransform.position.y;
        MyTransform.LookAt(target);

		// don't transition to the same state name
		if(StateName == stateName || stateName == "none")
			return;
		
		// update state transition values
		StateName = stateName;
		
        // restart the crossfade right away if this clip is currently playing
        if(GetComponent<Animation>().IsPlaying(m_stateInfo[StateName].ClipName)){
            // The comparison above runs before the counter is added, so a request for lightattack
            // never equals a stored lightattack2 and each attack moves the combo on. PlayNow
            // restarts a clip that is already playing instead of fading into itself.
            m_currentAnimState = GetComponent<Animation>().CrossFadeQueued(m_stateInfo[StateName].ClipName, fadeTime, QueueMode.PlayNow);
        }
        // else play it
        else {
            GetComponent<Animation>().CrossFade(m_stateInfo[StateName].ClipName, fadeTime);
            // The clip's AnimationState is kept so that later frames can read its time and so that
            // Pause and Resume can change its speed.
            m_currentAnimState = GetComponent<Animation>()[ m_stateInfo[StateName].ClipName ];
        }
		
		// States with an AnimOverTime lock IsReadyToAct until ProcessFramesEvent sees the clip
		// reach that time.
		if(m_stateInfo[StateName].AnimOverTime > 0)
			m_isReadyToAct = false;	

        if(m_stateInfo[StateName].HitFrameTime > 0)
            m_bIsHitFramePassed = false;
        else 
            m_bIsHitFramePassed = true;
		
		// For example, a BackDisplacementValue of 0.5 gives a rate of 3. It is applied only during
		// the first 1/6 s of the clip, so the fighter moves back about 0.5 in total.
		m_dashBackRate = m_stateInfo[StateName].BackDisplacementValue / m_dashBackTime;
		// Resetting this to 0 lets the new clip's hit frame and transition time fire from the
		// start.
		m_prevFrameTime = 0f;

		// update capsule collider radius
		m_collider.radius = m_fCapsuleRadius * m_stateInfo[StateName].CapsuleMultipler;

		// push back if the capsules overlap
		float totalCapsRadius = m_collider.radius + OpponentSM.CapsCollider.radius;
		// Example of the overlap push: radii summing to 1.0 with the fighters 0.8 apart give (1.0
		// − 0.8) / (1/6) = 1.2. This replaces the row's dash-back so that the 0.2 overlap is
		// backed off. A distance of 0 means not yet measured, so it is skipped.
		if (m_distBetween != 0f && m_distBetween < totalCapsRadius) {
			m_dashBackRate = (totalCapsRadius - m_distBetween) / m_dashBackTime;
		}

        // The handler gets the requested name, not the numbered StateName.
        if (SetStateEvent != null)
        {
            SetStateEvent(stateName, this);
        }
        // Weapon trails are turned off on every state change, so an event in the new clip has to
        // turn them on again.
        m_animEventListner.SwitchOffTrails();
		
        // Must run after StateName is set, because it switches on the stored m_stateName.
        ActivateSpecialCamera();
	}
	
	/// <summary>
	/// Clears both counters so that the next light or heavy attack starts again at 1.
	/// </summary>
	public void ResetCombo(bool conditionalReset = false) {
		LightCombo = 0;
		HeavyCombo = 0;
	}
	
	/// <summary>
	/// Includes the bare lightattack and heavyattack names, so a request can be checked before its
	/// combo number is added.
	/// </summary>
	public bool IsThisAction(string stateName) {
		return m_actionStates.Contains(stateName);
	}
	
	/// <summary>
	/// A substring test, so it matches every numbered light attack and also any name containing
	/// lightattack.
	/// </summary>
	public bool IsThisLightAttack(string stateName) {
		return stateName.Contains("lightattack");
	}

	public bool IsThisHeavyAttack(string stateName) {
		return stateName.Contains("heavyattack");
	}

	public bool IsThisReaction(string stateName) {
		return m_reactionStates.Contains(stateName);
	}

    /// <summary>
    /// Moves the parent first and then this transform back to the positions recorded in Start.
    /// Rotation is left unchanged.
    /// </summary>
    public void ResetPosition() { 
		MyTransform.parent.position = m_initParentPos;
        MyTransform.position = m_initPos;
    }

    /// <summary>
    /// Prepares the fighter for a new round. It reactivates the object, resets both meters and
    /// ability statuses, returns the game camera and restores the transform. It then recomputes
    /// MaxHealth, doubled for the player with the health buff (500 becomes 1000), and goes back to
    /// stance.
    /// </summary>
    public void Reset() {
        this.gameObject.SetActive(true);
        AbilityMgr.Reset();
        RevengeMgr.Reset();
        MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
        if (MyInfo.UniqueAbility.Status != eAbilityStatus.NA)
        {
            MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
        }

		SpecialCam.SwitchGameCamera();
		RootMotionController.enabled = true;
        ResetPosition();
		MyTransform.parent.rotation = m_initParentRotation;
		MyTransform.rotation = m_initRotation;
        MyTransform.localScale = m_initScale;

        if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped && UnitType == eUnitType.Player)
        {
            HealthMgr.MaxHealth = MyInfo.Stats.Health.CurrentValue * 2f;
        }
        else
        {
            HealthMgr.MaxHealth = MyInfo.Stats.Health.CurrentValue;
        }


		// SetState is wrapped by the ready flag, and the fighter is left not ready to fight
		// afterwards. If stance is already the current state, the clip is not restarted.
		m_bIsReadyToFight = true;
        SetState("stance", 0f);
		m_bIsReadyToFight = false;
        m_animEventListner.DisableObject("weapon_dummy");
    }
    
    /// <summary>
    /// The same vertical-axis facing as SetState, without changing state.
    /// </summary>
    public void ReAlign()
    {
        Vector3 target = OpponentSM.MyTransform.position;
        target.y = MyTransform.position.y;
        MyTransform.LookAt(target);
    }
    
    /// <summary>
    /// Freezes the clip by setting its speed to 0, and stops fighting and root motion.
    /// m_currentAnimState must be set. Update resumes automatically on a later frame unless the
    /// opponent is in activateability or a special move is running.
    /// </summary>
    public void Pause(bool effects = true) {
		IsReadyToFight = false;
		m_currentAnimState.speed = 0;
		if(effects)
			m_animEventListner.PauseEffects();
		RootMotionController.disableRootMotion = true;
	}
	
	/// <summary>
	/// Restores the clip speed from the current state's row. Fighting is switched back on only if
	/// neither fighter has timed up.
	/// </summary>
	public void Resume(bool effects = true) {
        if (!isTimeUp && !OpponentSM.isTimeUp)
        {
            IsReadyToFight = true;
        }

		m_currentAnimState.speed = m_stateInfo[m_stateName].AnimationSpeed;
		if(effects)
			m_animEventListner.ResumeEffects();
		RootMotionController.disableRootMotion = false;
	}
    
    /// <summary>
    /// Called by Invoke one second after a time-up request.
    /// </summary>
    private void TimeUpAnim()
    {
        SetState("disappointment", 0.1f);
    }
	
	/// <summary>
	/// Starts the special move. It spends the whole revenge meter, snaps both fighters to their
	/// start positions with root motion off, and plays the attack and reaction clips. It does
	/// nothing if the opponent is already in its own special move. StateTransition calls
	/// SpecialMoveCompleted when the attack clip ends.
	/// </summary>
	public void ExecuteSpecialMove1() {
        if (OpponentSM.IsInSpecialMove)
            return;

		RevengeMgr.ReduceRevengePoints (RevengeMgr.MaxRevengePoints);

        m_isInSpecialMove = true;
        m_IGMCtrl.HideHUD();

        ResetPosition();
        OpponentSM.ResetPosition();
		
		RootMotionController.enabled = false;
        OpponentSM.RootMotionController.enabled = false;
		
		// play it on its end
		SetState("specialmove1", 0.1f);
        OpponentSM.SetState("specialmove1reaction", 0.1f);

        // When the target is the Opponent unit, it also loses one revenge point.
        if (OpponentSM.UnitType == eUnitType.Opponent)
        {
            OpponentSM.RevengeMgr.ReduceRevengePoints(1f);
        }

        // Hides every MeshRenderer under the opponent for the duration of the move.
        OpponentSM.ChangeVisualProperty(false);
        m_notiMgr.HideAbilityName(eUnitType.Player);
        m_notiMgr.HideAbilityName(eUnitType.Opponent);

        m_notiMgr.HideCombos();
        // activate QTE
        if (UnitType == eUnitType.Player)
        {
            // The QTE opens 0.1 s later, and for the player only. Its DamagePercentage later
            // scales the move's damage.
            Invoke("ShowQTE", 0.1f);
        }
    }

    /// <summary>
    /// Turns every MeshRenderer in this object and its children on or off.
    /// </summary>
    public void ChangeVisualProperty(bool val)
    {
        MeshRenderer[] objChilds = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < objChilds.Length; i++) { objChilds[i].enabled = val; }
    }

    private void ShowQTE()
    {
        if (SPQTE != null)
        {
            SPQTE.Activate();
        }
    }

    /// <summary>
    /// Resolves the special move once its clip ends. For example, a row Damage of 2 with light 10
    /// and heavy 20 gives 2 × 15 = 30. With no QTE that becomes 30 × 1.5 = 45, before ability
    /// modifiers.
    /// </summary>
    private void SpecialMoveCompleted()
    {
        // calculate damage
        float finalDamage = (m_stateInfo[StateName].Damage * ((MyInfo.Stats.LightDamage.CurrentValue + MyInfo.Stats.HeavyDamage.CurrentValue) / 2f));
        if (SPQTE != null)
        {
            finalDamage *= SPQTE.DamagePercentage;
        }
        else
        {
            finalDamage *= 1.5f;
        }

        finalDamage = ProcessAbilityDamageEffect(finalDamage);

        if(Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT)
        {
            // In the tutorial, the damage is replaced by the opponent's full current health, so
            // the move always finishes it.
            finalDamage = OpponentSM.HealthMgr.Health;
        }
        
        m_notiMgr.ShowDamageNumber(OpponentSM.UnitType, OpponentSM.MyTransform.position, finalDamage, NotificationManager.eAttackType.Special);

        // reduce the opponent's health
        ReduceOpponentHealth(finalDamage);
        // Root motion, start positions, the game camera and the HUD are restored for both
        // fighters.
        RootMotionController.enabled = true;
		OpponentSM.RootMotionController.enabled = true;
        ResetPosition();
        OpponentSM.ResetPosition();
		SpecialCam.SwitchGameCamera();
		m_IGMCtrl.ShowHUD ();

        // A fighter at 0 health is not returned to stance. When its clip ends, StateTransition
        // sees zero health and runs the knockout.
        if (HealthMgr.Health > 0)
            SetState("stance", 0f);
        if(OpponentSM.HealthMgr.Health > 0)
            OpponentSM.SetState("stance", 0f);
        // Cleared only after the damage is applied. ReduceOpponentHealth therefore skipped its
        // death branch, and the knockout comes from StateTransition instead.
        m_isInSpecialMove = false;
		
    }

    /// <summary>
    /// Resumes both fighters and the special camera without touching effects.
    /// </summary>
    private void ResumeAnimation()
    {
        Resume(false);
        OpponentSM.Resume(false);
        SpecialCam.Resume();
    }

    /// <summary>
    /// Turns the winner 90 degrees, or −90 on the Opponent side, before the win camera animation
    /// plays, and removes every ability effect on both fighters.
    /// </summary>
    private void ActivateSpecialCamera()
    {
        switch(m_stateName)
        {
            case "win":
                if(UnitType == eUnitType.Player)
                {
                    MyTransform.Rotate(0, 90f, 0);
                }
                if(UnitType == eUnitType.Opponent)
                {
                    MyTransform.Rotate(0, -90f, 0);
                }
                SpecialCam.PlaySpecialAnimation(MyTransform, MyInfo.StateManagerDataName, "win");
				m_animEventListner.KillAllAbilityEffects();
       			OpponentSM.m_animEventListner.KillAllAbilityEffects();
                break;
            case "specialmove1":
                SpecialCam.PlaySpecialAnimation(MyTransform, MyInfo.StateManagerDataName, "specialmove1");
                break;
        }
    }

    /// <summary>
    /// Scheduled one second after this fighter's knockout or time-up ends.
    /// </summary>
    private void OpponentWin()
    {
        OpponentSM.SetState("win", 0.1f);
    }


    #endregion

    #region Private methods
    /// <summary>
    /// Moves the fighter each frame using only the forward part of root motion plus any dash-back.
    /// It refuses moves into the other fighter, and when the ring is hit it hands half of the step
    /// to the opponent instead.
    /// </summary>
    private void DisplacementUsingRootMotion() {
		if (RootMotionController != null && RootMotionController.enabled == true && RootMotionController.disableRootMotion == false) {
			bool collided = false;
			bool slidable = false;
			
			LayerMask layerMaskToCheck = new LayerMask();
			LayerMask layerMaskToCheck2 = new LayerMask();
			// Each mask holds a single layer bit, so each cast only reports that layer.
			layerMaskToCheck.value = 1<<LayerMask.NameToLayer("CharacterCapsule");
			layerMaskToCheck2.value = 1<<LayerMask.NameToLayer("Ring");
			
			float capHeight = 2.4f;
			float radius = m_collider.radius;
			
			// Only the forward (z) part of root motion is kept; vertical and sideways motion is
			// dropped.
			Vector3 finalDirection = RootMotionController.deltaPosition;
			finalDirection.y = 0;
			finalDirection.x = 0;
			
			// Apply dashback value if it is in action state
			if(m_currentAnimState != null && m_currentAnimState.time != 0 &&
				m_dashBackRate != 0 && m_currentAnimState.time < m_dashBackTime) {
				// Dash-back only applies while the clip time is past 0 and inside the first
				// m_dashBackTime seconds. Vector3.back makes it a local step backwards.
				DashBackValue = Vector3.back * Time.deltaTime * m_dashBackRate;
			}
			
			// Sum all the dash back value to the final direction
			if(DashBackValue != Vector3.zero)
			{
				// Added once and then cleared, so a push set by the opponent is used up on the
				// next frame.
				finalDirection += DashBackValue;
				DashBackValue = Vector3.zero;
			}
			
			// The cast runs in world space along this frame's step, using a capsule 2.4 tall
			// centred on the pivot.
			Vector3 direction = MyTransform.TransformDirection(finalDirection);
			float magnitude = direction.magnitude;
			Vector3 unitDir = direction / magnitude;
			RaycastHit hitInfo;
			
			Vector3 startPoint = MyTransform.position - Vector3.up * capHeight * 0.5f;
			Vector3 endPoint = MyTransform.position + Vector3.up * capHeight * 0.5f;
			
			// Two casts along the same path: one against fighter capsules, one against the ring.
			collided = Physics.CapsuleCast(startPoint, endPoint, radius, unitDir, out hitInfo, magnitude, layerMaskToCheck);	
			slidable = Physics.CapsuleCast(startPoint, endPoint, radius, unitDir, out hitInfo, magnitude, layerMaskToCheck2);	
			
			// A backward step never counts as hitting the other fighter, so a fighter can always
			// back away; the ring still blocks it.
			if(finalDirection.z < 0) {
				collided = false;
			}
			
			if(!collided && !slidable) {		
				// Forward steps are also refused if they would leave the centres no farther apart
				// than the combined radii. With radii of 0.5 and 0.5, the new distance must exceed
				// 1.0.
				if(finalDirection.z > 0)
				{
					Vector3 newCheckPos = MyTransform.position + MyTransform.TransformDirection(finalDirection.normalized) * 
						finalDirection.magnitude;
					float newDistBetween = Vector3.Distance(newCheckPos, OpponentSM.MyTransform.position);
					if(newDistBetween > m_collider.radius + OpponentSM.CapsCollider.radius)
					{
						MyTransform.Translate(finalDirection, Space.Self);
					}
				}
				else
				{
					MyTransform.Translate(finalDirection, Space.Self);
				}
			}

			// Push the opponent to side
			if(slidable)
			{
				// At the ring this fighter does not move. Half of this frame's local step becomes
				// the opponent's DashBackValue, which that fighter applies in its own local space
				// on its next displacement.
				OpponentSM.DashBackValue = finalDirection / 2;
			}
		}
	}
	
	/// <summary>
	/// Applies active abilities to an outgoing hit in a fixed order: this fighter's common slot,
	/// then its unique slot, then the opponent's common slot, then its unique slot. baseDamage
	/// keeps the incoming value for the effects that must ignore earlier boosts.
	/// </summary>
	private float ProcessAbilityDamageEffect(float val)
	{
		float baseDamage = val;

		if(MyInfo.CommonAbility.Status == eAbilityStatus.Active)
		{
			switch(MyInfo.CommonAbility.AbilityType)
			{
			case eRobotAbility.AutoRepair:
				break;
			case eRobotAbility.CriticalStrick:
				// CriticalStrick example: a hit of 20 at 0.5 becomes 30.
				val = val + (val * MyInfo.CommonAbility.EffectPercentage);
				break;
			case eRobotAbility.HocusPokus:
				// HocusPokus heals the attacker by a share of the hit and leaves the hit
				// unchanged.
				HealthMgr.IncreaseHealth(val * MyInfo.CommonAbility.EffectPercentage);
				break;
			case eRobotAbility.Immunity:
				// Immunity on the attacker sets baseDamage to 0. The opponent's shock-shield
				// recoil then costs nothing, and its Immunity resets the hit to 0.
				baseDamage = 0;
				break;
			case eRobotAbility.ActivatePower:
				val = val + (val * MyInfo.CommonAbility.EffectPercentage);
				// Each boosted hit uses up one charge. At 0 charges the ability turns off and its
				// effect and name are removed.
				MyInfo.CommonAbility.BalanceCount --;
				if(MyInfo.CommonAbility.BalanceCount <= 0)
				{
					MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
					m_animEventListner.AbilityTriggerStepOff();
					m_notiMgr.HideAbilityName(UnitType);
				}
				break;
			case eRobotAbility.ActivateArmor:
				break;
			case eRobotAbility.ActivateShockShield:
				break;
			}
		}
		
		if(MyInfo.UniqueAbility.Status == eAbilityStatus.Active)
		{
			switch(MyInfo.UniqueAbility.AbilityType)
			{
			case eRobotAbility.AutoRepair:
				break;
			case eRobotAbility.CriticalStrick:
				val = val + (val * MyInfo.UniqueAbility.EffectPercentage);
				break;
			case eRobotAbility.HocusPokus:
				HealthMgr.IncreaseHealth(val * MyInfo.UniqueAbility.EffectPercentage);
				break;
			case eRobotAbility.Immunity:
				baseDamage = 0;
				break;
			case eRobotAbility.ActivatePower:
				val = val + (val * MyInfo.UniqueAbility.EffectPercentage);
				MyInfo.UniqueAbility.BalanceCount --;
				if(MyInfo.UniqueAbility.BalanceCount <= 0)
				{
					MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
					m_animEventListner.AbilityTriggerStepOff();
					m_notiMgr.HideAbilityName(UnitType);
				}
				break;
			case eRobotAbility.ActivateArmor:
				break;
			case eRobotAbility.ActivateShockShield:
				break;
			}
		}
		
		if(OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active)
		{
			switch(OpponentSM.MyInfo.CommonAbility.AbilityType)
			{
			case eRobotAbility.Vigor:
				// Vigor example: a hit of 20 at 0.25 becomes 15.
				val = val - (val * OpponentSM.MyInfo.CommonAbility.EffectPercentage);
				break;
			case eRobotAbility.ShockShield:
				// The attacker takes baseDamage × percentage itself through ReduceHealth; for
				// example, 20 × 0.25 = 5. If that recoil kills the attacker, the hit deals
				// nothing.
				if(ReduceHealth(baseDamage * OpponentSM.MyInfo.CommonAbility.EffectPercentage))
				{
					val = 0;
				}
				break;
			case eRobotAbility.Immunity:
				// The hit goes back to baseDamage, which undoes the attacker's boosts and any
				// reduction applied earlier in this chain.
				val = baseDamage;
				break;
			case eRobotAbility.Evade:
				// Evade cancels the hit completely.
				val = 0;
				break;
			case eRobotAbility.ActivateArmor:
				// Armour lowers the hit like Vigor, but uses up one charge per hit.
				val = val - (val * OpponentSM.MyInfo.CommonAbility.EffectPercentage);
				OpponentSM.MyInfo.CommonAbility.BalanceCount -= 1;
				if(OpponentSM.MyInfo.CommonAbility.BalanceCount <= 0)
				{
					OpponentSM.m_animEventListner.AbilityTriggerStepOff();
					OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
					m_notiMgr.HideAbilityName(OpponentSM.UnitType);
				}
				break;
			case eRobotAbility.ActivateShockShield:
				if(ReduceHealth(baseDamage * OpponentSM.MyInfo.CommonAbility.EffectPercentage))
				{
					val = 0;
				}
				// The charge is used even when the recoil kills the attacker.
				OpponentSM.MyInfo.CommonAbility.BalanceCount -= 1;
				
				if(OpponentSM.MyInfo.CommonAbility.BalanceCount <= 0)
				{
					OpponentSM.m_animEventListner.AbilityTriggerStepOff();
					OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
					m_notiMgr.HideAbilityName(OpponentSM.UnitType);
				}
				break;
			}
		}
		// The opponent's unique slot runs after its common slot, so an Immunity here overrides
		// every change made above.
		if(OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active)
		{
			switch(OpponentSM.MyInfo.UniqueAbility.AbilityType)
			{
			case eRobotAbility.Vigor:
				val = val - (val * OpponentSM.MyInfo.UniqueAbility.EffectPercentage);
				break;
			case eRobotAbility.ShockShield:
				if(ReduceHealth(baseDamage * OpponentSM.MyInfo.UniqueAbility.EffectPercentage))
				{
					val = 0;
				}
				break;
			case eRobotAbility.Immunity:
				val = baseDamage;
				break;
			case eRobotAbility.Evade:
				val = 0;
				break;
			case eRobotAbility.ActivateArmor:
				val = val - (val * OpponentSM.MyInfo.UniqueAbility.EffectPercentage);
				OpponentSM.MyInfo.UniqueAbility.BalanceCount -= 1;
				if(OpponentSM.MyInfo.UniqueAbility.BalanceCount <= 0)
				{
					OpponentSM.m_animEventListner.AbilityTriggerStepOff();
					OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
					m_notiMgr.HideAbilityName(OpponentSM.UnitType);
				}
				break;
			case eRobotAbility.ActivateShockShield:
				if(ReduceHealth(baseDamage * OpponentSM.MyInfo.UniqueAbility.EffectPercentage))
				{
					val = 0;
				}
				OpponentSM.MyInfo.UniqueAbility.BalanceCount -= 1;
				if(OpponentSM.MyInfo.UniqueAbility.BalanceCount <= 0)
				{
					OpponentSM.m_animEventListner.AbilityTriggerStepOff();
					OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
					m_notiMgr.HideAbilityName(OpponentSM.UnitType);
				}
				break;
			}
		}
		// The modified damage, which may be 0. The caller applies it.
		return val;
	}
	
	/// <summary>
	/// Deals damage to the opponent and, if the opponent dies outside a special move, ends the
	/// exchange for both fighters.
	/// </summary>
	public void ReduceOpponentHealth(float damage)
	{
        // In event fights with the cheat on, the opponent takes no damage at all.
        if (Globals.CheatEnabled && Globals.FightCategory == eFightCategory.EVENT_FIGHT)
        {
            return;
        }

        // After time-up, hits still go through but deal 0 damage.
        if (isTimeUp || OpponentSM.isTimeUp)
            damage = 0;

		// An attacker at 0 health deals nothing. The zero-damage call goes through ReduceHealth,
		// whose death branch can then run for this fighter.
		if(HealthMgr.Health <= 0)
		{
			ReduceHealth(0);
			return;
		}
		
		// The death branch is skipped during special moves. SpecialMoveCompleted and
		// StateTransition handle those knockouts instead.
		bool isDead = OpponentSM.HealthMgr.ReduceHealth(damage);
		if(isDead && !IsInSpecialMove && !OpponentSM.IsInSpecialMove) // if death
		{
			MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(MyInfo.UniqueAbility.Status != eAbilityStatus.NA)
			{
				MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			}
			OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(OpponentSM.MyInfo.UniqueAbility.Status != eAbilityStatus.NA)
			{
				OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			}
			m_notiMgr.HideAbilityName(eUnitType.Player);
			m_notiMgr.HideAbilityName(eUnitType.Opponent);
			m_notiMgr.HideCombos();
            // The opponent stays in its current state when that state's row leads into getup.
            if (OpponentSM.ExpectedNextState != "getup")
            {
                OpponentSM.SetState("death", 0.1f);
            }
            // Both fighters stop fighting and the round timer stops.
            IsReadyToFight = false;
            OpponentSM.IsReadyToFight = false;
			m_IGMCtrl.DisableTime ();
		}
	}
	
	/// <summary>
	/// Mirrors ReduceOpponentHealth but damages this fighter, which is how shock-shield recoil is
	/// applied. It returns whether HealthMgr reported death. It returns false without any damage
	/// once the opponent is already at 0.
	/// </summary>
	private bool ReduceHealth(float damage)
	{
        if (isTimeUp || OpponentSM.isTimeUp)
        {
            damage = 0;
        }

		if(OpponentSM.HealthMgr.Health <= 0)
		{
			return false;
		}

		bool isDead = HealthMgr.ReduceHealth(damage);
		if(isDead && !IsInSpecialMove && !OpponentSM.IsInSpecialMove) // if death
		{
			MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(MyInfo.UniqueAbility.Status != eAbilityStatus.NA)
			{
				MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			}
			OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
			if(OpponentSM.MyInfo.UniqueAbility.Status != eAbilityStatus.NA)
			{
				OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
			}
			m_notiMgr.HideAbilityName(eUnitType.Player);
			m_notiMgr.HideAbilityName(eUnitType.Opponent);
			m_notiMgr.HideCombos();
            if (ExpectedNextState != "getup")
            {
                SetState("death", 0.1f);
            }
            IsReadyToFight = false;
            OpponentSM.IsReadyToFight = false;
			m_IGMCtrl.DisableTime ();
		}
		return isDead;
	}

	/// <summary>
	/// Runs the current clip's timed events for this frame: the hit frame, the end of the busy
	/// period and the queued transition. A hit frame fires when its time lies after the previous
	/// frame's clip time and at or before the current one, so it fires once.
	/// </summary>
	private void ProcessFramesEvent() {
        if (m_currentAnimState == null)
            return;

		// Update distance
		m_distBetween = Vector3.Distance(MyTransform.position, OpponentSM.MyTransform.position);
		
        // For example, a hit frame at 0.5 s fires on the frame whose clip time moves from 0.48 to
        // 0.51, and not again during that play.
        if (m_stateInfo[StateName].HitFrameTime > m_prevFrameTime &&  
            m_stateInfo[StateName].HitFrameTime <= m_currentAnimState.time)
        {
            m_bIsHitFramePassed = true;
            // Hits only land within the row's HitDistance. Beyond it, the attack misses without
            // any points or damage.
            if(m_distBetween <= m_stateInfo[StateName].HitDistance)
			{
				float finalDamage = 0f;
            
                bool isOpponentAttacking = OpponentSM.IsInAction;
				// True means the hit connected; false means it was blocked.
				if (OpponentSM.MyCollisonManager.CollisionDetection(StateName)) {
                    // calculate damage due to hit
                    if (IsInLightAttack)
                    {
                        // For example, a row Damage of 1.5 with LightDamage 10 gives 15. The
                        // player's light-attack buff doubles it to 30.
                        finalDamage = m_stateInfo[StateName].Damage * MyInfo.Stats.LightDamage.CurrentValue;
                        if(BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped && UnitType == eUnitType.Player)
                        {
                            finalDamage = m_stateInfo[StateName].Damage * (MyInfo.Stats.LightDamage.CurrentValue * 2f);
                        }
                        // The combo notices appear only on the last step of each chain.
                        if(StateName == "lightattack4") m_notiMgr.ShowQuickCombo(this.UnitType);
                    }
                    else
                    {
                        finalDamage = m_stateInfo[StateName].Damage * MyInfo.Stats.HeavyDamage.CurrentValue;
                        if (BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped && UnitType == eUnitType.Player)
                        {
                            finalDamage = m_stateInfo[StateName].Damage * (MyInfo.Stats.HeavyDamage.CurrentValue * 2f);
                        }
                        if(StateName == "heavyattack3") m_notiMgr.ShowHeavyCombo(this.UnitType);
                    }

					// increase ability point
					if(MyInfo.CommonAbility.Status != eAbilityStatus.NA && OpponentSM.StateName != "evade")
					{
						// The attacker gains its row's points unless the opponent is evading. The
						// defender gains the points from its own current state's row, looked up in
						// this fighter's table, so that state name must exist here too.
						AbilityMgr.IncreaseAbilityPoints(m_stateInfo[StateName].AbilityPoint);
					}
					if(OpponentSM.MyInfo.CommonAbility.Status != eAbilityStatus.NA)
					{
						OpponentSM.AbilityMgr.IncreaseAbilityPoints(m_stateInfo[OpponentSM.StateName].AbilityPoint);
					}
					
					// increase revenge point
					if(OpponentSM.StateName != "evade")
					{
						// Revenge follows the same rule as ability points: the attacker gains none
						// against an evading opponent, and the defender always gains its row
						// value.
						RevengeMgr.IncreaseRevengePoints(m_stateInfo[StateName].RevengePoint);	
					}
					
					OpponentSM.RevengeMgr.IncreaseRevengePoints(m_stateInfo[OpponentSM.StateName].RevengePoint);
				}
				// else opponent is blocking the hit
				else {
					finalDamage = 0f;
					
					// increase ability point
					if(MyInfo.CommonAbility.Status != eAbilityStatus.NA)
					{
						// On a block the attacker gets half, for example 10 points become 5. The
						// defender still gets its full row value.
						AbilityMgr.IncreaseAbilityPoints(m_stateInfo[StateName].AbilityPoint / 2);
					}
					
					if(OpponentSM.MyInfo.CommonAbility.Status != eAbilityStatus.NA)
					{
						OpponentSM.AbilityMgr.IncreaseAbilityPoints(m_stateInfo[OpponentSM.StateName].AbilityPoint);
					}
					
					// increase revenge point
					RevengeMgr.IncreaseRevengePoints(m_stateInfo[StateName].RevengePoint / 2);
					OpponentSM.RevengeMgr.IncreaseRevengePoints(m_stateInfo[OpponentSM.StateName].RevengePoint);
				}

				// Cap ability points
				if(AbilityMgr.AbilityPoints >= 100f)
				{
					// At 100 points, inactive ability slots become ReadyToActive. Slots marked NA
					// or already active are left alone.
					if(MyInfo.CommonAbility.Status == eAbilityStatus.Inactive)
					{
						MyInfo.CommonAbility.Status = eAbilityStatus.ReadyToActive;
					}

					if(MyInfo.UniqueAbility.Status == eAbilityStatus.Inactive)
					{
						MyInfo.UniqueAbility.Status = eAbilityStatus.ReadyToActive;
					}
				}
				
				if(OpponentSM.AbilityMgr.AbilityPoints >= 100f)
				{
					if(OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Inactive)
					{
						OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.ReadyToActive;
					}
					
					if(OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Inactive)
					{
						OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.ReadyToActive;
					}
				}

				// Modifiers also run on blocked hits. The damage stays 0 there, but charge-based
				// abilities still use up a charge.
				finalDamage = ProcessAbilityDamageEffect(finalDamage);
                // Damage numbers are shown only for light and heavy attacks. Other action states
                // deal damage without showing a number.
                if (IsInLightAttack)
                {
                    m_notiMgr.ShowDamageNumber(OpponentSM.UnitType, OpponentSM.MyTransform.position, finalDamage, NotificationManager.eAttackType.Light);
                }
                if (IsInHeavyAttack)
                {
                    m_notiMgr.ShowDamageNumber(OpponentSM.UnitType, OpponentSM.MyTransform.position, finalDamage, NotificationManager.eAttackType.Heavy);
                }
                // reduce the opponent's health
                ReduceOpponentHealth(finalDamage);
			}	
        }

        // The busy period ends at AnimOverTime, after which new actions can be accepted.
        if (m_currentAnimState.time >= m_stateInfo[StateName].AnimOverTime)
            m_isReadyToAct = true;

        // A queued state fires only from an action state, and only when the row's
        // StateTransitionTime is crossed. This is how combos chain before a clip ends.
        if(IsInAction && !string.IsNullOrEmpty(m_queuedStateName) &&
           m_stateInfo[StateName].StateTransitionTime >= m_prevFrameTime &&  
           m_stateInfo[StateName].StateTransitionTime <= m_currentAnimState.time)
        {
            // The queue is emptied even when fighting is off, so a request made while frozen is
            // dropped, not delayed.
            if(IsReadyToFight)
            {
                SetState(m_queuedStateName, 0.1f);
            }
            m_queuedStateName = string.Empty;
        }


		// Stored last, so the next frame's windows start where this frame's ended.
		m_prevFrameTime = m_currentAnimState.time;
	}
	
	/// <summary>
	/// Chooses what follows when the clip ends: the special move's resolution, the knockout or
	/// time-up ending, or the row's next state. While the clip is still playing, an idle fighter
	/// out of range dashes toward the opponent.
	/// </summary>
	private void StateTransition() {
        if (m_currentAnimState == null)
            return;

		// if the animation has finished playing, set to the next state
		if (!GetComponent<Animation>().isPlaying)
        {
            // if its special move1
            if (m_stateName == "specialmove1")
            {
                // The special move's damage and cleanup happen when its clip ends.
                SpecialMoveCompleted();
            }
			else if( // if time is up and we are in disappointment state
                   (isTimeUp && StateName == "disappointment") || 
                    (HealthMgr.Health <= 0f || StateName == "death")) {
                //remove all the in game menu HUD
                HealthMgr.HideLowHealthEffect();
                OpponentSM.HealthMgr.HideLowHealthEffect();
                m_notiMgr.HideAbilityName(eUnitType.Player);
                m_notiMgr.HideAbilityName(eUnitType.Opponent);
                m_notiMgr.HideCombos();
                
                // The knockout banner shows only for real knockouts. After time-up, the opponent
                // is still declared the winner one second later.
                if (!isTimeUp)
                {
                    m_IGMCtrl.Knockout();
                }
                
                // Clearing the current state makes this method and ProcessFramesEvent return early
                // from now on, so the ending runs only once.
                Invoke("OpponentWin", 1.0f);

                // to make it safe
                m_currentAnimState = null;
            }
            else {
                // The opponent was paused for the activation. It resumes first, and then the
                // ability takes effect.
                if (m_stateName == "activateability")
                {
                    OpponentSM.Resume();
                    MakeAbilityActive();
                }

                // if not in forward, not in death else Set State To Forward
                if (!IsInRange &&
                    !OpponentSM.IsInForward && 
                    !OpponentSM.IsInDeath && 
                    !OpponentSM.isTimeUp && 
                    m_stateInfo[StateName].NextState != "getup" && 
                    m_stateName != "intro")
                {
                    // When out of range and the opponent is free, the fighter closes in with
                    // dashforward instead of the row's next state. Rows leading into getup and the
                    // intro are exempt.
                    SetState("dashforward", 0.1f);
                }
                else
                {
                    SetState(m_stateInfo[StateName].NextState, 0.1f);
                }


                // Clearing the combo after a clip plays out means chains continue only through
                // queued transitions. The next light attack after this starts again at
                // lightattack1.
                ResetCombo();
            }

          
		}
		else {
			//check if out of range not enemy idle &  time is not up both
			if(!IsInRange && IsIdle 
			   && !OpponentSM.IsInForward 
			   && !OpponentSM.IsInDeath 
			   && !isTimeUp 
			   && !OpponentSM.isTimeUp
			   ) {
				// move towards the enemy
				SetState("dashforward", 0.1f);
			}
		}
	}

    /// <summary>
    /// Scheduled three seconds after a single-use ability fires.
    /// </summary>
    private void HideAbilityNameText()
    {
        m_notiMgr.HideAbilityName(this.UnitType);
    }

	/// <summary>
	/// Resolves the slots marked Activating when the activateability clip ends. Single-use
	/// abilities apply at once and go back to Inactive. Timed ones become Active and act later
	/// through ProcessAbilityDamageEffect.
	/// </summary>
	private void MakeAbilityActive()
	{
		float damageValue = 0f;
		if(MyInfo.CommonAbility.Status == eAbilityStatus.Activating)
		{
			switch(MyInfo.CommonAbility.AbilityType)
			{
                case eRobotAbility.PowerDrain:
                    // && binds tighter than ||, so this tests whether the opponent has Immunity
                    // active in either slot. If so, the drain has no effect but is still used up.
                    if ( OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
                    {
                        Debug.Log("Immun");
                    }
                    else
                    {
                        // Drains the opponent's ability meter to 0 and demotes any slot that was
                        // ready back to Inactive.
                        OpponentSM.AbilityMgr.ReduceAbilityPoints(OpponentSM.AbilityMgr.AbilityPoints);
                        if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.ReadyToActive)
                        {
                            OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
                        }
                        if (OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.ReadyToActive)
                        {
                            OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
                        }
                    }
                    MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
                    break;
                case eRobotAbility.LifeSteal:
                    if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
                    {
                        Debug.Log("Immun");
                    }
                    else
                    {
                        // For example, with an opponent MaxHealth of 1000 at 0.1, this fighter
                        // gains 100 and the opponent loses 100. The loss goes through
                        // ReduceOpponentHealth, so time-up and cheat rules still apply.
                        damageValue = OpponentSM.HealthMgr.MaxHealth * MyInfo.CommonAbility.EffectPercentage;
                        HealthMgr.IncreaseHealth(damageValue);
                        ReduceOpponentHealth(damageValue);
                    }
                    MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
                    Invoke("HideAbilityNameText", 3f);
                    break;
                case eRobotAbility.FrostBite:
                    if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
                    {
                        Debug.Log("Immun");
                    }
                    else
                    {
                        damageValue = OpponentSM.HealthMgr.MaxHealth * MyInfo.CommonAbility.EffectPercentage;
                        ReduceOpponentHealth(damageValue);
                    }
                    // The stun is applied even when the opponent is immune, and FrostBite stays
                    // Active.
                    OpponentSM.StunStateActive = true;
                    MyInfo.CommonAbility.Status = eAbilityStatus.Active;
                    break;
                case eRobotAbility.Stun:
                    // Stun deals no damage and ignores Immunity.
                    OpponentSM.StunStateActive = true;
                    MyInfo.CommonAbility.Status = eAbilityStatus.Active;
				break;
                case eRobotAbility.FreedomCry:
                    if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
                    {
                        Debug.Log("Immun");
                    }
                    else
                    {
                        // Each loss is a share of what the opponent currently has. For example,
                        // 400 health at 0.2 costs 80, and the meters are cut by the same share.
                        damageValue = OpponentSM.HealthMgr.Health * MyInfo.CommonAbility.EffectPercentage;
                        ReduceOpponentHealth(damageValue);
                        damageValue = OpponentSM.AbilityMgr.AbilityPoints * MyInfo.CommonAbility.EffectPercentage;
                        OpponentSM.AbilityMgr.ReduceAbilityPoints(damageValue);
                        damageValue = OpponentSM.RevengeMgr.RevengePoints * MyInfo.CommonAbility.EffectPercentage;
                        OpponentSM.RevengeMgr.ReduceRevengePoints(damageValue);
                    }
                    MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
                    Invoke("HideAbilityNameText", 3f);
                    break;
                default:
                    // Abilities not listed here become Active and act through
                    // ProcessAbilityDamageEffect.
                    MyInfo.CommonAbility.Status = eAbilityStatus.Active;
                break;
			}

            // No visual effect is played against an immune opponent, but the ability name is shown
            // either way.
            if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
            {
                Debug.Log("Immun");
            }
            else
            {
                CreateAbilityVFX(MyInfo.CommonAbility);
            }
            m_notiMgr.ShowAbilityName(UnitType, MyInfo.CommonAbility.AbilityType);
		}
		
		// The unique slot is resolved after the common slot, with the same cases.
		if(MyInfo.UniqueAbility.Status == eAbilityStatus.Activating)
		{
			switch(MyInfo.UniqueAbility.AbilityType)
			{
                case eRobotAbility.PowerDrain:
                    if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
                    {
                        Debug.Log("Immun");
                    }
                    else
                    {
                        OpponentSM.AbilityMgr.ReduceAbilityPoints(OpponentSM.AbilityMgr.AbilityPoints);
                        if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.ReadyToActive)
                        {
                            OpponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
                        }
                        if (OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.ReadyToActive)
                        {
                            OpponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
                        }
                     
                    }
                    MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
                    break;
                case eRobotAbility.LifeSteal:
                    if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
                    {
                        Debug.Log("Immun");
                    }
                    else
                    {
                        damageValue = OpponentSM.HealthMgr.MaxHealth * MyInfo.UniqueAbility.EffectPercentage;
						HealthMgr.IncreaseHealth(damageValue);
                        ReduceOpponentHealth(damageValue);
                    }
                    MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
                    Invoke("HideAbilityNameText", 3f);
                    break;
                case eRobotAbility.FrostBite:
                    if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
                    {
                        Debug.Log("Immun");
                    }
                    else
                    {
                        damageValue = OpponentSM.HealthMgr.MaxHealth * MyInfo.UniqueAbility.EffectPercentage;
                        ReduceOpponentHealth(damageValue);
                    }
                    OpponentSM.StunStateActive = true;
                    MyInfo.UniqueAbility.Status = eAbilityStatus.Active;
                    break;
                case eRobotAbility.Stun:
                    OpponentSM.StunStateActive = true;
                    MyInfo.UniqueAbility.Status = eAbilityStatus.Active;
				break;
                case eRobotAbility.FreedomCry:
                    if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
                    {
                        Debug.Log("Immun");
                    }
                    else
                    {
                        damageValue = OpponentSM.HealthMgr.Health * MyInfo.UniqueAbility.EffectPercentage;
                        ReduceOpponentHealth(damageValue);
                        damageValue = OpponentSM.AbilityMgr.AbilityPoints * MyInfo.UniqueAbility.EffectPercentage;
                        OpponentSM.AbilityMgr.ReduceAbilityPoints(damageValue);
                        damageValue = OpponentSM.RevengeMgr.RevengePoints * MyInfo.UniqueAbility.EffectPercentage;
                        OpponentSM.RevengeMgr.ReduceRevengePoints(damageValue);
                    }
                    MyInfo.UniqueAbility.Status = eAbilityStatus.Inactive;
                    Invoke("HideAbilityNameText", 3f);
                    break;
                default:
                    MyInfo.UniqueAbility.Status = eAbilityStatus.Active;
                break;
			}


            if (OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity ||
                        OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity
                        )
            {
                Debug.Log("Immun");
            }
            else
            {
                CreateAbilityVFX(MyInfo.UniqueAbility);
            }
            m_notiMgr.ShowAbilityName(UnitType, MyInfo.UniqueAbility.AbilityType);
		}
	}
	
	/// <summary>
	/// Spawns an ability's effects through the listener. Each trigger string joins an effect name,
	/// a target (this object's name or a bone) and the duration with '~'. Effects for abilities
	/// that act on the opponent are spawned on the opponent through OpponentVFX.
	/// </summary>
	private void CreateAbilityVFX(RobotAbility ability)
	{
		float duration = ability.EffectDuration;
		switch(ability.AbilityType)
		{
		case eRobotAbility.AutoRepair:
			// AutoRepair always spawns the health mesh effect. A second effect is chosen by
			// whether the object is named sandman.
			m_animEventListner.AbilityTrigger("ability_autorepair_healthmesh~"+name+"~"+duration);
			if(name == "sandman")
			{
                m_animEventListner.AbilityTrigger("ability_autorepair_sandman~" + name + "~" + duration);
			}
			else
			{
                m_animEventListner.AbilityTrigger("ability_autorepair_smasher~" + name + "~" + duration);
			}
            break;
		case eRobotAbility.Corrosion:
            // Corrosion's effect appears on the opponent.
            OpponentSM.OpponentVFX(ability);
			break;
		case eRobotAbility.CriticalStrick:
			m_animEventListner.AbilityTrigger("ability_criticalstrike~effectnode_r_arm~"+duration);
			m_animEventListner.AbilityTrigger("ability_criticalstrike~effectnode_l_arm~"+duration);	
			break;
		case eRobotAbility.Evade:
			m_animEventListner.AbilityTrigger("ability_evade~"+name+"~"+duration);
			break;
		case eRobotAbility.HocusPokus:
			m_animEventListner.AbilityTriggerDeleteble("ability_hocuspocus~"+name+"~"+duration);
			break;
		case eRobotAbility.Immunity:
			m_animEventListner.AbilityTrigger("ability_immunity~"+name+"~"+duration);	
			break;
		case eRobotAbility.ShockShield:
			m_animEventListner.AbilityTriggerDeleteble("ability_shockshield~"+name+"~"+duration);
			break;
		case eRobotAbility.Vigor:
			m_animEventListner.AbilityTrigger("ability_vigor~robot Spine~"+duration);
			break;
		case eRobotAbility.Stun:
            OpponentSM.OpponentVFX(ability);
			break;
		case eRobotAbility.LifeSteal:
            OpponentSM.OpponentVFX(ability);
            m_animEventListner.AbilityTrigger("ability_lifestealopponent~" + name + "~" + duration);
			break;
		case eRobotAbility.OverPower:
			m_animEventListner.AbilityTrigger("ability_overpower~robot Head~"+duration);
			break;
		case eRobotAbility.PowerDrain:
            OpponentSM.OpponentVFX(ability);
			break;
		case eRobotAbility.ActivateArmor:
            // Objects named with _se use the _se armour effects on the same bones.
            if(isProRobot)
				{
                m_animEventListner.AbilityTriggerStepOn("ability_activatearmourchest_se~cleaver_ext_spine1");
				m_animEventListner.AbilityTriggerStepOn("ability_activatearmourlefthand_se~cleaver_ext_upperarm");
                m_animEventListner.AbilityTriggerStepOn("ability_activatearmourrighthand_se~cleaver_ext_r_upperarm");
				}
				else
				{
                m_animEventListner.AbilityTriggerStepOn("ability_activatearmourchest~cleaver_ext_spine1");
				m_animEventListner.AbilityTriggerStepOn("ability_activatearmourlefthand~cleaver_ext_upperarm");
                m_animEventListner.AbilityTriggerStepOn("ability_activatearmourrighthand~cleaver_ext_r_upperarm");
			}
			break;
		case eRobotAbility.ActivatePower:
			// StepOn triggers carry no duration. The step is switched off by AbilityTriggerStepOff
			// when the charges run out.
			m_animEventListner.AbilityTriggerStepOn("ability_activatepower~effectnode_r_arm");
			m_animEventListner.AbilityTriggerStepOn("ability_activatepower~effectnode_l_arm");
			break;
		case eRobotAbility.ActivateShockShield:
            m_animEventListner.AbilityTriggerStepOn("ability_activateshockshield~" + name);
			break;
        case eRobotAbility.FrostBite:
            OpponentSM.OpponentVFX(ability);
			break;
		default:
		break;
		}
	}
	
	/// <summary>
	/// Called on the target of an ability to spawn its effects on this fighter's bones.
	/// </summary>
	public void OpponentVFX(RobotAbility ability)
	{
        float duration = ability.EffectDuration;
        if (ability.AbilityType == eRobotAbility.Stun)
        {
            m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot Neck~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot L UpperArm~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot R UpperArm~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot L Thigh~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot R Thigh~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot R Clavicle~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot L Clavicle~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot R Calf~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_electricsparks~robot L Calf~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_thunder~" + name + "~" + duration);
            m_animEventListner.AbilityTrigger("ability_stun_steam~robot Neck~" + duration);
		}
        else if (ability.AbilityType == eRobotAbility.Corrosion)
		{
			m_animEventListner.AbilityTrigger("ability_corrosion~"+name+"~"+duration);	
		}
        else if (ability.AbilityType == eRobotAbility.LifeSteal)
		{
			m_animEventListner.AbilityTrigger("ability_lifesteal~"+name+"~"+duration);
		}
        else if (ability.AbilityType == eRobotAbility.PowerDrain)
		{
            m_animEventListner.AbilityTrigger("ability_powerdrainonopponent~robot Spine~"+duration);
			// The red-mesh variant depends on whether this target is the player or the opponent.
			if(UnitType == eUnitType.Player)
					{
                m_animEventListner.PowerDrainAbilityTriggerRedMesh("ability_powerdrainredmeshplayer");
					}
            else if (UnitType == eUnitType.Opponent)
                    {
                m_animEventListner.PowerDrainAbilityTriggerRedMesh("ability_powerdrainredmeshopponent");
                    }
                }
        else if (ability.AbilityType == eRobotAbility.FrostBite)
        {
            m_animEventListner.AbilityTrigger("ability_frostbytebig~robot Neck~" + duration);
			m_animEventListner.AbilityTrigger("ability_frostbytesmall~robot L Thigh~"+duration);
			m_animEventListner.AbilityTrigger("ability_frostbytesmall~robot R Thigh~"+duration);	
		}
	}

    /// <summary>
    /// Reads the comma-separated move table from Resources into m_stateInfo and sorts the state
    /// names into the action and reaction lists. Blank lines and lines starting with # are skipped.
    /// </summary>
    private void LoadStateConfig() {
		// Load all the state machine
		TextAsset txt = (TextAsset)Resources.Load("data/state_manager/" + MyInfo.StateManagerDataName, typeof(TextAsset));
        
		string[] states = txt.text.Split('\n');
        foreach(var st in states) {
            // ignore comments or empty lines
            if(!string.IsNullOrEmpty(st.Trim()) && !st.StartsWith("#")) {
                string[] data = st.Split(',');
                
                // store the data ignoring the first element as it is the counter number
                StateInfo stateInfo = new StateInfo();
				// The columns read are 1 (name), 4 (clip), 5 (type) and 6 to 16 (next state and
				// numbers). A short row throws IndexOutOfRangeException, and a repeated state name
				// makes Dictionary.Add throw.
				stateInfo.StateName = data[1];
				stateInfo.ClipName = data[4];
				stateInfo.StateType = data[5];
				
				// Special types go into the same lists as normal ones. Any other type is in
				// neither list, so it counts as neither action nor reaction.
				switch(stateInfo.StateType)
				{
				case "action":
					m_actionStates.Add(stateInfo.StateName);
					break;
				case "reaction":
					m_reactionStates.Add(stateInfo.StateName);
					break;
				case "specialaction":
					m_actionStates.Add(stateInfo.StateName);
					break;
				case "specialreaction":
					m_reactionStates.Add(stateInfo.StateName);
					break;
				}
				
				stateInfo.NextState = data[6];
				// Time columns are divided by 30 so they can be compared with AnimationState.time
				// in seconds; for example, 15 becomes 0.5.
				stateInfo.HitFrameTime = System.Convert.ToSingle(data[7], CultureInfo.InvariantCulture) / 30f;
				stateInfo.HitDistance = System.Convert.ToSingle(data[8], CultureInfo.InvariantCulture);
				stateInfo.Damage = System.Convert.ToSingle(data[9], CultureInfo.InvariantCulture);
				stateInfo.AbilityPoint = System.Convert.ToSingle(data[10], CultureInfo.InvariantCulture);
				stateInfo.RevengePoint = System.Convert.ToSingle(data[11], CultureInfo.InvariantCulture);
				stateInfo.StateTransitionTime = System.Convert.ToSingle(data[12], CultureInfo.InvariantCulture) / 30f;
				stateInfo.AnimOverTime = System.Convert.ToSingle(data[13], CultureInfo.InvariantCulture) / 30f;
				stateInfo.AnimationSpeed = System.Convert.ToSingle(data[14], CultureInfo.InvariantCulture);
				stateInfo.BackDisplacementValue = System.Convert.ToSingle(data[15], CultureInfo.InvariantCulture);
				stateInfo.CapsuleMultipler = System.Convert.ToSingle(data[16], CultureInfo.InvariantCulture);
				
				// add to dictionary
				m_stateInfo.Add(stateInfo.StateName, stateInfo);
			}
		}
		
		// Bare attack names are added so that requests can be tested before the combo number is
		// appended.
		m_actionStates.Add("lightattack");
		m_actionStates.Add("heavyattack");
	}
	
	/// <summary>
	/// Attaches the animation events listed in the Resources table to the clips. It needs
	/// m_stateInfo to find each state's clip, so it must run after LoadStateConfig.
	/// </summary>
	private void LoadAndApplyAnimEvents()
	{
        // If both fighters are the same robot and a load has already run, the events are not added
        // again.
        if (MyInfo.Name == OpponentSM.MyInfo.Name && isAnimEventLoaded)
        {
			return;
		}
		
		// Load all the animation events
		TextAsset txt = (TextAsset)Resources.Load("data/anim_events/" + MyInfo.StateManagerDataName, typeof(TextAsset));
		
		string[] animEvents = txt.text.Split('\n');
        foreach(var ae in animEvents) {
            // ignore comments or empty lines
            if(!string.IsNullOrEmpty(ae.Trim()) && !ae.StartsWith("#")) {
				string[] data = ae.Split(',');
				AnimationEvent animEvent = new AnimationEvent();
				// Column 2 is the function name and column 3 the string parameter. NA marks an
				// empty entry.
				if(data[2].Trim() != "NA")
					animEvent.functionName = data[2].Trim();
				
				if(!string.IsNullOrEmpty(data[3].Trim()) &&
					data[3].Trim() != "NA")
					animEvent.stringParameter = data[3].Trim();
                // An optional column 4 is appended with '~'. For example, fx and hand give
                // fx~hand, and with column 3 set to NA the result is ~hand.
                if(data.Length >= 5)
					animEvent.stringParameter += "~" + data[4].Trim();
				
				// The time column is divided by 30 to get seconds, as in the move table.
				if(data[1].Trim() != "NA")
					animEvent.time = ( 1 / 30f) * System.Convert.ToSingle(data[1].Trim(), CultureInfo.InvariantCulture);
				
				// Rows for special-move reactions go onto the opponent's clip. The clip name is
				// looked up in this fighter's table.
				if(data[0].Contains("specialmove") && data[0].Contains("reaction"))
				{
					// reaction events of special moves go on the opponent's clip
					if(data[2].Trim() != "NA")
						OpponentSM.GetComponent<Animation>()[m_stateInfo[data[0].Trim()].ClipName].clip.AddEvent(animEvent);
				}
				else
				{
					if(data[2].Trim() != "NA")
						GetComponent<Animation>()[m_stateInfo[data[0].Trim()].ClipName].clip.AddEvent(animEvent);
				}
			}
		}

        isAnimEventLoaded = true;
    }
    #endregion
	
	#region Unity Control Methods
    /// <summary>
    /// Caches the required components once, before any Start runs. That is why the fighters can use
    /// each other's fields in Start.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        MyTransform = transform;
        m_collisionManager = GetComponent<CollisionManager>();
        RootMotionController = GetComponent<RootMotionComputer>();
        m_healthManager = GetComponent<HealthManager>();
        m_abilityManager = GetComponent<AbilityManager>();
        m_revengeManager = GetComponent<RevengeManager>();

		m_collider = GetComponent<CapsuleCollider>();
		m_animEventListner = GetComponent<AnimEventListner>();
		m_dashforwardDelay = 0;

        // The _se name marks the robots that use the alternative armour effects.
        if (name.Contains("_se"))
        {
            isProRobot = true;
        }
    }
	
	// Use this for initialization
	protected override void Start () {
        // Records the starting transform for resets and sets MaxHealth. It then loads the move
        // table and animation events, applies per-clip speeds, saves the base radius and enters
        // stance. The order matters: events need the table, and SetState scales the saved radius.
        base.Start();
        m_initPos = MyTransform.position;
		m_initRotation = MyTransform.rotation;
		m_initScale = MyTransform.localScale;
		m_initParentPos = MyTransform.parent.position;
		m_initParentRotation = MyTransform.parent.rotation;

        HealthMgr.UnitType = UnitType;
        if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped && UnitType == eUnitType.Player)
        {
            HealthMgr.MaxHealth = MyInfo.Stats.Health.CurrentValue * 2f;
        }
        else
        {
            HealthMgr.MaxHealth = MyInfo.Stats.Health.CurrentValue;
        }
		
		// Load and apply state settings
		LoadStateConfig();
		// load and apply animation events
		LoadAndApplyAnimEvents();
		
		// Apply speed on states that are have different speed
		foreach(KeyValuePair<string, StateInfo> entry in m_stateInfo) {
			// Clips get their row speeds here, so Resume can restore the same value after a Pause.
			GetComponent<Animation>()[entry.Value.ClipName].speed = entry.Value.AnimationSpeed;
		}
		
		// Saved before the first SetState, which already scales the collider by the stance
		// multiplier.
		m_fCapsuleRadius = m_collider.radius;
		
        SetState("stance", 0.1f);
		
		m_notiMgr = GameObject.Find("NotificationManager").GetComponent<NotificationManager>();
		m_IGMCtrl = GameObject.Find("IGMController").GetComponent<InGameMenuController>();
        // Uses the current radii of both colliders. For example, 0.5 + 0.5 + 0.5 gives 1.5.
        MAX_DIST = CapsCollider.radius + OpponentSM.CapsCollider.radius + 0.5f;

        m_animEventListner.DisableObject("weapon_dummy");
    }
	
	// Update is called once per frame
	protected override void Update () {
		// Runs displacement first, then the timed events, then the transitions. A state changed by
		// an event this frame is checked for completion in the same frame.
		base.Update();
		
		// Displace the player using root motion
		DisplacementUsingRootMotion();
		
		// Function to validate if the animation has reached any framse
		// That has frame specific event it must be triggered
		ProcessFramesEvent();

		// Verify if the state is completed
		// If completed go to the next state or idle
		StateTransition();

        // if we are in a special move then return
        if (IsInSpecialMove || OpponentSM.IsInSpecialMove)
        {
            // During a special move, paused fighters are not resumed automatically.
            return;
        }

        // Undoes a Pause on the next frame unless the opponent is activating an ability. Outside a
        // special move or an activation, a pause therefore lasts only one frame.
        if ((m_currentAnimState != null) && (m_currentAnimState.speed == 0) && OpponentSM.StateName != "activateability")
				{
            Resume(true);
		}
	}
    #endregion
}
