/// <summary>
/// The reward of one block of five won event (or restriction) fights: type "gems", "gold",
/// "supportcard" or "robot", and the amount or the card/robot name.
/// </summary>
public class EventBlock
{
    public string s_rewardType;
    public string s_rewardValue;

    public EventBlock(string rewardType, string rewardValue)
    {
        s_rewardType = rewardType;
        s_rewardValue = rewardValue;
    }
}
