/*
 * Describes one robot by loading its text asset from Resources under data/robot/<name>, one value
 * per line in a fixed order. Indices 0–4 hold name, generation, faction, capsule radius and scale;
 * 5–8 hold price amounts and delivery time; 9 holds max energy and 10–12 the stats. Indices 13–18
 * hold the state data name, blob shadow scale, unlock level, both ability names and the
 * unique-ability rating threshold. Stats come from RobotStats over the whole asset, abilities are
 * copies of RobotAbilityList templates, and the lock status is saved per robot name.
 */
using System;
using UnityEngine;

public class RobotInfo
{
	private const string Key_OwnedRobotCount = "OwnedRobotCount";

	private string m_strName;

	private string m_strFaction;

	private string m_strGeneration;

	private float m_fCapsuleRadius;

	private float m_fScaleMultipler;

	private float m_factionAdvantage;

	private int m_unlockLevel;

	private string m_stateManagerDataName;

	private RobotStats m_stats;

	private GameCurrency m_price;

	private int m_iDeliveryDuration;

	private int m_instantBuyPrice;

	private int m_maxEnergy;

	private int m_currentEnergy;

	private RobotAbility m_commonAbility;

	private RobotAbility m_uniqueAbility;

	private int m_ratingToUnlockUniqueAbility;

	private eStatus m_robotStatus;

	private float m_blobShadowScale;

	public RobotInfo(string name)
	{
		name = name.Trim();
		TextAsset robotData = (TextAsset)Resources.Load("data/robot/" + name);
		ReadRobotData(robotData);
		// Must follow ReadRobotData, since it compares m_stats.Rating with the threshold read from
		// the asset.
		ChangeAbilityStatus();
		m_robotStatus = (eStatus)CustomPlayerPref.GetInt(m_strName + "_status", 0);
		// A robot still LOCKED is promoted: unlock level 1 or lower makes it UNLOCKED, otherwise
		// reaching that level makes it NEW. For example, unlock level 5 at player level 6 gives
		// NEW, but at level 4 it stays LOCKED. The setter saves the promotion at once.
		if (RobotStatus == eStatus.LOCKED)
		{
			if (UnlockLevel <= 1)
			{
				RobotStatus = eStatus.UNLOCKED;
			}
			else if (UnlockLevel <= XPManager.Instance.CurrentLevel)
			{
				RobotStatus = eStatus.NEW;
			}
		}
	}

