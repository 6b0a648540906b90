/*
 * Tracks one unit's health and drives its HUD. The main bar shows current health. LowHealthBar
 * keeps the pre-damage value until 0.8 s pass with no new hit. A blinking warning shows below 20%,
 * a tip marker sits at the bar's edge, and players get three star buttons lit by health
 * thresholds. The MaxHealth setter also fills health and both bars, so it must run before health
 * is used. Start finds the HUD children and the stars. ReduceHealth reports death, while
 * IncreaseHealth and RegenerateHealth move the trailing bar together with the main one.
 */
using UnityEngine;

public class HealthManager : TorriMexBehaviour
{
    public UIProgressBar     HealthBar;
    public UIProgressBar     LowHealthBar;
    public eUnitType         UnitType;

    /// <summary>
    /// Grey tint restored 0.1 s after each white hit flash.
    /// </summary>
    private Color            m_defaultColor = new Color(0.8f, 0.8f, 0.8f, 1.0f);
    private float            m_fHealth;
    private float            m_fMaxHealth;
    /// <summary>
    /// Value shown by LowHealthBar; after damage it lags behind m_fHealth until ResetHealth.
    /// </summary>
    private float            m_fTempHealth;
    private float            m_fTempVar;
    private Blink            m_objLowHealthEffect;
    private GameObject       m_objTip;
    private float            m_tipXPos;
    private Blink            m_objHBBlink;
    /// <summary>
    /// Time when the trailing bar catches up; 0 means none is pending.
    /// </summary>
    private float	         m_healthResetTime = 0.0f;

    private UIButton         m_oneStar;
    private UIButton         m_twoStar;
    private UIButton         m_threeStar;

    /// <summary>
    /// Star and warning thresholds, as fractions of maximum health.
    /// </summary>
    private float            m_oneStarPercentage = 0.0f;
    private float            m_twoStarPercentage = 0.25f;
    private float            m_threeStarPercentage = 0.5f;
    private float            m_lowHealthPercentage = 0.2f;
    
    public float Health
    {
        get { return m_fHealth; }
    }
    
    public float MaxHealth
    {
        get { return m_fMaxHealth; }
        set
        {
            m_fMaxHealth = value; 
            m_fHealth = m_fMaxHealth;
            m_fTempHealth = m_fMaxHealth;

            UpdateHealthBar(true);

            if (LowHealthBar != null)
                LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
        }
    }

    public float HealthPercentage
    {
        get { return m_fHealth / m_fMaxHealth; }
    }

    /// <summary>
    /// Only players score stars: with max 100, health 30 reaches the 25% mark and gives 2. Health
    /// exactly 0 gives 0, since the one-star test is strictly greater.
    /// </summary>
    public int StarCount
    {
        get 
        {
            int Stars = 0;

            if (UnitType == eUnitType.Player)
            {
                if (m_fHealth >= m_fMaxHealth * m_threeStarPercentage)
                    Stars = 3;
                else if (m_fHealth >= m_fMaxHealth * m_twoStarPercentage)
                    Stars = 2;
                else if (m_fHealth > m_fMaxHealth * m_oneStarPercentage)
                    Stars = 1;
            }

            return Stars; 
        }
    }

    public Vector3 ThreeStarPos
    {
        get 
        {
            if (m_threeStar == null)
                return Vector3.zero;

            return m_threeStar.transform.position; 
        }
    }

    protected 			override 					void 						Awake()
	{
        base.Awake();
	}

    protected 			override 					void 						Start()
	{
        base.Start();

        // The star buttons must be siblings of HealthBar named one_star, two_star and three_star.
        // They are hidden outside league fights, but UpdateHealthBar still toggles them.
        if(UnitType == eUnitType.Player)
        {
            Transform parent = HealthBar.transform.parent;
            m_oneStar = parent.Find("one_star").GetComponent<UIButton>();
            m_twoStar = parent.Find("two_star").GetComponent<UIButton>();
            m_threeStar = parent.Find("three_star").GetComponent<UIButton>();

            if (Globals.FightCategory != eFightCategory.LEAGUE_FIGHT)
            {
                m_oneStar.gameObject.SetActive(false);
                m_twoStar.gameObject.SetActive(false);
                m_threeStar.gameObject.SetActive(false);
            }
        }

		if(HealthBar != null)
		{
			HealthBar.Value = m_fHealth / m_fMaxHealth;
            
            // The tip stays hidden until health leaves the full or empty extremes.
            m_objTip = HealthBar.transform.Find("tip").gameObject;

            if (m_objTip != null)
            {
                m_objTip.SetActive(false);
            }

            ResetHealthBarDefaultColor();

            m_objHBBlink = HealthBar.gameObject.GetComponent<Blink>();
            if (m_objHBBlink)
            {
                m_objHBBlink.enabled = false;
            }
		}

		if(LowHealthBar != null)
		{
			LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
		}

        if (UnitType == eUnitType.Player)
        {
            m_objLowHealthEffect = GameObject.Find("low_health_effect").GetComponent<Blink>();
            if (m_objLowHealthEffect != null)
            {
                m_objLowHealthEffect.gameObject.SetActive(false);
            }
        }
	}
    
    protected 			override 					void 						Update()
	{
        base.Update();

        // Fires once after the deadline, because ResetHealth sets the timer back to 0.
        if ((m_healthResetTime > 0.0f) && (Time.time > m_healthResetTime))
            ResetHealth();
	}

