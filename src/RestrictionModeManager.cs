using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Restriction mode manager.
/// </summary>
public class RestrictionModeManager : MonoBehaviour
{
  private const string Key_CurrentFightNumber = "RestrictedCurrentFightNumberOnFight_";

  private List<RestrictionCondition> m_ConditionList;
  private List<FightsData> m_robotsFightsDataList;
  private List<int> m_iCurrentFightNumberList;
  private int m_iUnlockedFightsCount;


  /// <value>
  /// Returns the restriction conditions list.
  /// </value>
  public List<RestrictionCondition> ConditionList
  {
    get { return m_ConditionList; }
  }


  /// <value>
  /// Returns the FightsData list.
  /// This list is used to retrieve the NodeFightsData from every robot.
  /// </value>
  public List<FightsData> FightsDataList
  {
    get { return m_robotsFightsDataList; }
  }


  /// <value>
  /// Returns the current fight number list.
  /// </value>
  public List<int> CurrentFightNumberList
  {
    get { return m_iCurrentFightNumberList; }
  }


  private void Awake()
  {
    m_ConditionList = new List<RestrictionCondition>();
    m_robotsFightsDataList = new List<FightsData>();
    m_iCurrentFightNumberList = new List<int>();

    ReadTextFile();
  }


  // Use this for initialization
  private void Start()
  {

  }


  /// <summary>
  /// Reads the text file in Assets/Resources/data/map/restriction_condition.txt.
  /// </summary>
  private void ReadTextFile()
  {
    TextAsset _textAsset = (TextAsset)Resources.Load("data/map/restriction_condition");

    // get file rows
    string[] _rows = _textAsset.text.Split(new char[] { '\n' });

    foreach (string _row in _rows)
    {
      // skip commented and empty lines
      if (_row.Trim().Contains("#") || String.IsNullOrEmpty(_row.Trim()))
        continue;

      string[] _split = _row.Split(new char[] { ',' });

      int _intLevelNumber = int.Parse(_split[0].Trim());
      string _strRobotName = _split[1].Trim();

      RestrictionCondition _condition = new RestrictionCondition(_intLevelNumber, _strRobotName);

      m_ConditionList.Add(_condition);
    }
  }


  /// <summary>
  /// Unlocks the robot fights based on level.
  /// </summary>
  public void UnlockRobotFights()
  {
    m_iUnlockedFightsCount = 0;
    m_robotsFightsDataList.Clear();
    m_iCurrentFightNumberList.Clear();

    for (int i = 0; i < m_ConditionList.Count; i++)
    {
      if (PlayerProgression.Instance.CurrentProgressionLevel > m_ConditionList[i].LevelNumber)
      {
        m_iUnlockedFightsCount++;
        m_iUnlockedFightsCount = Mathf.Clamp(m_iUnlockedFightsCount, 1, m_ConditionList.Count + 1);

        ReadFightDataTextFile();
      }
    }
  }


  /// <summary>
  /// Reads the fight data text file for the latest unlocked fight.
  /// </summary>
  private void ReadFightDataTextFile()
  {
    List<MapData> mapData = new List<MapData>();

    TextAsset _textAsset = (TextAsset)Resources.Load("data/map/restricted_fight_" + m_iUnlockedFightsCount);

    // get file rows
    string[] _rows = _textAsset.text.Split(new char[] { '\n' });

    foreach (string _row in _rows)
    {
      // skip commented and empty lines
      if (_row.Trim().Contains("#") || String.IsNullOrEmpty(_row.Trim()))
        continue;

      string[] _split = _row.Split(new char[] { ',' });

      int _fightNumber = int.Parse(_split[0].Trim());
      eFightType _fightType = (eFightType)(int)Enum.Parse(typeof(eFightType), _split[1].ToUpper().Trim());
      string _JplayerName1 = _split[2].Trim();
      string _JplayerName2 = _split[3].Trim();
      float _fightTime = float.Parse(_split[4].Trim(), CultureInfo.InvariantCulture);
      string _strSelfRobot = _split[5].Trim();
      float _fSelfHealthPt = float.Parse(_split[6].Trim(), CultureInfo.InvariantCulture);
      float _fSelfLightAtkPt = float.Parse(_split[7].Trim(), CultureInfo.InvariantCulture);
      float _fSelfHeavyAtkPt = float.Parse(_split[8].Trim(), CultureInfo.InvariantCulture);
      int _iRobotType = int.Parse(_split[9].Trim());
      int _iChallengeType = int.Parse(_split[10].Trim());
      string _JopponentName1 = _split[11].Trim();
      string _JopponentName2 = _split[12].Trim();
      int _iLootCurrency = int.Parse(_split[13].Trim());
      int _iExpLevel = int.Parse(_split[14].Trim());

      MapData _fightDetails = new MapData(_fightNumber,
                                          _fightType,
                                          _JplayerName1,
                                          _JplayerName2,
                                          _fightTime,
                                          _strSelfRobot,
                                          _fSelfHealthPt,
                                          _fSelfLightAtkPt,
                                          _fSelfHeavyAtkPt,
                                          _iRobotType,
                                          0,
                                          0,
                                          _iChallengeType,
                                          _JopponentName1,
                                          _JopponentName2,
                                          _iLootCurrency,
                                          _iExpLevel,
                                          string.Empty);

      mapData.Add(_fightDetails);
    }

    m_robotsFightsDataList.Add(new FightsData(mapData));

    int _iCurrentFightNumber = CustomPlayerPref.GetInt(Key_CurrentFightNumber + m_iUnlockedFightsCount, 0);
    m_iCurrentFightNumberList.Add(_iCurrentFightNumber);
  }


  /// <summary>
  /// Return the current fight number based on the nodeNumber
  /// </summary>
  /// <param name='nodeNumber'>
  /// Node number.
  /// </param>
  public int GetCurrentFightNumber(int nodeNumber)
  {
    return m_iCurrentFightNumberList[nodeNumber];
  }


  /// <summary>
  /// Saves the current fight number.
  /// </summary>
  /// <param name='nodeNumber'>
  /// Node number.
  /// </param>
  public void SaveCurrentFightNumber(int nodeNumber)
  {
    m_iCurrentFightNumberList[nodeNumber]++;
    CustomPlayerPref.SetInt(Key_CurrentFightNumber + (nodeNumber + 1), m_iCurrentFightNumberList[nodeNumber]);
  }
}
