/*
 * Drives the on-screen ability bar for one robot and applies that ability's per-frame effect while
 * it runs. Nothing happens until Activate sets the enable flag. After that, Update reads the
 * assigned RobotAbility's status each frame. Activating loads the effect duration into a
 * countdown. Active shows the two children and either ticks the countdown and applies the effect,
 * or shows a count-based bar. Inactive hides the children again. When the countdown hits zero, the
 * ability is set Inactive, any stun on the opponent is released and the NotificationManager hides
 * the ability name.
 */
using UnityEngine;
using Blue.Core;

public class AbilityUIController : TorriMexBehaviour
{
    /// <summary>
    /// Gate for Update; it stays false until Activate is called, so nothing is shown or applied
    /// before then.
    /// </summary>
    public bool b_isEnabled = false;

    private StateManager m_robotSM;
    private RobotAbility m_ability;

    private NotificationManager m_notiMgr;

    /// <summary>
    /// Seconds left of a timed effect; it stays zero for abilities whose bar is count-based.
    /// </summary>
    private float m_effectTimer;

    private CircularBarFill m_bar;

    /// <summary>
    /// Holds the object's children; Start fills and hides them, and Update always switches the
    /// first two together.
    /// </summary>
    private GameObject[] m_childs = new GameObject[2];



    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();

        // Looked up by object name once; a scene with no object of that name makes GetComponent
        // throw here.
        m_notiMgr = GameObject.Find("NotificationManager").GetComponent<NotificationManager>();

        m_bar = transform.Find("ability_bar/bar").gameObject.GetComponent<CircularBarFill>();

        // Every child starts hidden and appears only while the ability is Active.
        for (int i = 0; i < transform.childCount; i++)
        {
            m_childs[i] = transform.GetChild(i).gameObject;

            m_childs[i].SetActive(false);
        }
    }
    protected override void Update()
    {
        base.Update();

        if (b_isEnabled == false)
            return;

        if (m_ability != null)
        {
            // Reloaded on every frame the ability stays Activating, so the countdown starts from
            // the full duration on the first Active frame.
            if (m_ability.Status == eAbilityStatus.Activating)
            {
                m_effectTimer = m_ability.EffectDuration;
            }

            if (m_ability.Status == eAbilityStatus.Active)
            {
                // Both children are switched together, so the first one's state stands for the
                // pair and SetActive is not called every frame.
                if (m_childs[0].activeSelf == false)
                {
                    m_childs[0].SetActive(true);
                    m_childs[1].SetActive(true);
                }

                // A positive timer means a timed effect; a zero timer falls through to the
                // count-based bar below.
                if (m_effectTimer > 0f)
                {
                    m_effectTimer -= Time.deltaTime;

                    // With EffectDuration 3, the timer runs from 3 to 0 over about three seconds;
                    // the frame that crosses zero ends the effect instead of applying it.
                    if (m_effectTimer <= 0f)
                    {
                        m_effectTimer = 0f;

                        m_ability.Status = eAbilityStatus.Inactive;

                        // Stun and FrostBite both force the opponent into the stun state, so
                        // ending either returns the opponent to stance, but only if it is still
                        // stunned.
                        if (m_ability.AbilityType == eRobotAbility.Stun ||
                            m_ability.AbilityType == eRobotAbility.FrostBite)
                        {
							if (RobotSM.OpponentSM.StateName == "stun")
							{
								RobotSM.OpponentSM.SetState("stance", 0.1f);
							}
                        }

                        // Cleared for every ability type, not only the stunning ones.
                        RobotSM.OpponentSM.StunStateActive = false;

                        m_notiMgr.HideAbilityName(RobotSM.UnitType);
                    }
                    else
                    {
                        ProcessAbilityEffect();
                    }

                    // Scaled by 100 to integers so the bar keeps hundredths of a second; a 2.5 s
                    // duration with 1.234 s left gives Max 250 and Current 123.
                    m_bar.MaxNumber = System.Convert.ToInt32(m_ability.EffectDuration * 100f);

                    m_bar.CurrentNumber = System.Convert.ToInt32(m_effectTimer * 100f);
                }
                else
                {
                    // Without a timer, the bar shows the remaining count against the ability's
                    // total count.
                    m_bar.MaxNumber = m_ability.EffectCount;

                    m_bar.CurrentNumber = m_ability.BalanceCount;
                }
            }

            if (m_ability.Status == eAbilityStatus.Inactive)
            {
                if (m_childs[0].activeSelf == true)
                {
                    m_childs[0].SetActive(false);
                    m_childs[1].SetActive(false);
                }
            }
        }
    }

    private void ProcessAbilityEffect()
    {
        if (m_ability.Status != eAbilityStatus.Active)
            return;

        // FrostBite reuses the stun handling; types not listed have no per-frame effect here.
        switch (m_ability.AbilityType)
        {
            case eRobotAbility.Stun:
                HandleStun();
                break;

            case eRobotAbility.AutoRepair:
                HandleAutoRepair();
                break;

            case eRobotAbility.Corrosion:
                HandleCorrosion();
                break;

            case eRobotAbility.FrostBite:
                HandleStun();
                break;
        }
    }

    private void HandleStun()
    {
        // An opponent whose common or unique ability is an Active Immunity is left alone.
        if (RobotSM.OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
            RobotSM.OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
            return;
        if (RobotSM.OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active &&
            RobotSM.OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity)
            return;

        // The stun is forced only while the opponent is in no special move, reaction, death or
        // getup. Because this runs every frame, the stun is set again as soon as the opponent
        // leaves those states.
        if (RobotSM.OpponentSM.IsInSpecialMove == false &&
            RobotSM.OpponentSM.IsInReaction == false &&
            RobotSM.OpponentSM.IsInDeath == false &&
            RobotSM.OpponentSM.StateName != "getup")
        {
			RobotSM.OpponentSM.SetState("stun", 0.1f);
        }
    }

    private void HandleAutoRepair()
    {
        // EffectPercentage is an amount per second spread across frames; 5 per second at 60 fps
        // gives about 0.083 per call.
        RobotSM.HealthMgr.RegenerateHealth(m_ability.EffectPercentage * Time.deltaTime);
    }

    private void HandleCorrosion()
    {
        if (RobotSM.OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
            RobotSM.OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
            return;
        if (RobotSM.OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active &&
            RobotSM.OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity)
            return;

        // Damage per second is a fraction of the opponent's maximum health; 0.02 with MaxHealth
        // 1000 removes 20 per second, about 0.33 per frame at 60 fps.
        RobotSM.ReduceOpponentHealth(m_ability.EffectPercentage * Time.deltaTime * RobotSM.OpponentSM.HealthMgr.MaxHealth);
    }

    public StateManager RobotSM
    {
        get { return m_robotSM; }
        set { m_robotSM = value; }
    }

    public RobotAbility Ability
    {
        get { return m_ability; }
        set { m_ability = value; }
    }

    /// <summary>
    /// Enables Update and resets any ability that is not Off to Inactive, so the next Update hides
    /// the children.
    /// </summary>
    public void Activate()
    {
        b_isEnabled = true;

        if (m_ability != null)
        {
            if (m_ability.Status != eAbilityStatus.Off)
            {
                m_ability.Status = eAbilityStatus.Inactive;
            }
        }
    }
}
