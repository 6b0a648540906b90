/// <summary>
/// Reward an ad grants: None (zero and the default), Energy or Gems.
/// </summary>
public enum eAdRewardType
{
	None,
	Energy,
	Gems
}
