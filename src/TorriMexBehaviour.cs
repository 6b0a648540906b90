/*
 * Base MonoBehaviour that caches a frame delta in Update. When Time.deltaTime is zero, as with
 * timeScale 0, it falls back to real time since the last Update, so overriders must call
 * base.Update.
 */
using UnityEngine;

public class TorriMexBehaviour : MonoBehaviour
{
	private float m_fDeltaTime;
	protected float DeltaTime
	{
		get { return m_fDeltaTime; }
	}
	
	protected virtual void Awake()
	{
	}
	
	protected virtual void OnEnable()
	{}
	
	protected virtual void OnDisable()
	{}
	
	private float m_fLastFrameRebderTime = 0;
	protected virtual void Start()
	{
		m_fLastFrameRebderTime = Time.realtimeSinceStartup;
	}

	protected virtual void Update()
	{
		if (Time.deltaTime > 0)
			m_fDeltaTime = Time.deltaTime;
		else
			m_fDeltaTime = Time.realtimeSinceStartup - m_fLastFrameRebderTime;

		m_fLastFrameRebderTime = Time.realtimeSinceStartup;
	}
}
