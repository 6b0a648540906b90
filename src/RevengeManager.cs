/*
 * Keeps a fight's revenge point total, capped at a settable maximum, and shows it on RevengeBar as
 * a fraction of that maximum after every change. IsBarFull reports when an increase reached the
 * cap.
 */
using UnityEngine;

public class RevengeManager : TorriMexBehaviour
{
	public UIProgressBar		 RevengeBar				= null;
	
	private float				m_fRevengePoints		= 0;
	private float				m_fMaxRevengePoints		= 100;
	
	private bool				m_isBarFull				= false;

	// Use this for initialization
	protected override void Awake () 
	{
		base.Awake ();
		
	}
	
	// Use this for initialization
	protected override void Start () 
	{
		base.Start ();
		UpdateRevengeBar();
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
		base.Update ();
	}
	
	public float RevengePoints
	{
		get
		{
			return m_fRevengePoints;
		}
	}
	
	/// <summary>
	/// Setting the maximum does not redraw the bar; the next change does.
	/// </summary>
	public float MaxRevengePoints
	{
		get
		{
			return m_fMaxRevengePoints;
		}
		set
		{
			m_fMaxRevengePoints = value;
		}
	}
	
	public bool IsBarFull
	{
		get
		{
			return m_isBarFull;
		}
	}
	
	public void ReduceRevengePoints( float points)
	{
		// Negative input counts as 0, so a reduction never adds points.
		if(points < 0f)
			points			= 0f;

		m_fRevengePoints	-= points;
		if(m_fRevengePoints < 0f)
			m_fRevengePoints	= 0f;
		m_isBarFull			= false;
		UpdateRevengeBar();
	}
	
	public void IncreaseRevengePoints( float points)
	{
      if (Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT)
         {
            // Tutorial fights multiply the gain by 6, so 10 points add 60.
            points *= 6;
	}
	
		m_fRevengePoints	+= points;
		
		// A sum at or above the maximum is clamped and marks the bar full.
		if(m_fRevengePoints >= m_fMaxRevengePoints)
		{
			m_fRevengePoints = m_fMaxRevengePoints;
			m_isBarFull = true;
		}

		UpdateRevengeBar();
	}
	
	public void Reset()
	{
		m_fRevengePoints	= 0f;
		m_isBarFull			= false;
		UpdateRevengeBar();
	}
		
	private void UpdateRevengeBar()
	{
		if(RevengeBar != null)
		{
			// For example, 25 of 100 points gives 0.25.
			RevengeBar.Value	= m_fRevengePoints / m_fMaxRevengePoints;
		}
	}
}