	/// <summary>
	/// Reads the same layout but jumps from index 5 to 13, building stats from the given health and
	/// damage values instead of from the asset.
	/// </summary>
	public RobotInfo(string name, float health, float lightDamage, float heavyDamage)
	{
		m_strName = name.Trim();
		TextAsset textAsset = (TextAsset)Resources.Load("data/robot/" + m_strName);
		string[] array = textAsset.text.Split('\n');
		int num = 0;
		m_strName = array[num].Trim();
		num++;
		m_strGeneration = array[num].Trim();
		num++;
		m_strFaction = array[num].Trim();
		num++;
		m_fCapsuleRadius = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		num++;
		m_fScaleMultipler = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		num++;
		m_stats = new RobotStats(health, lightDamage, heavyDamage);
		num = 13;
		m_stateManagerDataName = array[num].Trim();
		num++;
		m_blobShadowScale = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		num++;
		m_unlockLevel = Convert.ToInt32(array[num].Trim());
		num++;
		eRobotAbility robotAbility = (eRobotAbility)(int)Enum.Parse(typeof(eRobotAbility), array[num].Trim());
		num++;
		m_commonAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)robotAbility]);
		m_commonAbility.Status = eAbilityStatus.Inactive;
		robotAbility = (eRobotAbility)(int)Enum.Parse(typeof(eRobotAbility), array[num].Trim());
		num++;
		m_uniqueAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)robotAbility]);
		m_ratingToUnlockUniqueAbility = Convert.ToInt32(array[num].Trim());
		num++;
		ChangeAbilityStatus();
		m_robotStatus = (eStatus)CustomPlayerPref.GetInt(m_strName + "_status", 0);
		if (RobotStatus == eStatus.LOCKED)
		{
			if (UnlockLevel <= 1)
			{
				RobotStatus = eStatus.UNLOCKED;
			}
			else if (UnlockLevel <= XPManager.Instance.CurrentLevel)
			{
				RobotStatus = eStatus.NEW;
			}
		}
	}

	/// <summary>
	/// Reads the same layout but sets price and instant-buy price to zero and skips the delivery
	/// rows, going straight to max energy at index 9; the bool only selects this overload.
	/// </summary>
	protected RobotInfo(string name, bool drived)
	{
		name = name.Trim();
		TextAsset textAsset = (TextAsset)Resources.Load("data/robot/" + name);
		string[] array = textAsset.text.Split('\n');
		int num = 0;
		m_strName = array[num].Trim();
		num++;
		m_strGeneration = array[num].Trim();
		num++;
		m_strFaction = array[num].Trim();
		num++;
		m_fCapsuleRadius = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		num++;
		m_fScaleMultipler = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		num++;
		m_price = new GameCurrency(0, 0, 0);
		m_instantBuyPrice = 0;
		num = 9;
		m_maxEnergy = Convert.ToInt32(array[num].Trim());
		m_stats = new RobotStats(textAsset, m_strName);
		num = 13;
		m_stateManagerDataName = array[num].Trim();
		num++;
		m_blobShadowScale = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		num++;
		m_unlockLevel = Convert.ToInt32(array[num].Trim());
		num++;
		eRobotAbility robotAbility = (eRobotAbility)(int)Enum.Parse(typeof(eRobotAbility), array[num].Trim());
		num++;
		m_commonAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)robotAbility]);
		m_commonAbility.Status = eAbilityStatus.Inactive;
		robotAbility = (eRobotAbility)(int)Enum.Parse(typeof(eRobotAbility), array[num].Trim());
		num++;
		m_uniqueAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)robotAbility]);
		m_ratingToUnlockUniqueAbility = Convert.ToInt32(array[num].Trim());
		num++;
		ChangeAbilityStatus();
		m_robotStatus = (eStatus)CustomPlayerPref.GetInt(m_strName + "_status", 0);
		if (RobotStatus == eStatus.LOCKED)
		{
			if (UnlockLevel <= 1)
			{
				RobotStatus = eStatus.UNLOCKED;
			}
			else if (UnlockLevel <= XPManager.Instance.CurrentLevel)
			{
				RobotStatus = eStatus.NEW;
			}
		}
	}

	public RobotInfo()
	{
	}

	/// <summary>
	/// Marks the unique ability Inactive once the rating reaches the threshold and LOCK otherwise:
	/// a rating of 50 with threshold 50 gives Inactive, 49 gives LOCK. Needs m_stats and
	/// m_uniqueAbility set first.
	/// </summary>
	protected void ChangeAbilityStatus()
	{
		if (m_stats.Rating >= m_ratingToUnlockUniqueAbility)
		{
			m_uniqueAbility.Status = eAbilityStatus.Inactive;
		}
		else
		{
			m_uniqueAbility.Status = eAbilityStatus.LOCK;
		}
	}

	private void ReadRobotData(TextAsset robotData)
	{
		string[] array = robotData.text.Split('\n');
		int num = 0;
		m_strName = array[num].Trim();
		num++;
		m_strGeneration = array[num].Trim();
		num++;
		m_strFaction = array[num].Trim();
		num++;
		m_fCapsuleRadius = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		num++;
		m_fScaleMultipler = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		num++;
		int amount = 0;
		int amount2 = 0;
		int amount3 = 0;
		// If any price or delivery row fails to parse, reading resumes at index 9. Rows read
		// before the failure keep their values and the rest stay 0, so a bad second row leaves
		// only the first amount set.
		try
		{
			amount = Convert.ToInt32(array[num].Trim());
			num++;
			amount2 = Convert.ToInt32(array[num].Trim());
			num++;
			amount3 = Convert.ToInt32(array[num].Trim());
			num++;
			m_iDeliveryDuration = Convert.ToInt32(array[num].Trim());
			num++;
		}
		catch
		{
			num = 9;
		}
		m_price = new GameCurrency(amount2, amount, amount3);
		// The instant-buy price is the gem cost of the first price amount plus the gem cost of the
		// delivery time.
		m_instantBuyPrice = Utility.ConvertGoldToGems(amount);
		m_instantBuyPrice += Utility.ConvertTimeToGems(m_iDeliveryDuration);
		m_maxEnergy = Convert.ToInt32(array[num].Trim());
		num++;
		float health = 0f;
		float lightDamage = 0f;
		float heavyDamage = 0f;
		// A parse failure in the stat rows moves the index to 13; the robot's stats themselves
		// come from RobotStats reading the whole asset.
		try
		{
			health = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
			num++;
			lightDamage = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
			num++;
			heavyDamage = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
			num++;
		}
		catch
		{
			num = 13;
		}
		m_stats = new RobotStats(robotData, m_strName);
		m_stateManagerDataName = array[num].Trim();
		num++;
		m_blobShadowScale = Convert.ToSingle(array[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		num++;
		m_unlockLevel = Convert.ToInt32(array[num].Trim());
		num++;
		eRobotAbility robotAbility = (eRobotAbility)(int)Enum.Parse(typeof(eRobotAbility), array[num].Trim());
		num++;
		// Each robot gets its own copy of the template, so status changes stay per robot; the
		// enum's integer value is the list index.
		m_commonAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)robotAbility]);
		m_commonAbility.Status = eAbilityStatus.Inactive;
		robotAbility = (eRobotAbility)(int)Enum.Parse(typeof(eRobotAbility), array[num].Trim());
		num++;
		m_uniqueAbility = new RobotAbility(RobotAbilityList.AbilityList[(int)robotAbility]);
		m_ratingToUnlockUniqueAbility = Convert.ToInt32(array[num].Trim());
		num++;
	}

	public string Name => m_strName;

	public string Generation => m_strGeneration;

	/// <summary>
	/// Upper-cases the stored generation before parsing, so "g_i" maps to G_I; text that is not an
	/// eGenerationType name makes Enum.Parse throw.
	/// </summary>
	public eGenerationType GenerationType => (eGenerationType)(int)Enum.Parse(typeof(eGenerationType), m_strGeneration.ToUpper());

	public string Faction => m_strFaction;

	public float CapsuleRadius => m_fCapsuleRadius;

	public float ScaleMultipler => m_fScaleMultipler;

	public RobotStats Stats => m_stats;

	public GameCurrency Price => m_price;

	public int InstantBuyPrice => m_instantBuyPrice;

	public int DeliveryDuration => m_iDeliveryDuration;

	/// <summary>
	/// Sums the gem price of every remaining stage of health, light and heavy damage, from the
	/// current stage up to MAX_UPGRADE. With more than one stage left the total gets 20% off,
	/// truncated. For example, stages costing 10 and 15 give 25 × 0.8 = 20, a single stage of 10
	/// stays 10, and none gives 0.
	/// </summary>
	public int FullyUpgradePrice
	{
		get
		{
			int num = 0;
			int num2 = 0;
			for (int i = m_stats.Health.UpgradeStage; i < m_stats.Health.MAX_UPGRADE; i++)
			{
				num2 += m_stats.Health.UpgradeStaticDataList[i].Price.Gems;
				num++;
			}
			for (int j = m_stats.LightDamage.UpgradeStage; j < m_stats.LightDamage.MAX_UPGRADE; j++)
			{
				num2 += m_stats.LightDamage.UpgradeStaticDataList[j].Price.Gems;
				num++;
			}
			for (int k = m_stats.HeavyDamage.UpgradeStage; k < m_stats.HeavyDamage.MAX_UPGRADE; k++)
			{
				num2 += m_stats.HeavyDamage.UpgradeStaticDataList[k].Price.Gems;
				num++;
			}
			if (num > 1)
			{
				num2 = (int)((float)num2 * 0.8f);
			}
			return num2;
		}
	}

	public int UnlockLevel => m_unlockLevel;

	public RobotAbility CommonAbility => m_commonAbility;

	public RobotAbility UniqueAbility => m_uniqueAbility;

	public int MaxEnergy => m_maxEnergy;

	public int RatingToUnlcokUniqueAbility => m_ratingToUnlockUniqueAbility;

	/// <summary>
	/// Virtual so derived types can supply their own value; here it is always the maximum.
	/// </summary>
	public virtual int CurrentEnergy => m_maxEnergy;

	public eStatus RobotStatus
	{
		get
		{
			return m_robotStatus;
		}
		set
		{
			// Every assignment saves to storage under the robot name plus "_status", which the
			// constructors read back.
			m_robotStatus = value;
			CustomPlayerPref.SetInt(m_strName + "_status", (int)m_robotStatus);
		}
	}

	public string StateManagerDataName => m_stateManagerDataName;

	public float BlobShadowScale => m_blobShadowScale;

	/// <summary>
	/// Sets each stat's support-card bonus for this robot, then re-checks the unique-ability lock
	/// against the resulting rating.
	/// </summary>
	public void ApplySupportCard()
	{
		m_stats.Health.SetCardBonusPercentage(SupportCardManager.Instance.GetAllCardsBonus(m_strName, eCardCategory.HEALTH));
		m_stats.LightDamage.SetCardBonusPercentage(SupportCardManager.Instance.GetAllCardsBonus(m_strName, eCardCategory.LIGHTDAMAGE));
		m_stats.HeavyDamage.SetCardBonusPercentage(SupportCardManager.Instance.GetAllCardsBonus(m_strName, eCardCategory.HEAVYDAMAGE));
		ChangeAbilityStatus();
	}
}
