/*
 * Tracks one player robot's three stat upgrades (health, light damage, heavy damage) through a
 * timed flow and saves every step in CustomPlayerPref under keys that start with the robot's name.
 * BuyUpgrade marks a stat delivery-pending with a completion tick. DeliverUpgrade, called directly
 * or by DeliverPendingUpgrades once that tick has passed, moves it to install-pending.
 * InstallUpgrade then clears both flags and raises the stage by one, while FullUpgrade sets all
 * three stages to their maximum at once. The constructor restores flags, times and stages from
 * saved prefs and creates the EnergySystem that backs CurrentEnergy.
 */
using System;
using UnityEngine;

/// <summary>
/// All robot class structure are combined as a single class, because this variables and funtionalities are common.
/// </summary>
public class PlayerRobot : RobotInfo
{
  /// <summary>
  /// Keys are appended to the robot name. The light and heavy keys end in "State", not "Stage". The
  /// pending, install and time keys used below are these same strings plus a suffix, so changing
  /// any spelling orphans data that is already saved.
  /// </summary>
  const string Key_healthUpgradeStage = "HealthUpgradeStage";
  const string Key_lightDamageUpgradeStage = "LightDamageUpgradeState";
  const string Key_heavyDamageUpgradeStage = "HeavyDamageUpgradeState";


  /// <summary>
  /// Set by BuyUpgrade and cleared by DeliverUpgrade, InstallUpgrade or FullUpgrade.
  /// </summary>
  private bool m_healthUpgradeDeliveryPending = false;
  private bool m_lightDamageUpgradeDeliveryPending = false;
  private bool m_heavyDamageUpgradeDeliveryPending = false;

  /// <summary>
  /// Set by DeliverUpgrade and cleared by InstallUpgrade or FullUpgrade; while it is set, the
  /// stat's stage has not been raised yet.
  /// </summary>
  private bool m_healthUpgradeInstallPending = false;
  private bool m_lightDamageUpgradeInstallPending = false;
  private bool m_heavyDamageUpgradeInstallPending = false;

  /// <summary>
  /// Completion moments as local DateTime.Now ticks. The value 0 means nothing was saved, and tick
  /// 0 is always in the past, so a pending delivery with no stored time delivers on the next check.
  /// </summary>
  private long m_healthUpgradeCompletionTime = 0;
  private long m_lightDamageUpgradeCompletionTime = 0;
  private long m_heavyDamageUpgradeCompletionTime = 0;


  private EnergySystem m_robotEnergy;


  public PlayerRobot(string name, bool defaultSelected = false)
    : base(name, true)
  {
    LoadUpgradePrefs(name, defaultSelected);

    // This runs after LoadUpgradePrefs, so m_robotEnergy is still null while
    // DeliverPendingUpgrades and ApplySupportCard run inside that method.
    TimeSpan _timeSpan = new TimeSpan(0, 30, 0);
    m_robotEnergy = new EnergySystem(name, 5, _timeSpan);
  }


