/*
 * Tracks three consumable buff types, health, light attack and heavy attack: how many units the
 * player owns of each and whether each is equipped. Both are saved through CustomPlayerPref on
 * every property set. Pack definitions, meaning product ID, units per pack and gem price, come
 * from a text resource. Callers first set BuffType and then call BuyBuff, EquipBuff or
 * UnEquipBuff, which act on that selected type. ResetAllBuffs uses up one unit of every equipped
 * buff and clears its equipped state. The instance is created lazily through Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffManager
{
	private static BuffManager m_instance;
	
	private const string Key_NumberHealthBuff = "NumberHealthBuff";
	private const string Key_NumberLightAttackBuff = "NumberLightAttackBuff";
	private const string Key_NumberHeavyAttackBuff = "NumberHeavyAttackBuff";
		
	/// <summary>
	/// Owned units per type; ResetAllBuffs never leaves them below 0.
	/// </summary>
	private int m_numHealthBuff;
	private int m_numLightAttackBuff;
	private int m_numHeavyAttackBuff;
	
	private const string Key_HealthBuffStatus = "HealthBuffStatus";
	private const string Key_LightAttackBuffStatus = "LightAttackBuffStatus";
	private const string Key_HeavyAttackBuffStatus = "HeavyAttackBuffStatus";
	
	private eBuffStatus m_healthBuffStatus;
	private eBuffStatus m_lightAttackBuffStatus;
	private eBuffStatus m_heavyAttackBuffStatus;
	
	/// <summary>
	/// Rows of the buff resource; every lookup by type uses FindIndex, so the first row of a given
	/// type wins.
	/// </summary>
	private List<BuffData> m_buffData;
	/// <summary>
	/// Selected type for BuyBuff, EquipBuff and UnEquipBuff; it is never saved and starts at the
	/// enum's value 0.
	/// </summary>
	private eBuffType m_buffType;
	
	/// <summary>
	/// Tutorial flag stored under "BuffPurchasedTut" as 0 or 1.
	/// </summary>
	private bool m_bIsBuffIntroduced;

	private BuffManager()
	{
		ReadTextFile();
		ReadBuffData();
	}
	
	private void ReadTextFile()
	{
		m_buffData = new List<BuffData>();
		
		TextAsset textAsset = (TextAsset)Resources.Load("data/buff");
		string[] allLines = textAsset.text.Split('\n');
		string[] buffValuesPerLine;
		
		foreach(string line in allLines)
		{
			// Same row rules as the achievements file: lines containing '#' and blank lines are
			// skipped.
			if(line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
				continue;
			
			buffValuesPerLine = line.Split(',');
			// The first field must exactly match an eBuffType name, or Enum.Parse throws
			// ArgumentException. Each row needs four fields.
			eBuffType buffType = (eBuffType)System.Enum.Parse (typeof(eBuffType), buffValuesPerLine[0].Trim());
			string buffProductID = buffValuesPerLine[1].Trim();
			int buffCount = int.Parse(buffValuesPerLine[2].Trim());
			int buffPrice = int.Parse(buffValuesPerLine[3].Trim());
			
			BuffData data = new BuffData(buffType, buffProductID, buffCount, buffPrice);
			m_buffData.Add(data);
		}
	}
	
	private void ReadBuffData()
	{
		m_numHealthBuff = CustomPlayerPref.GetInt(Key_NumberHealthBuff, 0);
		m_numLightAttackBuff = CustomPlayerPref.GetInt(Key_NumberLightAttackBuff, 0);
		m_numHeavyAttackBuff = CustomPlayerPref.GetInt(Key_NumberHeavyAttackBuff, 0);
		
		// With nothing stored, each status becomes the eBuffStatus value 0.
		m_healthBuffStatus = (eBuffStatus)CustomPlayerPref.GetInt(Key_HealthBuffStatus, 0);
		m_lightAttackBuffStatus = (eBuffStatus)CustomPlayerPref.GetInt(Key_LightAttackBuffStatus, 0);
		m_heavyAttackBuffStatus = (eBuffStatus)CustomPlayerPref.GetInt(Key_HeavyAttackBuffStatus, 0);

		// The default is Convert.ToInt32(false), which is 0, because the field is still false
		// here.
		int bBuff = CustomPlayerPref.GetInt("BuffPurchasedTut", System.Convert.ToInt32(m_bIsBuffIntroduced));
		m_bIsBuffIntroduced = System.Convert.ToBoolean(bBuff);
	}
	
	public static BuffManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new BuffManager();
			}
			
			return m_instance;
		}
	}

	public bool IsBuffIntroduced
	{
		set
		{
			m_bIsBuffIntroduced = value;
			
			CustomPlayerPref.SetInt("BuffPurchasedTut", System.Convert.ToInt32(m_bIsBuffIntroduced));
		}
		
		get
		{
			return m_bIsBuffIntroduced;
		}
	}
		
	public int NumberHealthBuff
	{
		set
		{
			m_numHealthBuff = value;
			CustomPlayerPref.SetInt(Key_NumberHealthBuff, m_numHealthBuff);
		}
		
		get
		{
			return m_numHealthBuff;
		}
	}
	
	public int NumberLightAttackBuff
	{
		set
		{
			m_numLightAttackBuff = value;
			CustomPlayerPref.SetInt(Key_NumberLightAttackBuff, m_numLightAttackBuff);
		}
		
		get
		{
			return m_numLightAttackBuff;
		}
	}
	
	public int NumberHeavyAttackBuff
	{
		set
		{
			m_numHeavyAttackBuff = value;
			CustomPlayerPref.SetInt(Key_NumberHeavyAttackBuff, m_numHeavyAttackBuff);
		}
		
		get
		{
			return m_numHeavyAttackBuff;
		}
	}
	
	public eBuffStatus HealthBuffStatus
	{
		set
		{
			m_healthBuffStatus = value;
			CustomPlayerPref.SetInt(Key_HealthBuffStatus, (int)m_healthBuffStatus);
		}
		
		get
		{
			return m_healthBuffStatus;
		}
	}
	
	public eBuffStatus LightAttackBuffStatus
	{
		set
		{
			m_lightAttackBuffStatus = value;
			CustomPlayerPref.SetInt(Key_LightAttackBuffStatus, (int)m_lightAttackBuffStatus);
		}
		
		get
		{
			return m_lightAttackBuffStatus;
		}
	}
	
	public eBuffStatus HeavyAttackBuffStatus
	{
		set
		{
			m_heavyAttackBuffStatus = value;
			CustomPlayerPref.SetInt(Key_HeavyAttackBuffStatus, (int)m_heavyAttackBuffStatus);
		}
		
		get
		{
			return m_heavyAttackBuffStatus;
		}
	}
	
	/// <summary>
	/// Example: health equipped with 3 units leaves 2 and NotEquipped; with 1 unit it leaves 0 and
	/// Buy. Buffs that are not equipped keep their counts and status.
	/// </summary>
	public void ResetAllBuffs()
	{
		if(HealthBuffStatus == eBuffStatus.Equipped)
		{
			NumberHealthBuff--;
			
			// The <= 0 check also catches a count that was already 0 before the decrement, setting
			// it back to 0.
			if(NumberHealthBuff <= 0)
			{
				NumberHealthBuff = 0;
				HealthBuffStatus = eBuffStatus.Buy;
			}
			else
				HealthBuffStatus = eBuffStatus.NotEquipped;
		}
		
		if(LightAttackBuffStatus == eBuffStatus.Equipped)
		{
			NumberLightAttackBuff--;
			
			if(NumberLightAttackBuff <= 0)
			{
				NumberLightAttackBuff = 0;
				LightAttackBuffStatus = eBuffStatus.Buy;
			}
			else
				LightAttackBuffStatus = eBuffStatus.NotEquipped;
		}
		
		if(HeavyAttackBuffStatus == eBuffStatus.Equipped)
		{
			NumberHeavyAttackBuff--;
			
			if(NumberHeavyAttackBuff <= 0)
			{
				NumberHeavyAttackBuff = 0;
				HeavyAttackBuffStatus = eBuffStatus.Buy;
			}
			else
				HeavyAttackBuffStatus = eBuffStatus.NotEquipped;
		}
	}
	
	public eBuffType BuffType
	{
		set
		{
			m_buffType = value;
		}
		
		get
		{
			return m_buffType;
		}
	}
	
	public List<BuffData> BuffDataList
	{
		get
		{
			return m_buffData;
		}
	}
	
	/// <summary>
	/// Adds one pack (BuffCount units from the data row) to the owned count and equips the buff at
	/// once; no gem or store payment is taken in this method. Example: BuffType Health, row count
	/// 5, owned 2 gives owned 7 and status Equipped. If the resource has no row for the type,
	/// FindIndex returns -1 and the list access throws ArgumentOutOfRangeException.
	/// </summary>
	public void BuyBuff()
	{
		int indexInList = 0;
		
		switch(BuffType)
		{
		case eBuffType.Health:
			indexInList = BuffDataList.FindIndex(a=>a.BuffType==eBuffType.Health);
			NumberHealthBuff += BuffDataList[indexInList].BuffCount;
			HealthBuffStatus = eBuffStatus.Equipped;
			break;
		case eBuffType.LightAttack:
			indexInList = BuffDataList.FindIndex(a=>a.BuffType==eBuffType.LightAttack);
			NumberLightAttackBuff += BuffDataList[indexInList].BuffCount;
			LightAttackBuffStatus = eBuffStatus.Equipped;
			break;
		case eBuffType.HeavyAttack:
			indexInList = BuffDataList.FindIndex(a=>a.BuffType==eBuffType.HeavyAttack);
			NumberHeavyAttackBuff += BuffDataList[indexInList].BuffCount;
			HeavyAttackBuffStatus = eBuffStatus.Equipped;
			break;
		}
	}
	
	/// <summary>
	/// Only the status changes; the owned count is not checked here.
	/// </summary>
	public void EquipBuff()
	{
		switch(BuffType)
		{
		case eBuffType.Health:
			HealthBuffStatus = eBuffStatus.Equipped;
			break;
		case eBuffType.LightAttack:
			LightAttackBuffStatus = eBuffStatus.Equipped;
			break;
		case eBuffType.HeavyAttack:
			HeavyAttackBuffStatus = eBuffStatus.Equipped;
			break;
		}
	}
	
	public void UnEquipBuff()
	{
		switch(BuffType)
		{
		case eBuffType.Health:
			HealthBuffStatus = eBuffStatus.NotEquipped;
			break;
		case eBuffType.LightAttack:
			LightAttackBuffStatus = eBuffStatus.NotEquipped;
			break;
		case eBuffType.HeavyAttack:
			HeavyAttackBuffStatus = eBuffStatus.NotEquipped;
			break;
		}
	}
	
	/// <summary>
	/// Returns the units per pack from the data row, not the owned count, which NumberHealthBuff
	/// and its sibling properties hold. A missing row throws as in BuyBuff.
	/// </summary>
	public int GetNumberBuff(eBuffType buffType)
	{
		int indexInList = BuffDataList.FindIndex(a=>a.BuffType==buffType);
		
		return BuffDataList[indexInList].BuffCount;
	}
	    
	/// <summary>
	/// Same lookup as GetNumberBuff, returning the store product ID.
	/// </summary>
	public string GetProductID(eBuffType buffType)
	{
		int indexInList = BuffDataList.FindIndex(a=>a.BuffType==buffType);

		return BuffDataList[indexInList].BuffProductID;
	}
	
	/// <summary>
	/// Same lookup, returning the gem price.
	/// </summary>
	public int GetBuffPrice(eBuffType buffType)
	{
		int indexInList = BuffDataList.FindIndex(a=>a.BuffType==buffType);

		return BuffDataList[indexInList].BuffPriceInGems;
	}
}

/// <summary>
/// One row of the buff resource. Because it is a struct, BuffDataList[i] yields a copy, so changes
/// to a fetched value do not reach the list.
/// </summary>
public struct BuffData
{
	public eBuffType BuffType;
	public string BuffProductID;
	public int BuffCount;
	public int BuffPriceInGems;

	public BuffData(eBuffType buffType, string buffProductID, int buffCount, int buffPrice)
	{
		BuffType = buffType;
		BuffProductID = buffProductID;
		BuffCount = buffCount;
		BuffPriceInGems = buffPrice;
	}
}
