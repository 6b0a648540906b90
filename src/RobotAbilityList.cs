/*
 * Loads robot ability definitions lazily: the first read of AbilityList parses the
 * data/robot_abilities resource once and caches the result in a static list shared by all callers.
 * Each non-blank row that does not start with '#' becomes one RobotAbility built from five
 * comma-separated columns, with its status set to Disable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Robot ability list.
/// </summary>
public class RobotAbilityList {

  private static List<RobotAbility> m_abilityList;

  private static void ReadAbilityData()
  {
    m_abilityList = new List<RobotAbility>();

    TextAsset _textAsset = (TextAsset)Resources.Load("data/robot_abilities", typeof(TextAsset));
    string[] _rows = _textAsset.text.Split(new char[] { '\n' });

    for (int i = 0; i < _rows.Length; i++)
    {
      if ((!String.IsNullOrEmpty(_rows[i].Trim())) && (!_rows[i].StartsWith("#")))
      {
        string[] _column = _rows[i].Split(new char[] { ',' });
        RobotAbility _ability = new RobotAbility();

        // If the first column is not a valid eRobotAbility name or number, the exception is
        // swallowed. The ability keeps its initial AbilityType and is still added.
        try
        {
          _ability.AbilityType = (eRobotAbility)(int)Enum.Parse(typeof(eRobotAbility), _column[0]);
        }
        catch
        {
        }

        _ability.CoolDownDuration = Convert.ToSingle(_column[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        _ability.EffectDuration = Convert.ToSingle(_column[2].Trim(), System.Globalization.CultureInfo.InvariantCulture); ;
        _ability.EffectCount = Convert.ToInt32(_column[3].Trim());
        _ability.EffectPercentage = Convert.ToSingle(_column[4].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        _ability.Status = eAbilityStatus.Disable;

        m_abilityList.Add(_ability);
      }
    }
  }

  public static List<RobotAbility> AbilityList {get{if (m_abilityList == null) {ReadAbilityData();}return m_abilityList;}}
}
