using System.Collections.Generic;

/// <summary>
/// Stat belong to a robot.
/// </summary>
public class Stat
{
  private float m_fBaseValue;
  private float m_fUpgradedValue;
  private float m_fCurrentValue;
  private int m_upgradeStage;
  private List<UpgradeData> m_upgradeStaticDataList = new List<UpgradeData>();

  private float m_cardBonusPercentage;

  public float MAX_UPGRADE = 5;


  public Stat(float baseVal)
  {
    m_fBaseValue = baseVal;
    m_fUpgradedValue = m_fBaseValue;
    m_fCurrentValue = m_fUpgradedValue;
    m_upgradeStage = 0;
  }


  /// <value>
  /// Gets the base value.
  /// </value>
  public float BaseValue
  {
    get { return m_fBaseValue; }
  }


  /// <value>
  /// Gets the upgraded value.
  /// </value>
  public float UpgradedValue
  {
    get { return m_fUpgradedValue; }
  }


  /// <value>
  /// Gets the current value.
  /// </value>
  public float CurrentValue
  {
    get { return m_fCurrentValue; }
  }


  /// <value>
  /// Gets the max main stat value.
  /// </value>
  public float MaxValue
  {
    get
    {
      float _fValue = m_fBaseValue;

      for (int i = 0; i < MAX_UPGRADE; i++)
      {
        _fValue += m_upgradeStaticDataList[i].UpgradeValue;
      }

      _fValue *= 1 + m_cardBonusPercentage;

      return _fValue;
    }
  }


  /// <value>
  /// Gets the full upgrade difference value (requires for IAP - Robo-Bucks).
  /// </value>
  public float FullUpgradeDiffValue
  {
    get
    {
      float _fValue = m_fBaseValue;

      for (int i = 0; i < MAX_UPGRADE; i++)
      {
        _fValue += m_upgradeStaticDataList[i].UpgradeValue;
      }

      return (_fValue - m_fUpgradedValue);
    }
  }


  /// <value>
  /// Gets or sets the upgrade stage.
  /// </value>
  public int UpgradeStage
  {
    get { return m_upgradeStage; }
    set
    {
      if (m_upgradeStaticDataList.Count > 0)
      {
        m_upgradeStage = value;
        m_fUpgradedValue = m_fBaseValue;

        for (int i = 0; i < m_upgradeStage; i++)
        {
          m_fUpgradedValue += m_upgradeStaticDataList[i].UpgradeValue;
        }

        m_fCurrentValue = m_fUpgradedValue * (1 + m_cardBonusPercentage);
      }
    }
  }


  /// <value>
  /// Gets the upgrade static data's base list.
  /// </value>
  public List<UpgradeData> UpgradeStaticDataList
  {
    get { return m_upgradeStaticDataList; }
  }


  /// <value>
  /// Gets the upgrade static data of the current stage.
  /// </value>
  public UpgradeData UpgradeStaticData
  {
    get
    {
      if (m_upgradeStaticDataList.Count > 0)
      {
        return m_upgradeStaticDataList[m_upgradeStage];
      }

      return null;
    }
  }


  /// <summary>
  /// Sets the card bonus percentage.
  /// </summary>
  /// <param name='val'>
  /// The card calculated robot stat value.
  /// </param>
  public void SetCardBonusPercentage(float val)
  {
    m_cardBonusPercentage = val;
    m_fUpgradedValue = m_fBaseValue;

    if (m_upgradeStaticDataList.Count > 0)
    {
      for (int i = 0; i < m_upgradeStage; i++)
      {
        m_fUpgradedValue += m_upgradeStaticDataList[i].UpgradeValue;
      }
    }

    m_fCurrentValue = m_fUpgradedValue * (1 + m_cardBonusPercentage);
  }
}
