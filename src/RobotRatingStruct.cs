using UnityEngine;

/// <summary>
/// Robot rating struct.
/// </summary>
public struct RobotRatingStruct
{
  private string m_strRobotName;
  private float m_fRating;


  public RobotRatingStruct(string robotName, float rating)
  {
    m_strRobotName = robotName;
    m_fRating = rating;
  }


  /// <value>
  /// Gets the name of the robot.
  /// </value>
  public string RobotName
  {
    get { return m_strRobotName; }
  }

  /// <value>
  /// Gets the rating of the robot.
  /// </value>
  public float RobotRating
  {
    get { return m_fRating; }
  }
}
