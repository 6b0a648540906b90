/*
 * Decides whether a seasonal bundle of the two robots named in r1 and r2 is on offer, by comparing
 * the local clock with a fixed window parsed once in the constructor. It also checks whether the
 * player already owns both robots. The instance is created lazily.
 */
using UnityEngine;
using System.Globalization;
using System;

public class ChristmasPackManager
{
	private static ChristmasPackManager m_instance;

	private DateTime m_startTime;
	private DateTime m_endTime;

    public string r1 = "christmasrobot";
    public string r2 = "stag";
    public string OfferPercentage = "75";

	private ChristmasPackManager()
	{
		// If parsing fails, TryParse leaves DateTime.MinValue in the field.
		DateTime.TryParse ("12/01/2015", CultureInfo.InvariantCulture, DateTimeStyles.None, out m_startTime);
		DateTime.TryParse ("01/01/2016", CultureInfo.InvariantCulture, DateTimeStyles.None, out m_endTime);
	}

    public static ChristmasPackManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ChristmasPackManager();
            }

            return m_instance;
        }
    }

	public bool IsChristmasPackAvailable
	{
		get
		{
			bool available = false;

			// Both bounds are exclusive, and DateTime.Now is local time.
			if(DateTime.Now > m_startTime && DateTime.Now < m_endTime)
			{
				available = true;
			}

			return available;
		}
	}

	public bool IsChristmasPackBought
	{
		get
		{
			bool bougth = false;

			// Owning only one of the two robots counts as not bought.
			if(UserData.Instance.OwnedRobots.Contains(r1) &&
			   UserData.Instance.OwnedRobots.Contains(r2))
				bougth = true;

			return bougth;
		}
	}
}
