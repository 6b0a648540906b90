using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Robot stats. Stores the stat values, stage and upgrade information.
/// </summary>
public class RobotStats
{
  private Stat m_health;
  private Stat m_lightDamage;
  private Stat m_heavyDamage;

  public RobotStats(float health, float lightDamage, float heavyDamage)
  {
    m_health = new Stat(health);
    m_lightDamage = new Stat(lightDamage);
    m_heavyDamage = new Stat(heavyDamage);
  }

  public RobotStats(TextAsset dataAssets, string robotName)
  {
    // get file rows
    string[] _rows = dataAssets.text.Split(new char[] { '\n' });

    float _health = 0;
    float _lightDamage = 0;
    float _heavyDamage = 0;

    // read data for current robot from file
    float _upgradeValue;
    int _upgradeGemPrice;
    int _upgradeGoldPrice;
    int _upgradeDuration;


    int _rowIndex = 10;

    try
    {
      _health = Convert.ToSingle(_rows[_rowIndex], CultureInfo.InvariantCulture); _rowIndex++;
      _lightDamage = Convert.ToSingle(_rows[_rowIndex], CultureInfo.InvariantCulture); _rowIndex++;
      _heavyDamage = Convert.ToSingle(_rows[_rowIndex], CultureInfo.InvariantCulture); _rowIndex++;
    }
    catch
    {
      Debug.Log("Parsing error in robot stats");
    }


    int i;


    // setting up base stats value
    _rowIndex = 19;
    m_health = new Stat(_health);
    for (i = 0; i < 7; i++)
    {
      string[] _split = _rows[_rowIndex].Split(new char[] { ',' });
      _upgradeValue = Convert.ToSingle(_split[0], CultureInfo.InvariantCulture);
      _upgradeGemPrice = Convert.ToInt32(_split[1]);
      _upgradeDuration = Convert.ToInt32(_split[2]);
      _upgradeGoldPrice = Convert.ToInt32(_split[3]);

      UpgradeData _upgradeData = new UpgradeData(_upgradeValue, _upgradeGoldPrice, _upgradeGemPrice, 0, _upgradeDuration);
      m_health.UpgradeStaticDataList.Add(_upgradeData);
      _rowIndex++;
    }

    m_lightDamage = new Stat(_lightDamage);
    for (i = 0; i < 7; i++)
    {
      string[] _split = _rows[_rowIndex].Split(new char[] { ',' });
      _upgradeValue = Convert.ToSingle(_split[0], CultureInfo.InvariantCulture);
      _upgradeGemPrice = Convert.ToInt32(_split[1]);
      _upgradeDuration = Convert.ToInt32(_split[2]);
      _upgradeGoldPrice = Convert.ToInt32(_split[3]);

      UpgradeData _upgradeData = new UpgradeData(_upgradeValue, _upgradeGoldPrice, _upgradeGemPrice, 0, _upgradeDuration);
      m_lightDamage.UpgradeStaticDataList.Add(_upgradeData);
      _rowIndex++;
    }

    m_heavyDamage = new Stat(_heavyDamage);
    for (i = 0; i < 7; i++)
    {
      string[] _split = _rows[_rowIndex].Split(new char[] { ',' });
      _upgradeValue = Convert.ToSingle(_split[0], CultureInfo.InvariantCulture);
      _upgradeGemPrice = Convert.ToInt32(_split[1]);
      _upgradeDuration = Convert.ToInt32(_split[2]);
      _upgradeGoldPrice = Convert.ToInt32(_split[3]);

      UpgradeData _upgradeData = new UpgradeData(_upgradeValue, _upgradeGoldPrice, _upgradeGemPrice, 0, _upgradeDuration);
      m_heavyDamage.UpgradeStaticDataList.Add(_upgradeData);
      _rowIndex++;
    }
  }

  /// <value>
  /// Gets the health status.
  /// </value>
  public Stat Health
  {
    get { return m_health; }
  }

  /// <value>
  /// Gets the light damage status.
  /// </value>
  public Stat LightDamage
  {
    get { return m_lightDamage; }
  }

  /// <value>
  /// Gets the heavy damage status.
  /// </value>
  public Stat HeavyDamage
  {
    get { return m_heavyDamage; }
  }

  /// <value>
  /// Gets the robot rating. This is sum of all stats
  /// </value>
  public float Rating
  {
    get { return Mathf.Round(m_health.CurrentValue / 10f + m_lightDamage.CurrentValue / 10f + m_heavyDamage.CurrentValue / 10f); }
  }

  /// <value>
  /// Gets all robot's upgrade count
  /// </value>
  public float UpgradeCount
  {
    get { return m_health.UpgradeStage + m_lightDamage.UpgradeStage + m_heavyDamage.UpgradeStage; }
  }

  /// <value>
  /// Gets the max possible robot rating. This is sum of all stat's max value.
  /// </value>
  public float MaxRating
  {
    get { return Mathf.Round((m_health.MaxValue / 10f) + (m_lightDamage.MaxValue / 10f) + (m_heavyDamage.MaxValue / 10f)); }
  }
}
