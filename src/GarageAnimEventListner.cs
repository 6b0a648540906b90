/*
 * Animation-event receiver that spawns effect prefabs on named bones of this object's hierarchy,
 * using definitions looked up by name from the scene's EffectManager. Event strings may carry a
 * bone after a tilde, otherwise the effect's default bone is used. Effects started by On are
 * tracked in m_activeEffects so Off or SwitchOffTrails can stop them; MissileOn keeps a single
 * spawned missile for MissileOff. Trigger-style handlers spawn and forget. Every handler returns
 * at once when no EffectManager was found in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageAnimEventListner : TorriMexBehaviour
{
	/// <summary>
	/// Used as the bone name by EffectOnRobotName when its event string contains a tilde.
	/// </summary>
	private string roboName;
	private EffectManager m_effectManager;
	/// <summary>
	/// Holds only the most recent MissileOn spawn; a second MissileOn replaces the reference
	/// without stopping the first.
	/// </summary>
	private GameObject missile;

	//notes, taking list alway for future, if more then one effect is opened in one 'on' call;
	public List<EffectType> m_activeEffects = new List<EffectType>();
	private float m_tempVar;

	protected override void Awake()
	{
		base.Awake();
		// Looked up by GameObject name once; if absent, m_effectManager stays null and every
		// effect handler becomes a no-op.
		GameObject em = GameObject.Find("EffectManager");
		if(em != null)
		{
			m_effectManager = em.GetComponent<EffectManager>();
		}
	}

	protected override void Start () 
	{
		base.Start();
	}
	
	protected override void Update () 
	{
		base.Update();
	}
	
	private void PlayClip(string clip_id)
	{
		// An empty id plays nothing; the sound table is only read once it has entries, and a
		// missing key there would throw.
		if(clip_id == string.Empty)return;
		if(UISFXHelper.uiSfxDict.Count>0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict[clip_id],Globals.SFXVol,false,"amtag_SFX");
		}
		
	}
	#region PERMANENT EFFECT :START

	/// <summary>
	/// for particular trail, inside ON method. sample ani event : (time) On (On~TrailLeft)
	/// </summary>
	private void On(string effectName)
	{	
		if(m_effectManager == null) return;
		string boneName = string.Empty;
		// Example: "Spark~Hand" gives effect "Spark" on bone "Hand"; text after a second tilde is
		// ignored.
		if(effectName.Contains ("~") )
		{
			string[] tempArr = effectName.Split('~');
			effectName = tempArr[0];
			boneName = tempArr[1];
		}

		EffectType tempEffect = m_effectManager.getEffect(effectName);
		EffectType fetchObj = new EffectType();
		if(tempEffect != null)
		{
			if(string.IsNullOrEmpty(boneName))
			{
				boneName = tempEffect.boneReference;
			}
			Transform tempTransform = EffectManagerHelper.getBone(this.transform, boneName);
			// No matching bone means nothing is spawned or tracked.
			if(tempTransform ==null)return;
			if(tempEffect.assetBundleReference != null)
			{
				fetchObj.effectName = tempEffect.effectName;
				GameObject EffectMesh = Instantiate(tempEffect.assetBundleReference, tempTransform.transform.position, Quaternion.identity) as GameObject;
				fetchObj.reference_LOD0 = EffectMesh;
				if(tempEffect.attach)EffectMesh.transform.parent = tempTransform;
				// Zeroing local values snaps an attached effect onto the bone; for an unattached
				// one these local values are world values.
				EffectMesh.transform.localRotation = Quaternion.identity;
				EffectMesh.transform.localPosition = Vector3.zero;
				// Tracking is what lets Off and SwitchOffTrails find and stop this instance later.
				m_activeEffects.Add(fetchObj);
			}
			else
			{
			}
		}
	}

	private void Off(string effectName)
	{ 
		if(m_effectManager == null) return;
		if(m_activeEffects.Count>0)
		{
			for(int i=0;i<m_activeEffects.Count;i++)
			{
				// Compares against the stored effect name, so the event string passed to Off
				// should carry no bone suffix.
				if(m_activeEffects[i].effectName ==effectName)
				{
					m_activeEffects[i].reference_LOD0.GetComponent<Effect>().turnOff();
					m_activeEffects.RemoveAt(i);
					// Stepping back after RemoveAt keeps the loop on the item that slid into this
					// slot, so all matching entries are removed.
					i--;
				}
			}
		}
	}

	#endregion PERMANENT EFFECT :END

	#region TRIGGER/PARTICLE EFFECT: START
	/// <summary>
	/// for particular effect, once and get removed autometically. can have diff bone attachment
	/// </summary>
	/// <param name="effectName">(evnt time) Trigger (Trigger~TailLeft)</param>
	private void Trigger(string effectName)
	{
		if(m_effectManager == null) return;

		string boneName = string.Empty;
		if(effectName.Contains ("~") )
		{
			string[] tempArr = effectName.Split('~');
			effectName = tempArr[0];
			boneName = tempArr[1];
		}
		
		EffectType tempEffect = m_effectManager.getEffect(effectName);
		EffectType fetchObj = new EffectType();

		if(tempEffect != null && string.IsNullOrEmpty(boneName)) boneName = tempEffect.boneReference;
		// Unlike On, the bone is resolved before the effect is known to exist, so an unknown
		// effect without a bone still triggers a bone lookup with an empty name.
		Transform tempTransform = EffectManagerHelper.getBone(this.transform, boneName);
		if(tempTransform ==null)return;

		if(tempEffect != null)
		{
			if(tempEffect.assetBundleReference != null)
			{
				if(string.IsNullOrEmpty(boneName))
				{
					boneName = tempEffect.boneReference;
				}
				fetchObj.effectName = tempEffect.effectName;
				// Spawned with the bone's rotation and never added to m_activeEffects, so Off
				// cannot stop it.
				GameObject EffectMesh = Instantiate(tempEffect.assetBundleReference, tempTransform.transform.position, tempTransform.transform.rotation) as GameObject;
				fetchObj.reference_LOD0 = EffectMesh;
				if(tempEffect.attach)EffectMesh.transform.parent = tempTransform;
				EffectMesh.transform.localRotation = Quaternion.identity;
				EffectMesh.transform.localPosition = Vector3.zero;
				EffectMesh.transform.localScale = Vector3.one;
			}
			else
			{
			}
		}
		else
		{

		}
	}

	private void EffectOnRobotName(string effectName)
	{
		if(m_effectManager == null) return;
		string boneName = string.Empty;
		if(effectName.Contains ("~") )
		{
			string[] tempArr = effectName.Split('~');
			effectName = tempArr[0];
			// The text after the tilde is discarded; the roboName field chooses the bone instead.
			boneName = roboName;
		}
		EffectType tempEffect = m_effectManager.getEffect(effectName);
		EffectType fetchObj = new EffectType();
		if(tempEffect != null && string.IsNullOrEmpty(boneName)) boneName = tempEffect.boneReference;
		Transform tempTransform = EffectManagerHelper.getBone(this.transform, boneName);
		if(tempTransform ==null)return;
		if(tempEffect != null)
		{
			if(tempEffect.assetBundleReference != null)
			{
				if(string.IsNullOrEmpty(boneName))
				{
					boneName = tempEffect.boneReference;
				}
				fetchObj.effectName = tempEffect.effectName;
				GameObject EffectMesh = Instantiate(tempEffect.assetBundleReference, tempTransform.transform.position, tempTransform.transform.rotation) as GameObject;
				fetchObj.reference_LOD0 = EffectMesh;
				if(tempEffect.attach)EffectMesh.transform.parent = tempTransform;
				EffectMesh.transform.localRotation = Quaternion.identity;
				EffectMesh.transform.localPosition = Vector3.zero;
				EffectMesh.transform.localScale = Vector3.one;
			}
			else
			{
			}
		}
		else
		{
			
		}

	}

	private void MissileOn(string effectName)
	{
		if(m_effectManager == null) return;
		string boneName = string.Empty;
		if(effectName.Contains ("~") )
		{
			string[] tempArr = effectName.Split('~');
			effectName = tempArr[0];
			boneName = tempArr[1];
		}
		
		EffectType tempEffect = m_effectManager.getEffect(effectName);
		EffectType fetchObj = new EffectType();
		if(tempEffect != null)
		{
			if(string.IsNullOrEmpty(boneName))
			{
				boneName = tempEffect.boneReference;
			}
			Transform tempTransform = EffectManagerHelper.getBone(this.transform, boneName);
			if(tempTransform ==null)return;

			if(tempEffect.assetBundleReference != null)
			{
				fetchObj.effectName = tempEffect.effectName;
				GameObject EffectMesh = Instantiate(tempEffect.assetBundleReference, tempTransform.transform.position, Quaternion.identity) as GameObject;
				fetchObj.reference_LOD0 = EffectMesh;
				if(tempEffect.attach)EffectMesh.transform.parent = tempTransform;
				EffectMesh.transform.localRotation = Quaternion.identity;
				EffectMesh.transform.localPosition = Vector3.zero;
				// Kept apart from m_activeEffects, so only MissileOff stops it.
				missile = EffectMesh;
			}
			else
			{
			}
		}
	}

	private void MissileOff()
	{
		if(m_effectManager == null) return;
		// Unity's object truth test treats a destroyed missile as absent, so MissileOff skips it.
		if(missile)
		{
			missile.GetComponent<MissileEffect>().turnOff();
			missile = null;
		}
	}

	public void AbilityActivationTrigger(string effectName)
	{
		if(m_effectManager == null) return;
		string boneName = string.Empty;
		if(effectName.Contains ("~") )
		{
			string[] tempArr = effectName.Split('~');
			effectName = tempArr[0];
			boneName = tempArr[1];
		}
		
		EffectType tempEffect = m_effectManager.getEffect(effectName);
		EffectType fetchObj = new EffectType();
		if(tempEffect != null)
		{
			if(tempEffect.assetBundleReference != null)
			{
				if(string.IsNullOrEmpty(boneName))
				{
					boneName = tempEffect.boneReference;
				}
				Transform tempTransform = EffectManagerHelper.getBone(this.transform, boneName);
				if(tempTransform ==null)return;
				fetchObj.effectName = tempEffect.effectName;
				// Placed 2.5 units above the bone in world space; local position is not reset
				// afterwards, so the offset survives parenting.
				GameObject EffectMesh = Instantiate(tempEffect.assetBundleReference, tempTransform.transform.position + new Vector3(0,2.5f,0), tempTransform.transform.rotation) as GameObject;
				fetchObj.reference_LOD0 = EffectMesh;
				if(tempEffect.attach)EffectMesh.transform.parent = tempTransform;
				EffectMesh.transform.localScale = Vector3.one;
			}
			else
			{
				
			}
		}
		else
		{
			
		}
	}
	#endregion TRIGGER/PARTICLE EFFECT: END
	public void SwitchOffTrails()
	{ 
		if(m_effectManager == null) return;
		if(m_activeEffects.Count>0)
		{
			for(int i=0;i<m_activeEffects.Count;i++)
			{
				m_activeEffects[i].reference_LOD0.GetComponent<Effect>().turnOff();
				m_activeEffects.RemoveAt(i);
				// Each removal shifts the list down and the step back keeps i at zero, so the loop
				// drains every tracked effect from the front.
				i--;
			}
		}
	}
}