  /// <summary>
  /// Loads robot various upgrade stage and information.
  /// </summary>
  /// <param name='robot_name'></param>
  private void LoadUpgradePrefs(string robot_name, bool defaultSelected)
  {
    // load base stats - no need to load them

    // load upgrade stats
    Stats.Health.UpgradeStage = CustomPlayerPref.GetInt(robot_name + Key_healthUpgradeStage, 0);
    // Each UpgradeStage assignment runs the Stat setter, which rebuilds the value from the base
    // plus the first N upgrade entries, then applies the card bonus. For example, base 100,
    // entries 10 and 20, and stage 2 give 130, or 143 with a 0.1 bonus. With no upgrade data
    // loaded, the assignment is ignored.
    Stats.LightDamage.UpgradeStage = CustomPlayerPref.GetInt(robot_name + Key_lightDamageUpgradeStage, 0);
    Stats.HeavyDamage.UpgradeStage = CustomPlayerPref.GetInt(robot_name + Key_heavyDamageUpgradeStage, 0);

    // Flags are stored as ints: any nonzero value reads as true, and a missing key reads as 0,
    // which is false.
    m_healthUpgradeDeliveryPending = Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "HealthUpgradeStagePending", 0));
    m_lightDamageUpgradeDeliveryPending = Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "LightDamageUpgradeStatePending", 0));
    m_heavyDamageUpgradeDeliveryPending = Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "HeavyDamageUpgradeStatePending", 0));

    m_healthUpgradeInstallPending = Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "HealthUpgradeStageInstallPending", 0));
    m_lightDamageUpgradeInstallPending = Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "LightDamageUpgradeStateInstallPending", 0));
    m_heavyDamageUpgradeInstallPending = Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "HeavyDamageUpgradeStateInstallPending", 0));

    // A present-day tick count is far beyond int range, so times are saved as strings; a missing
    // key parses "0" to tick 0.
    m_healthUpgradeCompletionTime = Convert.ToInt64(CustomPlayerPref.GetString(robot_name + "HealthUpgradeStageTime", "0"));
    m_lightDamageUpgradeCompletionTime = Convert.ToInt64(CustomPlayerPref.GetString(robot_name + "LightDamageUpgradeStateTime", "0"));
    m_heavyDamageUpgradeCompletionTime = Convert.ToInt64(CustomPlayerPref.GetString(robot_name + "HeavyDamageUpgradeStateTime", "0"));

    // When defaultSelected is true, overdue deliveries stay pending until DeliverPendingUpgrades
    // is called later.
    if (!defaultSelected)
    {
      // show pending upgrade delivery
      DeliverPendingUpgrades();
    }

    ApplySupportCard();
  }


  /// <value>
  /// Gets the robot energy.
  /// </value>
  public EnergySystem RobotEnergy
  {
    get { return m_robotEnergy; }
  }

  /// <summary>
  /// Later checks overwrite earlier ones, so if several stats are pending, heavy beats light and
  /// light beats health. For example, health and light pending gives LightDamage. Completion times
  /// are not consulted.
  /// </summary>
  public eUpgradeType DeliveryPendingUpgradeType
  {
    get
    {
      eUpgradeType _upgradeType = eUpgradeType.None;

      if (m_healthUpgradeDeliveryPending)
      {
        _upgradeType = eUpgradeType.Health;
      }

      if (m_lightDamageUpgradeDeliveryPending)
      {
        _upgradeType = eUpgradeType.LightDamage;
      }

      if (m_heavyDamageUpgradeDeliveryPending)
      {
        _upgradeType = eUpgradeType.HeavyDamage;
      }

      return _upgradeType;
    }
  }

  /// <value>
  /// Gets the current energy of this robot.
  /// </value>
  public override int CurrentEnergy
  {
    get
    {
      return m_robotEnergy.CurrentEnergy;
    }
  }

  public bool IsFullyUpgraded
  {
    get
    {
      // All three stats must exactly equal their float MAX_UPGRADE; the int stage is promoted to
      // float for the comparison.
      if ((Stats.Health.UpgradeStage == Stats.Health.MAX_UPGRADE)
        && (Stats.LightDamage.UpgradeStage == Stats.LightDamage.MAX_UPGRADE)
        && (Stats.HeavyDamage.UpgradeStage == Stats.HeavyDamage.MAX_UPGRADE))
      {
        return true;
      }

      return false;
    }
  }


  public bool IsAnyUpgradeInstallPending
  {
    get
    {
      return m_healthUpgradeInstallPending || m_lightDamageUpgradeInstallPending || m_heavyDamageUpgradeInstallPending;
    }
  }

  public bool IsHealthUpgradeInstallPending
  {
    get { return m_healthUpgradeInstallPending; }
  }

  public bool IsLightDamageUpgradeInstallPending
  {
    get { return m_lightDamageUpgradeInstallPending; }
  }

  public bool IsHeavyDamageUpgradeInstallPending
  {
    get { return m_heavyDamageUpgradeInstallPending; }
  }


  /// <summary>
  /// Check if any pending upgrades are ready to be delivered. Most usually while loading this robot.
  /// </summary>
  public eUpgradeType DeliverPendingUpgrades()
  {
    // Each stat is checked on its own, so one call can deliver several. Only the last one
    // delivered, in health, light, heavy order, is returned, and None means nothing was delivered.
    eUpgradeType _upgradeType = eUpgradeType.None;

    if (m_healthUpgradeDeliveryPending)
    {
      // This uses the same local clock BuyUpgrade used, so changing the device clock shifts when
      // the check passes.
      if (DateTime.Now.Ticks >= m_healthUpgradeCompletionTime)
      {
        _upgradeType = eUpgradeType.Health;
        DeliverUpgrade(_upgradeType);
      }
    }

    if (m_lightDamageUpgradeDeliveryPending)
    {
      if (DateTime.Now.Ticks >= m_lightDamageUpgradeCompletionTime)
      {
        _upgradeType = eUpgradeType.LightDamage;
        DeliverUpgrade(_upgradeType);
      }
    }

    if (m_heavyDamageUpgradeDeliveryPending)
    {
      if (DateTime.Now.Ticks >= m_heavyDamageUpgradeCompletionTime)
      {
        _upgradeType = eUpgradeType.HeavyDamage;
        DeliverUpgrade(_upgradeType);
      }
    }

    return _upgradeType;
  }


  /// <summary>
  /// Check if the upgrade type of this robot is still in delivery.
  /// </summary>
  public bool IsUpgradeDeliveryPending(eUpgradeType upgradeType)
  {
    // Any type other than the three stats, such as None, reports false; IsUpgradeInstallPending
    // below works the same way.
    bool _isPending = false;
    switch (upgradeType)
    {
      case eUpgradeType.Health:
        _isPending = m_healthUpgradeDeliveryPending;
        break;

      case eUpgradeType.LightDamage:
        _isPending = m_lightDamageUpgradeDeliveryPending;
        break;

      case eUpgradeType.HeavyDamage:
        _isPending = m_heavyDamageUpgradeDeliveryPending;
        break;
    }

    return _isPending;
  }


  /// <summary>
  /// Check if any upgrade type of this robot is not installed yet. I.e. It is not applied on robot.
  /// </summary>
  public bool IsUpgradeInstallPending(eUpgradeType upgradeType)
  {
    bool _isPending = false;
    switch (upgradeType)
    {
      case eUpgradeType.Health:
        _isPending = m_healthUpgradeInstallPending;
        break;

      case eUpgradeType.LightDamage:
        _isPending = m_lightDamageUpgradeInstallPending;
        break;

      case eUpgradeType.HeavyDamage:
        _isPending = m_heavyDamageUpgradeInstallPending;
        break;
    }

    return _isPending;
  }


  /// <summary>
  /// Buys the upgrade of the selected robot.
  /// </summary>
  /// <param name='upgradeType'>
  /// Upgrade type.
  /// </param>
  public void BuyUpgrade(eUpgradeType upgradeType)
  {
    // This only starts a delivery timer: it deducts no currency and leaves the stage unchanged.
    // Calling it again restarts the timer from now. Other types do nothing.
    switch (upgradeType)
    {
      case eUpgradeType.Health:
        m_healthUpgradeDeliveryPending = true;
        // The duration in seconds comes from the entry at the current stage. For example, a
        // DeliveryDuration of 3600 lands 36,000,000,000 ticks (one hour) from now. With no upgrade
        // data, UpgradeStaticData is null and this line throws.
        m_healthUpgradeCompletionTime = DateTime.Now.AddSeconds(Stats.Health.UpgradeStaticData.DeliveryDuration).Ticks;
        CustomPlayerPref.SetInt(Name + "HealthUpgradeStagePending", Convert.ToInt32(m_healthUpgradeDeliveryPending));
        CustomPlayerPref.SetString(Name + "HealthUpgradeStageTime", m_healthUpgradeCompletionTime.ToString());
        break;

      case eUpgradeType.LightDamage:
        m_lightDamageUpgradeDeliveryPending = true;
        m_lightDamageUpgradeCompletionTime = DateTime.Now.AddSeconds(Stats.LightDamage.UpgradeStaticData.DeliveryDuration).Ticks;
        CustomPlayerPref.SetInt(Name + "LightDamageUpgradeStatePending", Convert.ToInt32(m_lightDamageUpgradeDeliveryPending));
        CustomPlayerPref.SetString(Name + "LightDamageUpgradeStateTime", m_lightDamageUpgradeCompletionTime.ToString());
        break;

      case eUpgradeType.HeavyDamage:
        m_heavyDamageUpgradeDeliveryPending = true;
        m_heavyDamageUpgradeCompletionTime = DateTime.Now.AddSeconds(Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration).Ticks;
        CustomPlayerPref.SetInt(Name + "HeavyDamageUpgradeStatePending", Convert.ToInt32(m_heavyDamageUpgradeDeliveryPending));
        CustomPlayerPref.SetString(Name + "HeavyDamageUpgradeStateTime", m_heavyDamageUpgradeCompletionTime.ToString());
        break;
    }
  }


  /// <summary>
  /// Delivers the product after the required time is completed. Listen for App toast notifications.
  /// </summary>
  /// <param name='upgradeType'>
  /// Upgrade type.
  /// </param>
  public void DeliverUpgrade(eUpgradeType upgradeType)
  {
    // The same notification id is removed whichever stat is delivered. The completion time is not
    // checked here; DeliverPendingUpgrades does that before calling.
    CustomLocalNotificationManager.RemoveNotification("upgrade_complete");

    switch (upgradeType)
    {
      case eUpgradeType.Health:
        m_healthUpgradeDeliveryPending = false;
        CustomPlayerPref.SetInt(Name + "HealthUpgradeStagePending", Convert.ToInt32(m_healthUpgradeDeliveryPending));

        // The stage is not raised yet; the stat waits in install-pending until InstallUpgrade
        // runs.
        m_healthUpgradeInstallPending = true;
        CustomPlayerPref.SetInt(Name + "HealthUpgradeStageInstallPending", Convert.ToInt32(m_healthUpgradeInstallPending));
        break;

      case eUpgradeType.LightDamage:
        m_lightDamageUpgradeDeliveryPending = false;
        CustomPlayerPref.SetInt(Name + "LightDamageUpgradeStatePending", Convert.ToInt32(m_lightDamageUpgradeDeliveryPending));

        m_lightDamageUpgradeInstallPending = true;
        CustomPlayerPref.SetInt(Name + "LightDamageUpgradeStateInstallPending", Convert.ToInt32(m_lightDamageUpgradeInstallPending));
        break;

      case eUpgradeType.HeavyDamage:
        m_heavyDamageUpgradeDeliveryPending = false;
        CustomPlayerPref.SetInt(Name + "HeavyDamageUpgradeStatePending", Convert.ToInt32(m_heavyDamageUpgradeDeliveryPending));

        m_heavyDamageUpgradeInstallPending = true;
        CustomPlayerPref.SetInt(Name + "HeavyDamageUpgradeStateInstallPending", Convert.ToInt32(m_heavyDamageUpgradeInstallPending));
        break;
    }
  }


  /// <summary>
  /// Installs the product after delivery. I.e. the robot will have the upgraded stats without installing.
  /// </summary>
  /// <param name='upgradeType'>
  /// Upgrade type.
  /// </param>
  public void InstallUpgrade(eUpgradeType upgradeType)
  {
    // The install-pending flag is not required: any stat is cleared and raised by one. After the
    // switch, the upgrade count, ability refresh and mission check run for every type, including
    // None.
    CustomLocalNotificationManager.RemoveNotification("upgrade_complete");

    switch (upgradeType)
    {
      case eUpgradeType.Health:
        m_healthUpgradeDeliveryPending = false;
        CustomPlayerPref.SetInt(Name + "HealthUpgradeStagePending", Convert.ToInt32(m_healthUpgradeDeliveryPending));

        m_healthUpgradeInstallPending = false;
        CustomPlayerPref.SetInt(Name + "HealthUpgradeStageInstallPending", Convert.ToInt32(m_healthUpgradeInstallPending));

        // land the upgrade in robot
        Stats.Health.UpgradeStage += 1;
        // The += goes through the setter, which recomputes the stat's values. If no upgrade data
        // is loaded, the stage stays unchanged and the old value is saved.
        CustomPlayerPref.SetInt(Name + Key_healthUpgradeStage, Stats.Health.UpgradeStage);
        break;

      case eUpgradeType.LightDamage:
        m_lightDamageUpgradeDeliveryPending = false;
        CustomPlayerPref.SetInt(Name + "LightDamageUpgradeStatePending", Convert.ToInt32(m_lightDamageUpgradeDeliveryPending));

        m_lightDamageUpgradeInstallPending = false;
        CustomPlayerPref.SetInt(Name + "LightDamageUpgradeStateInstallPending", Convert.ToInt32(m_lightDamageUpgradeInstallPending));

        // land the upgrade in robot
        Stats.LightDamage.UpgradeStage += 1;
        CustomPlayerPref.SetInt(Name + Key_lightDamageUpgradeStage, Stats.LightDamage.UpgradeStage);
        break;

      case eUpgradeType.HeavyDamage:
        m_heavyDamageUpgradeDeliveryPending = false;
        CustomPlayerPref.SetInt(Name + "HeavyDamageUpgradeStatePending", Convert.ToInt32(m_heavyDamageUpgradeDeliveryPending));

        m_heavyDamageUpgradeInstallPending = false;
        CustomPlayerPref.SetInt(Name + "HeavyDamageUpgradeStateInstallPending", Convert.ToInt32(m_heavyDamageUpgradeInstallPending));

        // land the upgrade in robot
        Stats.HeavyDamage.UpgradeStage += 1;
        CustomPlayerPref.SetInt(Name + Key_heavyDamageUpgradeStage, Stats.HeavyDamage.UpgradeStage);
        break;
    }

    // Track the total number of upgrades
    Globals.TotalUpgradeCount++;

    // Refresh unlockable abilities
    ChangeAbilityStatus();

    //Trigger the salary payout systems storage limit mission check
    SalaryPayoutSystem.Instance.IsStorageCapacityMissionComplete();
  }


  /// <summary>
  /// Clears every delivery and install flag and sets all three stats to MAX_UPGRADE; stored
  /// completion times are left untouched.
  /// </summary>
  public void FullUpgrade()
  {
    CustomLocalNotificationManager.RemoveNotification("upgrade_complete");

    // interrupt delivery process
    m_healthUpgradeDeliveryPending = false;
    CustomPlayerPref.SetInt(Name + "HealthUpgradeStagePending", Convert.ToInt32(m_healthUpgradeDeliveryPending));

    m_healthUpgradeInstallPending = false;
    CustomPlayerPref.SetInt(Name + "HealthUpgradeStageInstallPending", Convert.ToInt32(m_healthUpgradeInstallPending));

    // land the upgrade in robot
    Globals.TotalUpgradeCount += (int)(Stats.Health.MAX_UPGRADE - Stats.Health.UpgradeStage);
    // The difference added to TotalUpgradeCount must be taken before this assignment. For example,
    // stage 2 with a maximum of 5 adds 3, and an already maxed stat adds 0.
    Stats.Health.UpgradeStage = (int)Stats.Health.MAX_UPGRADE;
    CustomPlayerPref.SetInt(Name + Key_healthUpgradeStage, Stats.Health.UpgradeStage);

    m_lightDamageUpgradeDeliveryPending = false;
    CustomPlayerPref.SetInt(Name + "LightDamageUpgradeStatePending", Convert.ToInt32(m_lightDamageUpgradeDeliveryPending));

    m_lightDamageUpgradeInstallPending = false;
    CustomPlayerPref.SetInt(Name + "LightDamageUpgradeStateInstallPending", Convert.ToInt32(m_lightDamageUpgradeInstallPending));

    // land the upgrade in robot
    Globals.TotalUpgradeCount += (int)(Stats.LightDamage.MAX_UPGRADE - Stats.LightDamage.UpgradeStage);
    Stats.LightDamage.UpgradeStage = (int)Stats.LightDamage.MAX_UPGRADE;
    CustomPlayerPref.SetInt(Name + Key_lightDamageUpgradeStage, Stats.LightDamage.UpgradeStage);

    m_heavyDamageUpgradeDeliveryPending = false;
    CustomPlayerPref.SetInt(Name + "HeavyDamageUpgradeStatePending", Convert.ToInt32(m_heavyDamageUpgradeDeliveryPending));

    m_heavyDamageUpgradeInstallPending = false;
    CustomPlayerPref.SetInt(Name + "HeavyDamageUpgradeStateInstallPending", Convert.ToInt32(m_heavyDamageUpgradeInstallPending));

    // land the upgrade in robot
    Globals.TotalUpgradeCount += (int)(Stats.HeavyDamage.MAX_UPGRADE - Stats.HeavyDamage.UpgradeStage);
    Stats.HeavyDamage.UpgradeStage = (int)Stats.HeavyDamage.MAX_UPGRADE;
    CustomPlayerPref.SetInt(Name + Key_heavyDamageUpgradeStage, Stats.HeavyDamage.UpgradeStage);

    // Refresh unlockable abilities
    ChangeAbilityStatus();

    //Trigger the salary payout systems storage limit mission check
    SalaryPayoutSystem.Instance.IsStorageCapacityMissionComplete();
  }


  public DateTime GetUpgradeDeliveryTime(eUpgradeType upgradeType)
  {
    DateTime _deliveryTime = DateTime.Now;

    switch (upgradeType)
    {
      case eUpgradeType.Health:
        // A stored time of 0 yields DateTime.MinValue; types other than the three stats get
        // DateTime.Now.
        _deliveryTime = new DateTime(m_healthUpgradeCompletionTime);
        break;

      case eUpgradeType.LightDamage:
        _deliveryTime = new DateTime(m_lightDamageUpgradeCompletionTime);
        break;

      case eUpgradeType.HeavyDamage:
        _deliveryTime = new DateTime(m_heavyDamageUpgradeCompletionTime);
        break;
    }

    return _deliveryTime;
  }


  /// <summary>
  /// Returns the seconds left, truncated toward zero by the int cast. For example, 90.7 seconds
  /// left gives 90, and a time already passed gives a negative value. Other types return 0.
  /// </summary>
  public int GetUpgradeCurrentDuration(eUpgradeType upgradeType)
  {
    int _upgradeDuration = 0;

    switch (upgradeType)
    {
      case eUpgradeType.Health:
        // _deliveryTime is scoped to the whole switch block, so the later cases assign it without
        // declaring it again.
        DateTime _deliveryTime = new DateTime(m_healthUpgradeCompletionTime);
        _upgradeDuration = (int)(_deliveryTime - DateTime.Now).TotalSeconds;
        break;

      case eUpgradeType.LightDamage:
        _deliveryTime = new DateTime(m_lightDamageUpgradeCompletionTime);
        _upgradeDuration = (int)(_deliveryTime - DateTime.Now).TotalSeconds;
        break;

      case eUpgradeType.HeavyDamage:
        _deliveryTime = new DateTime(m_heavyDamageUpgradeCompletionTime);
        _upgradeDuration = (int)(_deliveryTime - DateTime.Now).TotalSeconds;
        break;
    }

    return _upgradeDuration;
  }


  /// <summary>
  /// Reads the live stage from Stats; types other than the three stats return 0.
  /// </summary>
  public int GetUpgradeStage(eUpgradeType upgradeType)
  {
    int _upgradeStage = 0;

    switch (upgradeType)
    {
      case eUpgradeType.Health:
        _upgradeStage = Stats.Health.UpgradeStage;
        break;

      case eUpgradeType.LightDamage:
        _upgradeStage = Stats.LightDamage.UpgradeStage;
        break;

      case eUpgradeType.HeavyDamage:
        _upgradeStage = Stats.HeavyDamage.UpgradeStage;
        break;
    }

    return _upgradeStage;
  }
}
