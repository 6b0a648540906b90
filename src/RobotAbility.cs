/// <summary>
/// Holds one robot ability's cooldown, effect duration, percentage and count, plus a status and a
/// remaining balance; RobotInfo makes per-robot copies of RobotAbilityList templates through the
/// copy constructor.
/// </summary>
public class RobotAbility
{
	private eRobotAbility m_abilityType;

	private float m_coolDownDuration;

	private float m_effectDuration;

	private float m_effectPercentage;

	private int m_effectCount;

	private int m_balanceCount;

	private eAbilityStatus m_status;

	public RobotAbility()
	{
	}

	/// <summary>
	/// Copies every field; all are value types, so the new instance changes status and balance
	/// independently of the source.
	/// </summary>
	public RobotAbility(RobotAbility ra)
	{
		m_abilityType = ra.AbilityType;
		m_coolDownDuration = ra.m_coolDownDuration;
		m_effectDuration = ra.m_effectDuration;
		m_effectCount = ra.EffectCount;
		m_effectPercentage = ra.m_effectPercentage;
		m_balanceCount = ra.m_balanceCount;
		m_status = ra.m_status;
	}

	public eRobotAbility AbilityType
	{
		get
		{
			return m_abilityType;
		}
		set
		{
			m_abilityType = value;
		}
	}

	public float CoolDownDuration
	{
		get
		{
			return m_coolDownDuration;
		}
		set
		{
			m_coolDownDuration = value;
		}
	}

	public float EffectDuration
	{
		get
		{
			return m_effectDuration;
		}
		set
		{
			m_effectDuration = value;
		}
	}

	public float EffectPercentage
	{
		get
		{
			return m_effectPercentage;
		}
		set
		{
			m_effectPercentage = value;
		}
	}

	public int EffectCount
	{
		get
		{
			return m_effectCount;
		}
		set
		{
			m_effectCount = value;
		}
	}

	public int BalanceCount
	{
		get
		{
			return m_balanceCount;
		}
		set
		{
			m_balanceCount = value;
		}
	}

	public eAbilityStatus Status
	{
		get
		{
			return m_status;
		}
		set
		{
			m_status = value;
			// Activating refills the balance from the effect count, so EffectCount 3 sets
			// BalanceCount to 3; other statuses leave the balance as it was.
			if (m_status == eAbilityStatus.Active)
			{
				m_balanceCount = m_effectCount;
			}
		}
	}
}
