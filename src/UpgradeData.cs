/// <summary>
/// Upgrade data.
/// </summary>
public class UpgradeData
{
  private float m_upgradeValue;

  private GameCurrency m_price;
  private int m_instantPrice;
  private int m_deliveryDuration;

  public UpgradeData(float val, int gemPrice, int goldPrice, int socialCurrency, int duration)
  {
    m_upgradeValue = val;
    m_price = new GameCurrency(gemPrice, goldPrice, socialCurrency);
    m_deliveryDuration = duration;

    if (goldPrice > 0)
    {
      // calculate the instant price from the gold price and how long it would take
      m_instantPrice = Utility.ConvertGoldToGems(goldPrice);
      m_instantPrice += Utility.ConvertTimeToGems(duration);
    }
  }


  /// <value>
  /// Gets the Upgrade value.
  /// </value>
  public float UpgradeValue
  {
    get { return m_upgradeValue; }
  }


  /// <value>
  /// Gets the price. This is price for delivery method search.
  /// </value>
  public GameCurrency Price
  {
    get { return m_price; }
  }


  /// <value>
  /// Gets the instant price. This is the price of upgrade to make this upgrade complete without wait.
  /// </value>
  public int InstantPrice
  {
    get { return m_instantPrice; }
  }


  /// <value>
  /// Gets the delivery duration. This is the duration upgrade would arrive
  /// </value>
  public int DeliveryDuration
  {
    get { return m_deliveryDuration; }
  }
}
