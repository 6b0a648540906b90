using UnityEngine;

/// <summary>
/// Restriction mode condition struct.
/// Stores robot name and level numbers to unlock those robots.
/// </summary>
public struct RestrictionCondition
{
  private int m_levelNumber;
  private string m_robotName;


  public RestrictionCondition(int levelNumber, string robotName)
  {
    m_levelNumber = levelNumber;
    m_robotName = robotName;
  }


  /// <value>
  /// Gets the level number.
  /// </value>
  public int LevelNumber
  {
    get { return m_levelNumber; }
  }

  /// <value>
  /// Gets the name of the robot.
  /// </value>
  public string RobotName
  {
    get { return m_robotName; }
  }
}
