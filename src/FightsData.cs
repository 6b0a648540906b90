using System.Collections.Generic;

/// <summary>
/// Fights data.
/// </summary>
public struct FightsData
{
  private List<MapData> m_fightsData;


  public FightsData(List<MapData> mapData)
  {
    m_fightsData = mapData;
  }


  /// <value>
  /// Gets the total fights count. Number of rows in matching fight data text file
  /// </value>
  public int TotalFights
  {
    get { return m_fightsData.Count; }
  }


  /// <value>
  /// Gets the node's fight data. This should be a list of MapData that matches the total map node we have.
  /// </value>
  public List<MapData> NodeFightsData
  {
    get { return m_fightsData; }
  }
}