    public bool ReduceHealth(float damage)
    {
        // Each hit pushes the catch-up 0.8 s later, so during a combo the trailing bar holds the
        // pre-combo value.
        m_healthResetTime = Time.time + 0.8f;

        // Hits below 1 are ignored, e.g. 0.6 becomes 0, yet they still restart the timer and flash
        // the bar.
        if (damage < 1.0f)
            damage = 0.0f;

        m_fHealth -= damage;

        UpdateHealthBar(true);

        // Health is not clamped and can go negative; true means the unit is at or below zero.
        if (m_fHealth <= 0)
            return true;

        return false;
    }

    public void IncreaseHealth(float val)
    {
        // Only living units gain health, but the trailing bar snaps to the current value either
        // way.
        if (m_fHealth > 0)
        {
            m_fHealth += val;
        }

        m_fTempHealth = m_fHealth;

        UpdateHealthBar(false);
        
        if (LowHealthBar != null)
        {
            LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
        }
    }

    public void RegenerateHealth(float percentageOfMaxHealth)
    {
		if (m_fHealth > 0 && m_fHealth < m_fMaxHealth)
        {
            // Max 200, health 150, 0.1 gives min(170, 200) = 170. Full or dead units are left
            // unchanged.
            m_fHealth = Mathf.Min(m_fHealth + m_fMaxHealth * percentageOfMaxHealth, m_fMaxHealth);
            m_fTempHealth = m_fHealth;

            UpdateHealthBar(false);

            if (LowHealthBar != null)
            {
                LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
            }
		}
	}

    public void DamageHealth(float percentageOfMaxHealth)
    {
        // Does not flash the bar, start the timer or move the trailing bar.
        m_fHealth -= m_fMaxHealth * percentageOfMaxHealth;

        UpdateHealthBar(false);
    }

	public void HideLowHealthEffect()
	{
		if(m_objLowHealthEffect != null)
		{
			m_objLowHealthEffect.Deactivate();
		}

        if (m_objHBBlink != null)
        {
            m_objHBBlink.enabled = false;
        }
	}

	/// <summary>
	/// Refreshes the main bar, the low-health effects, the tip and the stars; highlight adds a 0.1
	/// s white flash.
	/// </summary>
	private void UpdateHealthBar(bool highlight = true)
	{
		if(HealthBar != null)
		{
			HealthBar.Value = m_fHealth / m_fMaxHealth;

			if (highlight)
			{
				HealthBar.SetColor(Color.white);
				Invoke("ResetHealthBarDefaultColor", 0.1f);
			}

			// Offset of the tip from the bar's right end: width 200 at value 0.75 gives -50.
			m_tipXPos = HealthBar.width * HealthBar.Value;
			m_tipXPos -= HealthBar.width;
		}

		// Below 20% of max the warning and bar blink turn on; at or above it they turn off.
		if (m_fHealth < m_fMaxHealth * m_lowHealthPercentage)
		{
			if(m_objLowHealthEffect != null && UnitType == eUnitType.Player) 
			{
				m_objLowHealthEffect.Activate();
			}

            if (m_objHBBlink != null)
            {
                m_objHBBlink.enabled = true;
            }
		}
		else
		{
			if (m_objLowHealthEffect != null && UnitType == eUnitType.Player)
			{
				m_objLowHealthEffect.Deactivate();
			}

            if (m_objHBBlink != null)
            {
                m_objHBBlink.enabled = false;
            }
		}
		
		if(m_objTip != null)
		{
            // The tip shows only while health is between 1% and 99% of max.
            if (m_fHealth < m_fMaxHealth * 0.99f && m_fHealth > m_fMaxHealth * 0.01f)
            {
                m_objTip.SetActive(true);
            }
            else
            {
                m_objTip.SetActive(false);
            }

            m_objTip.transform.localPosition =
                                      new Vector3(m_tipXPos, m_objTip.transform.localPosition.y,
                                                  m_objTip.transform.localPosition.z);
		}

        // Uses the same thresholds as StarCount, so lit buttons match the score.
        if (UnitType == eUnitType.Player)
        {
            if (m_fHealth >= m_fMaxHealth * m_threeStarPercentage)
            {
                m_oneStar.controlIsEnabled = true;
                m_twoStar.controlIsEnabled = true;
                m_threeStar.controlIsEnabled = true;
            }
            else if (m_fHealth >= m_fMaxHealth * m_twoStarPercentage)
            {
                m_oneStar.controlIsEnabled = true;
                m_twoStar.controlIsEnabled = true;
                m_threeStar.controlIsEnabled = false;
            }
            else if (m_fHealth > m_fMaxHealth * m_oneStarPercentage)
            {
                m_oneStar.controlIsEnabled = true;
                m_twoStar.controlIsEnabled = false;
                m_threeStar.controlIsEnabled = false;
            }
            else
            {
                m_oneStar.controlIsEnabled = false;
                m_twoStar.controlIsEnabled = false;
                m_threeStar.controlIsEnabled = false;
            }
        }
	}
    
    void ResetHealthBarDefaultColor()
    {
        HealthBar.SetColor(m_defaultColor);
    }
    
    /// <summary>
    /// Lets the trailing bar catch up to current health and clears the timer.
    /// </summary>
    void ResetHealth()
	{
		m_healthResetTime = 0.0f;

		m_fTempHealth = m_fHealth;

		if(LowHealthBar != null)
		{
			LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
		}
	}
}
