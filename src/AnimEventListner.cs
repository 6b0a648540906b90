/*
 * Receives animation event callbacks for one robot and turns them into fight sounds, visual
 * effects, slow motion, camera zoom and camera shake. Event strings often carry extra data after a
 * '~', such as a bone name or a duration. Each handler splits that data off, looks the effect up
 * in the EffectManager and spawns it on a bone found by EffectManagerHelper.getBone. Spawned
 * effects are kept in lists or fields so that the matching Off, Kill or SwitchOff call can end
 * them later. Slow motion and zoom handlers only set a target and a flag; Update then moves
 * Time.timeScale and the camera field of view toward that target a little each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimEventListner : TorriMexBehaviour {

	/// <summary>
	/// Effects started by On. Off removes the entries whose effectName matches, and SwitchOffTrails
	/// turns all of them off.
	/// </summary>
	private List<EffectType> m_activeEffects		= new List<EffectType>();
	/// <summary>
	/// Ability effect objects spawned by the ability triggers. KillAllAbilityEffects destroys them,
	/// and KillSpecificAbilityVFX destroys the renamed ones.
	/// </summary>
	public List<GameObject> m_activeAbilityEffects = new List<GameObject>();
	
	/// <summary>
	/// Set from the GameObject name in Start. It is the prefix of every sound key and the bone name
	/// used for the shadows and the spotlight.
	/// </summary>
	private string roboName;
	
	
	private EffectManager m_effectManager;
	
	/// <summary>
	/// When left unassigned, BlobShadow spawns these from the blobshadowenv and blobshadowspecial
	/// effects.
	/// </summary>
	public GameObject blobShadow_env;
	public GameObject blobShadow_special;
	/// <summary>
	/// Set by the first SwitchOnLight call; while it is set, later SwitchOnLight calls spawn
	/// nothing.
	/// </summary>
	public GameObject specialMoveSpotlight;

	/// <summary>
	/// Objects from AbilityTriggerStepOn, switched off and cleared together by
	/// AbilityTriggerStepOff.
	/// </summary>
	public List<GameObject> abilitySteps = new List<GameObject>();
	
	
	/// <summary>
	/// Target of the current time scale ramp: the slow value in StartSlowMotion, then the saved
	/// original value in StopSlowMotion.
	/// </summary>
	private float m_targetTimeScale		= 0.1f;
	private float m_originalTimeScale	= 1.0f;
	/// <summary>
	/// Update divides by this, so the time scale moves by 20 per unit of DeltaTime; the zoom steps
	/// use the same value.
	/// </summary>
	private float m_slowMotionTransitTime = 0.05f; // In Seconds

	private float m_zoomTransitTime = 0.05f; // In Seconds

	/// <summary>
	/// Ramp flags read by Update; each one clears itself when its target is reached.
	/// </summary>
	private bool m_normalToSlowMotion;
	private bool m_slowToNormalMotion;
	/// <summary>
	/// Static, so all listeners share the camera found by the most recent Awake.
	/// </summary>
	private static Camera		m_gameCamera				= null;
	private float m_targetFOV				= 0.0f;
	private float m_originalFOV				= 0.0f;
	/// <summary>
	/// Whole FOV distance of the current zoom. Update scales each step by it, so every zoom takes
	/// the same time whatever its size.
	/// </summary>
	private float m_zoomFactor				= 0.0f;
	private bool m_zoomIn					= false;
	private bool m_zoomOut					= false;
	
	/// <summary>
	/// Static, so while any robot's slow motion is on, StartSlowMotion is ignored on every
	/// listener. It is cleared when the return ramp finishes or SwitchOffTrails snaps the scale back.
	/// </summary>
	private static bool			m_isSlowMotionActive		= false;
	
	private Thinksquirrel.Utilities.CameraShake			m_cameraShake				= null;
	
	//missile
	private GameObject missile				= null;
	
	/// <summary>
	/// Scratch value holding the next time scale during the slow-down ramp.
	/// </summary>
	private float m_tempVar = 0f;

	/// <summary>
	/// Read by BlobShadow for the shadow scale, so Start must set it before calling BlobShadow.
	/// </summary>
	public StateManager m_sm;

	/***************/
	protected override void Awake () {
        // Use this for initialization
		
		base.Awake();
		
		// Reference to the EffectManager
		GameObject effectManagerObj		= GameObject.Find("EffectManager");
		// If a named scene object is missing, its field stays null and the handlers that test that
		// field return early.
		if(effectManagerObj != null)
		{
			m_effectManager				= effectManagerObj.GetComponent<EffectManager>();
		}
		
		// Reference to the camera
		GameObject cameraObj			= GameObject.Find("Main Camera");
		if(cameraObj != null)
		{
			m_gameCamera				= cameraObj.GetComponent<Camera>();
			m_cameraShake				= cameraObj.GetComponent<Thinksquirrel.Utilities.CameraShake>();
			
			// Starting FOV; CameraZoom overwrites it with the FOV in place each time a zoom
			// begins.
			m_originalFOV				= m_gameCamera.fieldOfView;
		}
    }

    // Use this for initialization
    protected override void Start () {
        base.Start();
		
        roboName = gameObject.name;
		m_sm = GetComponent<StateManager>();
		
		// Runs after m_sm and roboName are set, because it reads both.
		BlobShadow();
    }
	
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();

		// Ramp toward slow motion, stepping down by DeltaTime / 0.05. From 1.0 to a target of 0.1,
		// the scale reaches the target once DeltaTime totals 0.045 and is then clamped to it. The
		// Time.timeScale > 0 checks freeze every ramp while the game is paused at 0.
		if(m_normalToSlowMotion == true && Time.timeScale > 0)
		{
			m_tempVar = Time.timeScale - (DeltaTime * (1/m_slowMotionTransitTime));
			if(m_tempVar <= m_targetTimeScale)
			{
				m_tempVar = m_targetTimeScale;
				m_normalToSlowMotion = false;
			}
			Time.timeScale = m_tempVar;
		}
		
		// Return ramp started by StopSlowMotion. It rises at the same rate and clamps at the saved
		// scale, and finishing it also releases the shared slow motion lock.
		if(m_slowToNormalMotion == true && Time.timeScale > 0)
		{
			Time.timeScale		+= DeltaTime * (1/m_slowMotionTransitTime);
			if(Time.timeScale >= m_targetTimeScale)
			{
				Time.timeScale = m_targetTimeScale;
				m_slowToNormalMotion = false;
				m_isSlowMotionActive = false;
			}
		}
		
		// Zoom steps move by DeltaTime × 20 × m_zoomFactor. For 60 to 40 the factor is 20, so each
		// unit of DeltaTime covers 400 degrees; the zoom ends once DeltaTime totals 0.05, then
		// snaps to the target.
		if(m_zoomIn == true && Time.timeScale > 0)
		{
			m_gameCamera.fieldOfView -= DeltaTime * (1/m_slowMotionTransitTime) * m_zoomFactor;
			if(m_gameCamera.fieldOfView <= m_targetFOV)
			{
				m_gameCamera.fieldOfView = m_targetFOV;
				m_zoomIn = false;
			}
		}
		
		if(m_zoomOut == true && Time.timeScale > 0)
		{
			// Mirror of the zoom-in step, raising the FOV until it reaches the target.
			m_gameCamera.fieldOfView += DeltaTime * (1/m_slowMotionTransitTime) * m_zoomFactor;
			if(m_gameCamera.fieldOfView >= m_targetFOV)
			{
				m_gameCamera.fieldOfView = m_targetFOV;
				m_zoomOut = false;
			}
		}
	}
	
	/*-------------------------------------------------------------------------------------------------------------------*/
	/*-                                        E V E N T MESSAGE CALLBACK FUNCTIONS                                      -*/
	/*-------------------------------------------------------------------------------------------------------------------*/
	private void PlayClip(string clip_id)
	{
		// Clip ids are looked up as roboName + clip_id, so one event name serves every robot: a
		// robot named R with clip id _hit plays the clip stored under R_hit. Nothing plays while
		// the dictionary is empty.
		if(clip_id == string.Empty)
			return;
		
		if(FightSFXHelper.roboFightSfxDict.Count > 0)
		{
			AudioManager.PlayClip(FightSFXHelper.roboFightSfxDict[roboName + clip_id], Globals.SFXVol, false, "amtag_SFX");
		}
	}

	/// <summary>
	/// Same lookup as PlayClip; only the third AudioManager argument is true instead of false.
	/// </summary>
	private void PlayClipCheckDuplicate(string clip_id)
	{
		if(clip_id == string.Empty)
			return;
		
		if(FightSFXHelper.roboFightSfxDict.Count > 0)
		{
			AudioManager.PlayClip(FightSFXHelper.roboFightSfxDict[roboName + clip_id], Globals.SFXVol, true, "amtag_SFX");
		}
	}
	
	/// <summary>
	/// Starts the clip through AudioManager.PlayClipLoopInfinite; StopAllInstancesForClip can stop
	/// it by the clip's name.
	/// </summary>
	private void PlayClipLoop(string clip_id)
	{
		if(clip_id == string.Empty)
			return;
		
		if(FightSFXHelper.roboFightSfxDict.Count > 0)
		{
			AudioManager.PlayClipLoopInfinite(FightSFXHelper.roboFightSfxDict[roboName + clip_id], Globals.SFXVol, false, "amtag_SFX");
		}

	}
	
	/// <summary>
	/// Looping variant that passes true as the third argument.
	/// </summary>
	private void PlayClipLoopCheckDuplicate(string clip_id)
	{
		if(clip_id == string.Empty)
			return;
		
		if(FightSFXHelper.roboFightSfxDict.Count > 0)
		{
			AudioManager.PlayClipLoopInfinite(FightSFXHelper.roboFightSfxDict[roboName + clip_id], Globals.SFXVol, true, "amtag_SFX");
		}

	}
	
	/// <summary>
	/// Stops instances by the name of the AudioClip found under this robot's key.
	/// </summary>
	private void StopAllInstancesForClip(string clip_id)
	{
		if(clip_id == string.Empty)
			return;
		
		if(FightSFXHelper.roboFightSfxDict.Count > 0)
		{
			AudioManager.StopAllInstancesWithClip(FightSFXHelper.roboFightSfxDict[roboName + clip_id].name);
		}

	}
	/// <summary>
	/// Runs AudioManager.PlayClipFadeStop as a coroutine owned by this component, so disabling or
	/// destroying this object also ends it.
	/// </summary>
	private void FadeClipTillEnd(string clip_id)
	{
		if(clip_id == string.Empty)
			return;
		
		if(FightSFXHelper.roboFightSfxDict.Count > 0)
		{
			StartCoroutine(AudioManager.PlayClipFadeStop(FightSFXHelper.roboFightSfxDict[roboName + clip_id], 0f, Globals.SFXVol, false, "amtag_SFX"));
		}
		
	}

	/// <summary>
	/// Same as FadeClipTillEnd but passes true instead of false before the tag.
	/// </summary>
	private void FadeClipTillEndCheckDuplicate(string clip_id)
	{
		if(clip_id == string.Empty)
			return;
		
		if(FightSFXHelper.roboFightSfxDict.Count > 0)
		{
			StartCoroutine(AudioManager.PlayClipFadeStop(FightSFXHelper.roboFightSfxDict[roboName + clip_id], 0f, Globals.SFXVol, true, "amtag_SFX"));
		}
		
	}

	/// <summary>
	/// Spawns each shadow only when its field is empty, on the bone named after the robot, then
	/// sets the size of both shadows. The size goes on the SwiftShadow of each shadow's first
	/// child, so the prefabs must keep that component on the first child.
	/// </summary>
	private void BlobShadow()
	{
		if (blobShadow_env == null) {
		 
			EffectType l_effect = m_effectManager.getEffect("blobshadowenv");
		
			EffectType newEffect = new EffectType();
			if(l_effect != null)
			{
				Transform l_bone = EffectManagerHelper.getBone ( this.transform, roboName ); 
	
				if (l_bone == null) {
				} else {
				
					if (l_effect.assetBundleReference != null) {
						newEffect.effectName = l_effect.effectName;
						GameObject newEffectObject =
							Instantiate (l_effect.assetBundleReference, l_bone.transform.position, Quaternion.identity) as GameObject;
						
						newEffect.reference_LOD0 = newEffectObject;
						if(l_effect.attach == true)
						{
							newEffectObject.transform.parent = l_bone;
						}
						// Local rotation and position are reset after parenting, so an attached
						// shadow sits exactly on the bone.
						newEffectObject.transform.localRotation = Quaternion.identity;
						newEffectObject.transform.localPosition = Vector3.zero;
						
						blobShadow_env = newEffectObject;
					} else {
					}
				}
			}

		}
		

		if (blobShadow_special == null) {
		 
			EffectType l_effect = m_effectManager.getEffect("blobshadowspecial");
		
			EffectType newEffect = new EffectType();
			if(l_effect != null)
			{
				Transform l_bone = EffectManagerHelper.getBone ( this.transform, roboName ); 
	
				if (l_bone == null) {
				} else {
				
					if (l_effect.assetBundleReference != null) {
						newEffect.effectName = l_effect.effectName;
						GameObject newEffectObject =
							Instantiate (l_effect.assetBundleReference, l_bone.transform.position, Quaternion.identity) as GameObject;
						
						newEffect.reference_LOD0 = newEffectObject;
						if(l_effect.attach == true)
						{
							newEffectObject.transform.parent = l_bone;
						}
						newEffectObject.transform.localRotation = Quaternion.identity;
						newEffectObject.transform.localPosition = Vector3.zero;
						
						blobShadow_special = newEffectObject;
					} else {
					}
				}
			}
			
		}	
		
		// The scale comes from this robot's StateManager info.
		if (blobShadow_env != null)
			blobShadow_env.transform.GetChild(0).GetComponent<SwiftShadow>().ShadowSize = m_sm.MyInfo.BlobShadowScale;

		if (blobShadow_special != null)
			blobShadow_special.transform.GetChild(0).GetComponent<SwiftShadow>().ShadowSize = m_sm.MyInfo.BlobShadowScale;
	}
	
	/// <summary>
	/// Accepts 'effect' or 'effect~bone'; without a bone, the effect's own boneReference is used.
	/// Unknown effects, missing bones and effects without a loaded asset are skipped silently. Only
	/// spawned effects enter m_activeEffects, under the effect's stored name that Off matches.
	/// </summary>
	private void On(string effectName)
	{
		if(m_effectManager == null)
			return;
		
		string boneName = string.Empty;
		// in case if bone name is appended, get the bone name
		
		if( effectName.Contains("~") == true )
		{
			// Only the first two parts are read, so 'fire~hand' gives effect fire on bone hand.
			string[] tempVar	= effectName.Split( new char[]{'~'} );
			effectName			= tempVar[0];
			boneName			= tempVar[1];
		}
		
		EffectType l_effect = m_effectManager.getEffect(effectName);
		
		EffectType newEffect = new EffectType();
		if(l_effect != null)
		{
			if( string.IsNullOrEmpty(boneName) == true )
			{
				boneName		= l_effect.boneReference;
			}
			Transform l_bone = EffectManagerHelper.getBone ( this.transform, boneName ); 

			if (l_bone == null) {
			} else {
			
				if (l_effect.assetBundleReference != null) {
					newEffect.effectName = l_effect.effectName;
					GameObject newEffectObject =
						Instantiate (l_effect.assetBundleReference, l_bone.transform.position, Quaternion.identity) as GameObject;
					
					newEffect.reference_LOD0 = newEffectObject;
					if(l_effect.attach == true)
					{
						newEffectObject.transform.parent = l_bone;
					}
					newEffectObject.transform.localRotation = Quaternion.identity;
					newEffectObject.transform.localPosition = Vector3.zero;
					
					m_activeEffects.Add(newEffect);
				} else {
				}
			}
		}

	}
	
	/// <summary>
	/// The name is compared as given, with no '~' split, so it must equal the effect name stored by
	/// On. Every matching entry is turned off through its Effect component, not only the first.
	/// </summary>
	private void Off(string effectName)
	{
		if(m_effectManager == null)
			return;
		
		if(m_activeEffects.Count > 0)
		{
			for(int i =0; i < m_activeEffects.Count; i++) 
			{
				if(m_activeEffects[i].effectName == effectName)
				{

					m_activeEffects[i].reference_LOD0.GetComponent<Effect>().turnOff();
					m_activeEffects.RemoveAt(i);
					// Steps back after RemoveAt so the item that slid into index i is checked as
					// well.
					i--;
				}
			}
		}
	}
	
	//- A fire and forget effect/particle which is not removed at the end of animation/motion
	// Parameters :
	// effectName		: Name of the effect to be instantiated
	// boneName			: Which point/bone does this effect has to be attached
	private void Trigger(string effectName)
	{
		// No list keeps these objects, so Off and SwitchOffTrails cannot end them. The spawn takes
		// the bone's rotation and a unit local scale.
		if(m_effectManager == null)
			return;
		
		string boneName = string.Empty;
		// in case if bone name is appended, get the bone name
		
		if( effectName.Contains("~") == true )
		{
			string[] tempVar	= effectName.Split( new char[]{'~'} );
			effectName			= tempVar[0];
			boneName			= tempVar[1];
		}
		
		EffectType l_effect		= m_effectManager.getEffect(effectName);

		EffectType newEffect	= new EffectType();
		
		// The bone is looked up with the name taken after '~'; without a '~', the effect's own
		// boneReference is used.
		if( l_effect != null && string.IsNullOrEmpty(boneName) == true )
		{
			boneName		= l_effect.boneReference;
		}
		Transform l_bone = EffectManagerHelper.getBone ( this.transform, boneName ); 

		if (l_bone == null) {
		} else {
			if(l_effect != null)
			{
				if (l_effect.assetBundleReference != null) {
					newEffect.effectName = l_effect.effectName;
					GameObject newEffectObject =
						Instantiate (l_effect.assetBundleReference, l_bone.transform.position, l_bone.transform.rotation) as GameObject;
					newEffect.reference_LOD0 = newEffectObject;
					if(l_effect.attach == true)
					{
						newEffectObject.transform.parent = l_bone;
					}
					newEffectObject.transform.localRotation = Quaternion.identity;
					newEffectObject.transform.localPosition = Vector3.zero;
					newEffectObject.transform.localScale = Vector3.one;
				} else {
				}
			}else {
			}
		}
	}
	
	//- A fire and forget effect/particle which is not removed at the end of animation/motion
	// Parameters :
	// effectName		: Name of the effect to be instantiated
	private void EffectOnRobotName(string effectName)
	{
		// With a '~', the text after it is ignored and the bone named after the robot is used;
		// without a '~', the effect's own boneReference is used.
		if(m_effectManager == null)
			return;
		
		string boneName = string.Empty;		// Bone
		
		if( effectName.Contains("~") == true )
		{
			string[] tempVar	= effectName.Split( new char[]{'~'} );
			effectName			= tempVar[0];
			boneName			= roboName;
		}
		
		EffectType l_effect = m_effectManager.getEffect(effectName);

		EffectType newEffect = new EffectType();
		
		if( l_effect != null && string.IsNullOrEmpty(boneName) == true )
		{
			boneName		= l_effect.boneReference;
		}
		Transform l_bone = EffectManagerHelper.getBone ( this.transform, boneName ); 

		if (l_bone == null) {
		} else {
			if(l_effect != null)
			{
				if (l_effect.assetBundleReference != null) {
					newEffect.effectName = l_effect.effectName;
					GameObject newEffectObject =
						Instantiate (l_effect.assetBundleReference, l_bone.transform.position, l_bone.transform.rotation) as GameObject;
					newEffect.reference_LOD0 = newEffectObject;
					if(l_effect.attach == true)
					{
						newEffectObject.transform.parent = l_bone;
					}
					newEffectObject.transform.localRotation = Quaternion.identity;
					newEffectObject.transform.localPosition = Vector3.zero;
					newEffectObject.transform.localScale = Vector3.one;
				} else {
				}
			}else {
			}
		}
	}
	
	
	//- Missile effects for robots
	private void MissileOn(string effectName)
	{
		// Only the latest missile is remembered. A second MissileOn before MissileOff replaces the
		// reference, so MissileOff then reaches only the newer missile.
		if(m_effectManager == null)
			return;
		
		string boneName = string.Empty;
		// in case if bone name is appended, get the bone name
		
		if( effectName.Contains("~") == true )
		{
			string[] tempVar	= effectName.Split( new char[]{'~'} );
			effectName			= tempVar[0];
			boneName			= tempVar[1];
		}
		
		EffectType l_effect = m_effectManager.getEffect(effectName);
		
		EffectType newEffect = new EffectType();
		if(l_effect != null)
		{
			if( string.IsNullOrEmpty(boneName) == true )
			{
				boneName		= l_effect.boneReference;
			}
			Transform l_bone = EffectManagerHelper.getBone ( this.transform, boneName ); 

			if (l_effect.assetBundleReference != null) {
				newEffect.effectName = l_effect.effectName;
				GameObject newEffectObject =
					Instantiate (l_effect.assetBundleReference, l_bone.transform.position, Quaternion.identity) as GameObject;
				
				newEffect.reference_LOD0 = newEffectObject;
				if(l_effect.attach == true)
				{
					newEffectObject.transform.parent = l_bone;
				}
				newEffectObject.transform.localRotation = Quaternion.identity;
				newEffectObject.transform.localPosition = Vector3.zero;
				

				missile = newEffectObject;
			} else {
			}
		}
	}
	
	
	private void MissileOff()
	{
		if(m_effectManager == null)
			return;

		// Unity's bool check also treats a destroyed object as absent.
		if(missile)
		{
			// The MissileEffect component ends the missile; clearing the field makes a repeated
			// MissileOff do nothing.
			missile.GetComponent<MissileEffect>().turnOff();
			missile = null;	
		}	
	}
	
	/* Ability related VFX code below */
	
	//- A fire and forget ability activation VFX which is not removed at the end of the motion
	// Parameters :
	// effectName		: Name of the effect to be instantiated
	// boneName			: Which point/bone does this effect has to be attached
	public void AbilityActivationTrigger(string effectName)
	{
		// Spawns 2.5 units above the bone with the bone's rotation. Local position is not reset
		// after parenting, so the offset stays, and nothing tracks the object afterward.
		if(m_effectManager == null)
			return;
		
		string boneName = string.Empty;
		// in case if bone name is appended, get the bone name
		
		if( effectName.Contains("~") == true )
		{
			string[] tempVar	= effectName.Split( new char[]{'~'} );
			effectName			= tempVar[0];
			boneName			= tempVar[1];
		}
		
		EffectType l_effect = m_effectManager.getEffect(effectName);

		EffectType newEffect = new EffectType();
		if(l_effect != null)
		{
			if (l_effect.assetBundleReference != null) {
				if( string.IsNullOrEmpty(boneName) == true )
				{
					boneName		= l_effect.boneReference;
				}
				Transform l_bone = EffectManagerHelper.getBone ( this.transform, boneName ); 
				newEffect.effectName = l_effect.effectName;
				GameObject newEffectObject =
						Instantiate (l_effect.assetBundleReference, l_bone.transform.position+new Vector3(0,2.5f,0), l_bone.transform.rotation) as GameObject;
				newEffect.reference_LOD0 = newEffectObject;
				if(l_effect.attach == true)
				{
					newEffectObject.transform.parent = l_bone;
				}
				newEffectObject.transform.localScale = Vector3.one;
			} else {
			}
		}else {
		}
   }
	
   public void AbilityTrigger(string effectName)
	{
		// Expects 'effect~bone~duration' when a '~' is present, and the third part goes through
		// float.Parse, so it must be a number. Without a '~', the duration is 0. The object joins
		// m_activeAbilityEffects, and its EffectAbilities component receives the duration.
		if(m_effectManager == null)
			return;
		
		string boneName = string.Empty;	// Bone name
		float duration = 0f;			// Ability VFX tracking duration

		if (effectName.Contains("~") == true) 
		{
			string[] tempVar		= effectName.Split( new char[]{'~'} );
			effectName				= tempVar[0];
			boneName				= tempVar[1];
			duration				= float.Parse(tempVar[2], System.Globalization.CultureInfo.InvariantCulture);
		}
		
		EffectType l_effect			= m_effectManager.getEffect(effectName);
		EffectType newEffect		= new EffectType();

		if(l_effect != null)
		{
			if (l_effect.assetBundleReference != null) {
				if( string.IsNullOrEmpty(boneName) == true )
				{
					boneName		= l_effect.boneReference;
				}
				Transform l_bone = EffectManagerHelper.getBone ( this.transform, boneName ); 
				newEffect.effectName = l_effect.effectName;
				GameObject newEffectObject =
						Instantiate (l_effect.assetBundleReference, l_bone.transform.position, l_bone.transform.rotation) as GameObject;
				newEffect.reference_LOD0 = newEffectObject;

				m_activeAbilityEffects.Add(newEffectObject);
				
				newEffectObject.GetComponent<EffectAbilities>().AbilityEffectDuration(duration);

				if(l_effect.attach == true) {
					newEffectObject.transform.parent = l_bone;
				}

				newEffectObject.transform.localPosition = Vector3.zero;	
				newEffectObject.transform.localScale = Vector3.one;
			} else {
			}
		}else {
		}
   }
	
	
   /// <summary>
   /// Like AbilityTrigger but with no duration: any third part is ignored and EffectAbilities is
   /// not called. The object is listed both for KillAllAbilityEffects and for
   /// AbilityTriggerStepOff.
   /// </summary>
   public void AbilityTriggerStepOn(string effectName)
	{
		if(m_effectManager == null)
			return;
		
		string boneName = string.Empty;
		float duration = 0f;

		if (effectName.Contains("~") == true) 
		{
			string[] tempVar		= effectName.Split( new char[]{'~'} );
			effectName				= tempVar[0];
			boneName				= tempVar[1];
		}
		
		EffectType l_effect			= m_effectManager.getEffect(effectName);
		EffectType newEffect		= new EffectType();

		if(l_effect != null)
		{
			if (l_effect.assetBundleReference != null) {
				if( string.IsNullOrEmpty(boneName) == true )
				{
					boneName		= l_effect.boneReference;
				}
				Transform l_bone = EffectManagerHelper.getBone ( this.transform, boneName ); 
				newEffect.effectName = l_effect.effectName;
				GameObject newEffectObject =
						Instantiate (l_effect.assetBundleReference, l_bone.transform.position, l_bone.transform.rotation) as GameObject;
				newEffect.reference_LOD0 = newEffectObject;

				m_activeAbilityEffects.Add(newEffectObject);

				if(l_effect.attach == true) {
					newEffectObject.transform.parent = l_bone;
				}

				newEffectObject.transform.localPosition = Vector3.zero;	
				newEffectObject.transform.localScale = Vector3.one;

				abilitySteps.Add(newEffectObject);

			} else {
			}
		}else {
		}
   }

	public void AbilityTriggerStepOff()
	{
		// Skips entries already destroyed, then clears the list so each step object is switched
		// off only once.
		for(int i =0; i < abilitySteps.Count; i++) 
		{
			if(abilitySteps[i])
				abilitySteps[i].GetComponent<EffectAbilitiesSteps>().Off();
		}
		abilitySteps.Clear();
	}

	/// <summary>
	/// Same as AbilityTrigger, except that the hocuspocus and shockshield effects get fixed object
	/// names, which KillSpecificAbilityVFX matches on.
	/// </summary>
	public void AbilityTriggerDeleteble(string effectName)
	{
		if(m_effectManager == null)
			return;
		
		string boneName = string.Empty;	// Bone name
		float duration = 0f;			// Ability VFX tracking duration

		if (effectName.Contains("~") == true) 
		{
			string[] tempVar		= effectName.Split( new char[]{'~'} );
			effectName				= tempVar[0];
			boneName				= tempVar[1];
			duration				= float.Parse(tempVar[2], System.Globalization.CultureInfo.InvariantCulture);
		}
		
		EffectType l_effect			= m_effectManager.getEffect(effectName);
		EffectType newEffect		= new EffectType();

		if(l_effect != null)
		{
			if (l_effect.assetBundleReference != null) {
				if( string.IsNullOrEmpty(boneName) == true )
				{
					boneName		= l_effect.boneReference;
				}
				Transform l_bone = EffectManagerHelper.getBone ( this.transform, boneName ); 
				newEffect.effectName = l_effect.effectName;
				GameObject newEffectObject =
						Instantiate (l_effect.assetBundleReference, l_bone.transform.position, l_bone.transform.rotation) as GameObject;
				if(effectName == "ability_hocuspocus"){
					newEffectObject.name = "hocuspocus";
				}
				else if(effectName == "ability_shockshield"){
					newEffectObject.name = "shockshield";
				}
				newEffect.reference_LOD0 = newEffectObject;
				m_activeAbilityEffects.Add(newEffectObject);
				
				newEffectObject.GetComponent<EffectAbilities>().AbilityEffectDuration(duration);

				if(l_effect.attach == true) {
					newEffectObject.transform.parent = l_bone;
				}

				newEffectObject.transform.localPosition = Vector3.zero;	
				newEffectObject.transform.localScale = Vector3.one;
			} else {
			}
		}else {
		}
   }

	public void KillAllAbilityEffects()
	{
		// Stops sounds by tag before the effect objects are destroyed.
		AudioManager.StopAllInstancesWithTag("amtag_ability_sfx");
		if(m_activeAbilityEffects.Count > 0)
		{
			
			// Null entries (already destroyed) are removed without advancing. Live ones are
			// destroyed but stay in the list, because Destroy takes effect at the end of the
			// frame; a later call then finds them null and drops them.
			for(int i =0; i < m_activeAbilityEffects.Count; ) 
			{
				if(m_activeAbilityEffects[i] == null)
				{
					m_activeAbilityEffects.RemoveAt(i);
					continue;
				}
				if(m_activeAbilityEffects[i])
				Destroy(m_activeAbilityEffects[i]);
				i++;
			}
		}
	}
	
	public void KillSpecificAbilityVFX ()
	{
		if(m_activeAbilityEffects.Count > 0)
		{
			
			// Destroys matching entries and skips entries with any other name. As in
			// KillAllAbilityEffects, destroyed entries stay listed
			// until a later pass removes them as null.
			for(int i =0; i < m_activeAbilityEffects.Count; ) 
			{
				if(m_activeAbilityEffects[i] == null)
				{
					m_activeAbilityEffects.RemoveAt(i);
					continue;
				}
				if(m_activeAbilityEffects[i].name == "hocuspocus" || m_activeAbilityEffects[i].name == "shockshield")
				{
					Destroy(m_activeAbilityEffects[i]);
					i++;
				}
				else{
					i++;
				}
			}
		}
	}
	
	/// <summary>
	/// The player variant goes under the scene object Powerdrainplayer, and any other name goes
	/// under Powerdrainopponent. The effect is placed at that parent's local origin with a duration
	/// of 0.
	/// </summary>
	public void PowerDrainAbilityTriggerRedMesh(string effectName)
	{
		float duration = 0f;			// Ability VFX tracking duration
		GameObject parentObj = null;
		if(effectName == "ability_powerdrainredmeshplayer"){
			parentObj = GameObject.Find("Powerdrainplayer");
		}else{
			parentObj = GameObject.Find("Powerdrainopponent");
		}
		EffectType l_effect			= m_effectManager.getEffect(effectName);
		EffectType newEffect		= new EffectType();
		
		if(l_effect != null)
		{
			if (l_effect.assetBundleReference != null) {
				newEffect.effectName = l_effect.effectName;
				GameObject newEffectObject =
					Instantiate (l_effect.assetBundleReference, Vector3.zero, Quaternion.Euler(0, 0,0)) as GameObject;
				newEffectObject.transform.parent = parentObj.transform;
				newEffectObject.transform.localPosition = Vector3.zero;
				newEffectObject.transform.localEulerAngles = Vector3.zero;
				newEffect.reference_LOD0 = newEffectObject;
				newEffectObject.GetComponent<EffectAbilities>().AbilityEffectDuration(duration);
				newEffectObject.transform.localPosition = Vector3.zero;	
				newEffectObject.transform.localScale = Vector3.one;
			} else {
			}
		}else {
		}
	}
	
	
	//- Switch on the light if any
	private void SwitchOnLight(string effectName)   //spotlight on
	{
		// Spawns only while no spotlight exists. Text after '~' is dropped, and the light sits on
		// the bone named after the robot.
		if(specialMoveSpotlight == null)
		{
			if(m_effectManager == null)
				return;
		
			if( effectName.Contains("~") == true )
			{
				string[] tempVar	= effectName.Split( new char[]{'~'} );
				effectName			= tempVar[0];
			}
		
			EffectType l_effect = m_effectManager.getEffect(effectName);
		
			EffectType newEffect = new EffectType();
		
			Transform l_bone = EffectManagerHelper.getBone ( this.transform, roboName ); 

			if (l_bone == null) {
			} else {	
		
				if(l_effect != null)
				{
					if (l_effect.assetBundleReference != null) {
						if( string.IsNullOrEmpty(roboName) == true )
						{
							roboName		= l_effect.boneReference;
						}
						newEffect.effectName = l_effect.effectName;
						GameObject newEffectObject =
							Instantiate (l_effect.assetBundleReference, l_bone.transform.position, l_bone.transform.rotation) as GameObject;
					
						newEffect.reference_LOD0 = newEffectObject;
						if(l_effect.attach == true)
						{
							newEffectObject.transform.parent = l_bone;
						}
						specialMoveSpotlight = newEffectObject;
						newEffectObject.transform.localRotation = Quaternion.identity;
						newEffectObject.transform.localPosition = Vector3.zero;
						newEffectObject.transform.localScale = Vector3.one;
					} else {
					}
				}else {
				}
			}
		}
	}
	
	private void SwitchOffLight()
	{
		// Enables the LightFadeOut on the child named Spotlight. The field stays set, so
		// SwitchOnLight will not spawn another light on this listener.
		if(specialMoveSpotlight != null)
		{
			specialMoveSpotlight.transform.FindChild("Spotlight").GetComponent<LightFadeOut>().enabled = true; 
		}
	}
	
	//- Slow Motion effect
	private void StartSlowMotion(string timeScale)
	{
		// The event string is the target scale, such as '0.1'; System.Convert.ToSingle uses the
		// invariant culture and throws on text that is not a number. The call is skipped while the
		// game is paused or while any listener's slow motion is active.
		if(m_isSlowMotionActive == true)
			return;
		
		if(Time.timeScale == 0)
			return;
		
		// Saved so that StopSlowMotion can ramp back to it.
		m_originalTimeScale = Time.timeScale;
		m_targetTimeScale	= System.Convert.ToSingle(timeScale, System.Globalization.CultureInfo.InvariantCulture);
		
		m_isSlowMotionActive = true;
		m_normalToSlowMotion = true;
	}
	
	private void StopSlowMotion()
	{
		// Retargets the ramp to the saved scale; Update raises the scale and releases the lock
		// when it arrives.
		m_targetTimeScale = m_originalTimeScale;
		m_slowToNormalMotion = true;
	}
	
	
	//-	Zoom IN effect
	private void CameraZoom(string fov)
	{
		// The event string is the target field of view. A larger target zooms out; anything else
		// zooms in. From 60 to '45', the factor is 15 and m_zoomIn is set. A target equal to the
		// current FOV gives a factor of 0, which Update ends on the next frame.
		if(m_gameCamera == null)
			return;
		
		// The FOV in place now becomes the target for CameraZoomReset.
		m_originalFOV = m_gameCamera.fieldOfView;
		m_targetFOV = System.Convert.ToSingle(fov, System.Globalization.CultureInfo.InvariantCulture);
		if(m_targetFOV > m_originalFOV)
		{
			m_zoomFactor = m_targetFOV - m_originalFOV;
			m_zoomOut = true;
		}
		else
		{
			m_zoomFactor = m_originalFOV - m_targetFOV;
			m_zoomIn = true;
		}
	}
	
	
	/// <summary>
	/// Ramps back to the FOV saved by the last CameraZoom, taking direction and distance from the
	/// current FOV.
	/// </summary>
	private void CameraZoomReset()
	{
		if(m_gameCamera == null)
			return;
		
		m_targetFOV = m_originalFOV;
		if(m_targetFOV > m_gameCamera.fieldOfView)
		{
			m_zoomFactor = m_targetFOV - m_gameCamera.fieldOfView;
			m_zoomOut = true;
		}
		else
		{
			m_zoomFactor = m_gameCamera.fieldOfView - m_targetFOV;
			m_zoomIn = true;
		}
	}
	
	//- Camera Shake
	private void CameraShakeEffect(string shakeIntensity)
	{
		if(m_cameraShake == null)
			return;
		
		// Only '1' and '2' start a shake, the second one stronger; any other text does nothing.
		if(shakeIntensity == "1")
		{
			m_cameraShake.Shake(Thinksquirrel.Utilities.CameraShake.ShakeType.CameraMatrix, 1, new Vector3(1f,1f,1f), new Vector3(1f,1f,1f), 0.075f, 50, 0.2f, 0.1f, true);
		}
		else if(shakeIntensity == "2")
		{
			m_cameraShake.Shake(Thinksquirrel.Utilities.CameraShake.ShakeType.CameraMatrix, 2, new Vector3(1.5f,1.5f,1.5f), new Vector3(1f,1f,1f), 0.1f, 50, 0.2f, 0.1f, true);
		}
	}
	
	/// <summary>
	/// Snaps the time scale and FOV back at once unless the game is paused at scale 0. It then
	/// turns off and removes every effect started by On.
	/// </summary>
	public void SwitchOffTrails()
	{
		if(Time.timeScale != 0)
		{
			Time.timeScale = m_originalTimeScale;
			m_normalToSlowMotion = false;
			m_slowToNormalMotion = false;
			m_isSlowMotionActive = false;
			m_gameCamera.fieldOfView = m_originalFOV;
		}
		
		if(m_effectManager == null)
			return;
		if(m_activeEffects.Count > 0)
		{
			
			for(int i =0; i < m_activeEffects.Count; i++) 
			{
				m_activeEffects[i].reference_LOD0.GetComponent<Effect>().turnOff();
				m_activeEffects.RemoveAt(i);
				i--;
			}
		}
	}

	public void PauseEffects()
	{
		if(m_effectManager == null)
			return;
	}
	
	public void ResumeEffects()
	{
		if(m_effectManager == null)
			return;
	}

    /// <summary>
    /// Hides a named object under this robot through Utility, searching from this transform.
    /// </summary>
    public void DisableObject(string name)
    {
        Utility.DisableObjectWithName(transform, name);
    }

    /// <summary>
    /// Shows a named object under this robot through Utility, searching from this transform.
    /// </summary>
    public void EnableObject(string name)
    {
        Utility.EnableObjectWithName(transform, name);
    }
}
