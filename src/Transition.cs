/*
 * Slides and scales this object toward an on-screen or off-screen pose relative to its parent.
 * Each Transit method sets a resting point at the parent's position plus or minus an offset,
 * keeping the object's own z. It aims first at a point 5 percent of the offset beyond that rest,
 * and sets the speed and target scale. Update moves toward the aim point and, on arrival,
 * retargets the resting point, giving a small overshoot and settle.
 */
using UnityEngine;
using Blue.Core;
using System;

public class Transition : TorriMexBehaviour
{
    public Vector3 scaleOnScreenOffset = Vector3.one;

    public Vector3 scaleOffScreenOffset = Vector3.one;

    public Vector3 translateOnScreenOffset;

    public Vector3 translateOffScreenOffset;

	public float TransitionTime = 1f;

    private bool transition;

    private Vector3 basePos;

    private Vector3 targetPos;

    private Vector3 tempPos;

    private float speed;

	private Vector3 vel = Vector3.zero;

    private float tempSpeed;

	private Vector3 targetScale;

    private Transform m_myTransform;

	private Action m_callback;

	protected override void Awake ()
    {
		base.Awake();
		m_myTransform = transform;
	}
    protected override void Start()
    {
        base.Start();
		basePos = m_myTransform.position;
        tempPos = m_myTransform.position;
        targetPos = tempPos;
    }
    protected override void Update()
    {
		base.Update();

		// Once the object sits at rest with no overshoot pending, nothing moves.
		if (m_myTransform.position == targetPos && targetPos == tempPos)
			return;
		
		if (Vector3.Distance(m_myTransform.position, targetPos) == 0f) 
        {
			targetPos = tempPos;
		}

		// Position moves at a constant speed, while scale closes the same fraction of the
		// remaining gap each frame, so it has no fixed end time.
		m_myTransform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
		m_myTransform.localScale = Vector3.Lerp(m_myTransform.localScale, targetScale, speed * Time.deltaTime);
    }
	private void OnComplete()
    {
		if (m_callback != null)
			m_callback();
	}
	public void TransitToOnScreen(Action callback = null)
    {
		m_callback = callback;
		tempPos = transform.parent.position+translateOnScreenOffset;
		tempPos.z = transform.position.z;
        targetPos = tempPos + (translateOnScreenOffset * 0.05f);
		// Speed comes from the resting point's distance to the world origin, not to the current
		// position; a rest at (3, 4, 0) with TransitionTime 1 moves 5 units per second.
		speed = tempPos.magnitude / TransitionTime;
		targetScale = scaleOnScreenOffset;
		// The callback runs after a fifth of TransitionTime, whether or not the movement has
		// finished.
		Invoke("OnComplete",TransitionTime*0.2f);
    }
    public void TransitToOffScreen(Action callback = null)
    {
		m_callback = callback;
		tempPos = transform.parent.position - translateOffScreenOffset;
		tempPos.z = transform.position.z;
		targetPos = tempPos + (translateOffScreenOffset * 0.05f);
		speed = tempPos.magnitude / TransitionTime;
		targetScale = scaleOffScreenOffset;
    }
    
}
