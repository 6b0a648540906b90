/*
 * Runs a timed meter. Activate resets the marker and the damage bonus, then Update slides the
 * marker along the bar toward a point 10 units right of where it started. Each tap detaches the
 * next mark at the marker's current spot and adds a bonus from the three per-range tables, chosen
 * by how close the mark landed to the range points, then refreshes the shown percentage. When the
 * marker arrives, a rating is shown and the object hides itself two seconds later. While
 * FTUE.Instance.CurrentStageFTUE is 0, the game also freezes at each range until the player taps.
 */
using UnityEngine;

public class SpecialQTE : TorriMexBehaviour{
    public float MovementSpeed = 10f;
    /// <summary>
    /// Damage multiplier where 1 means 100%; Activate resets it to 1 and each counted tap adds to
    /// it.
    /// </summary>
    private float m_damagePercentage = 1f;
	
	/// <summary>
	/// Number of range points; PerfectDamagePercentage, GreatDamagePercentage and
	/// WeekDamagePercentage are indexed from 0 to Steps-1, so each needs at least Steps entries.
	/// </summary>
	public int Steps;
	public float[] PerfectDamagePercentage;
	public float[] GreatDamagePercentage;
	public float[] WeekDamagePercentage;
	
	private Transform m_bar;
	private Transform m_marker;
	private Transform m_qte_text;
	private Vector3 m_initPos;
	private Vector3 m_targetPos;
	/// <summary>
	/// Count of taps scored so far; it picks both the next mark to detach and the range the
	/// tutorial pause waits at.
	/// </summary>
	private int m_index = 0;
	
	private Vector3[] m_range;
	
	private SpriteText m_damageTxt;
	
	private FightTutorial m_fightTutorial;
	private	ParticleSystem markerParticles;
	#region unity function
    // Use this for initialization
	protected override void Awake(){
		base.Awake();
	}
	
    protected override void Start () {
		base.Start();
		
		m_bar = transform.Find("bar");
		m_marker = m_bar.Find("marker");
		m_qte_text = transform.Find("qte_text");

		markerParticles = m_marker.Find("MarkerParticles").GetComponent<ParticleSystem>();

		m_initPos = m_marker.position;
		m_targetPos = m_marker.position;
		// The end point sits 10 world units right of the start, so at the default MovementSpeed of
		// 10 the sweep takes one second of scaled time.
		m_targetPos.x += 10;
		
		m_range = new Vector3[Steps];
		for(int i=0; i<Steps; i++){
			m_range[i] = m_bar.Find("range"+(i+1)).position;
			// Range points take the marker's depth so distance tests measure only the in-plane
			// offset.
			m_range[i].z = m_marker.position.z;
		}
		
		
		m_damageTxt = GetComponentInChildren<SpriteText>();
        m_damageTxt.Text = string.Format(MenuBaseScreen.GetTextByTextID("sp_damage_text"), (m_damagePercentage*100).ToString("###"));
		
		// The meter starts hidden; Activate must be called to show and reset it, and it relies on
		// the transforms cached here.
		Deactivate();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		
		if(m_bar.gameObject.activeSelf){
			
	        // MoveTowards never overshoots, so the marker lands exactly on m_targetPos and the
	        // zero-distance test below can succeed.
	        m_marker.position = Vector3.MoveTowards(m_marker.position, m_targetPos, Time.deltaTime * MovementSpeed);
			
			if ( (int)FTUE.Instance.CurrentStageFTUE == 0 )
			{
				if ( m_index < Steps )
				{
					if( m_marker.position.x >= m_range[m_index].x - 0.05f )
					{
						Vector3 snapPos = m_marker.position;
						snapPos.x = m_range[m_index].x;
						m_marker.position = snapPos;
						// Freezing time also stops the marker, because its step scales with
						// Time.deltaTime, until a tap sets timeScale back to 1.
						Time.timeScale = 0.0f;
					}
				}
			}
	
	        // Hiding the bar makes the outer check fail from the next frame, so this ending block
	        // runs once per activation.
	        if(Vector3.Distance(m_targetPos, m_marker.position) == 0){
	            m_bar.gameObject.SetActive(false);
	            m_qte_text.gameObject.SetActive(true);

	            // Ratings read the total multiplier: 1.5 or more is perfect, above 1.25 great,
	            // above 1.0 good, and an unchanged 1.0 falls through to comeon.
	            if (DamagePercentage >= 1.5f)
	            {
	                m_qte_text.Find("perfect").gameObject.SetActive(true);
	            }
	            else if (DamagePercentage > 1.25f)
	            {
	                m_qte_text.Find("great").gameObject.SetActive(true);
	            }
	            else if (DamagePercentage > 1.0f)
	            {
	                m_qte_text.Find("good").gameObject.SetActive(true);
	            }
	            else
	            {
	                m_qte_text.Find("comeon").gameObject.SetActive(true);
	            }
	
	            Invoke("Deactivate", 2.0f);
				
				if ( (int)FTUE.Instance.CurrentStageFTUE == 0 )
				{
					if ( m_fightTutorial != null )
					{
						m_fightTutorial.DisableInfoText();
					}
				}
	        }
					
			
	        if(Input.GetMouseButtonDown(0)){

				if ( (int)FTUE.Instance.CurrentStageFTUE == 0)
				{
					// In that stage a tap counts only while the game is frozen at a range.
					if ( Time.timeScale != 0.0f )
					{
						return;
					}
				}

				// Each tap moves one mark off the marker onto the bar, so taps stop counting once
				// two children remain.
				if( m_marker.childCount > 2){

					Transform marker = m_marker.Find("mark"+(m_index+1));
					marker.parent = m_bar;
					markerParticles.Play();

					marker.GetComponent<Animation>().Play();
					
					// Ranges are tried in order: within 0.28 adds that range's perfect bonus and
					// ends the loop, within 1 adds its great bonus and ends it, otherwise the weak
					// bonus is added and the next range is tried. With two ranges, a tap 3 units
					// from range1 and 0.5 from range2 adds WeekDamagePercentage[0] plus
					// GreatDamagePercentage[1].
					for(int i=0; i<Steps; i++){
						if(Mathf.Abs(Vector3.Distance(m_range[i], marker.position)) <= 0.28f)	// 0.28f Keep
						{
							m_damagePercentage += PerfectDamagePercentage[i];
							i = Steps;
						}else{
							if(Mathf.Abs(Vector3.Distance(m_range[i], marker.position)) <= 1f)		// 1f Keep
							{
								m_damagePercentage += GreatDamagePercentage[i];
								i = Steps;
							}else{
								m_damagePercentage += WeekDamagePercentage[i];
							}
						}
					}
					
					++m_index;

                    m_damageTxt.Text = string.Format(MenuBaseScreen.GetTextByTextID("sp_damage_text"), (m_damagePercentage * 100).ToString("###"));
					m_damageTxt.gameObject.GetComponent<Animation>().Play();
					
					if ( (int)FTUE.Instance.CurrentStageFTUE == 0 )
					{
						Time.timeScale = 1.0f;
					}

				}
	        }
	    }
	}
	#endregion

