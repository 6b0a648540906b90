/*
 * The one-time starter pack: a robot, gold and gems, sold under ProductID, or under OfferProductID
 * at OfferPercentage off while the offer runs.
 */
public class StarterPackData
{
	public StarterPackData(string robotName, int gold, int gems, int offerPercentage, string productID, string offerProductID)
	{
		RobotName = robotName;
		Gold = gold;
		Gems = gems;
		OfferPercentage = offerPercentage;
		ProductID = productID;
		OfferProductID = offerProductID;
	}

	public string RobotName
	{
		get;
		private set;
	}

	public int Gold
	{
		get;
		private set;
	}

	public int Gems
	{
		get;
		private set;
	}

	public int OfferPercentage
	{
		get;
		private set;
	}

	public string ProductID
	{
		get;
		private set;
	}

	public string OfferProductID
	{
		get;
		private set;
	}
}