	/// <summary>
	/// Gets the damage percentage.
	/// </summary>
	/// <value>The damage percentage.</value>
	public float DamagePercentage {
	    get {
	        return m_damagePercentage;
	    }
	}
	
	/// <summary>
	/// Activate this instance.
	/// </summary>
	public void Activate(){
        gameObject.SetActive(true);	
		
		m_bar.gameObject.SetActive(true);
		m_marker.position = m_initPos;
		
		// Moves mark1, mark2 and onward from the bar back onto the marker's centre, stopping at
		// the first missing name; every mark after the first has the sprites of its first two
		// children hidden.
		int counter = 1;
		Transform mark = m_bar.Find("mark"+counter);
		while(mark != null){
			mark.parent = m_marker;
			mark.localPosition = Vector3.zero;
			++counter;
			
			mark = m_bar.Find("mark"+counter);
			if(mark != null){
				mark.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
				mark.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
			}
		}
		
		
		m_damagePercentage = 1f;
		m_index = 0;
		
		for(int i=0; i<m_qte_text.childCount; ++i){
			m_qte_text.GetChild(i).gameObject.SetActive(false);
		}
		m_qte_text.gameObject.SetActive(false);
        m_damageTxt.Text = string.Format(MenuBaseScreen.GetTextByTextID("sp_damage_text"), (m_damagePercentage * 100).ToString("###"));
		
		GameObject m_fightTutorialObj;
		// The tutorial object is looked up by name on every activation; when it is absent,
		// m_fightTutorial keeps its previous value.
		m_fightTutorialObj = GameObject.Find("FightTutorial");
		if(m_fightTutorialObj != null)
		{
			m_fightTutorial = m_fightTutorialObj.GetComponent<FightTutorial>();
		}
	}
	
	/// <summary>
	/// Deactivate this instance.
	/// </summary>
	public void Deactivate(){
		gameObject.SetActive(false);
	}
}
