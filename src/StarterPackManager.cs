/*
 * The one-time starter pack offer. The discount runs for MaxOfferTime from the moment the first
 * robot is bought in the tutorial. Its start, whether it still runs and whether the pack was bought
 * and given are kept in prefs.
 */
using UnityEngine;
using System;

public class StarterPackManager
{
	/// <summary>
	/// These prefs keys hold the saved state; renaming one loses what was saved under it.
	/// </summary>
	private const string Key_StarterPackOfferTiming = "StarterPackOfferTiming";
	private const string Key_IsStarterPackOfferGoingOn = "IsStarterPackOfferGoingOn";
	private const string Key_IsStarterPackBought = "IsStarterPackBought";
	private const string Key_IsStarterPackGiven = "IsStarterPackGiven";

	private static StarterPackManager m_instance;

	/// <summary>
	/// The pack's robot, gold, gems, discount and both product ids are set here in code, not read
	/// from a data file.
	/// </summary>
	private StarterPackData m_starterPack = new StarterPackData("cleaver_se", 50000, 100, 60, "starterpack", "starterpackoffer");
	/// <summary>
	/// The offer window lasts 24 hours.
	/// </summary>
	private TimeSpan m_maxOfferTime = new TimeSpan(24, 0, 0);
	private DateTime m_starterPackOfferTiming;
	private bool m_isOfferGoingOn;
	private bool m_isStarterPackBought;
	private bool m_isStarterPackGiven;

	private StarterPackManager()
	{
		// Stored as a tick count in a string. With no saved value, "0" gives DateTime.MinValue. A
		// saved value that is not a number makes Convert.ToInt64 throw, and the manager is then
		// not created.
		m_starterPackOfferTiming = new DateTime(Convert.ToInt64(CustomPlayerPref.GetString(Key_StarterPackOfferTiming, "0")));
		// Flags are stored as 1 or 0; any other stored value reads as false.
		m_isOfferGoingOn = CustomPlayerPref.GetInt(Key_IsStarterPackOfferGoingOn, 0) == 1;
		m_isStarterPackBought = CustomPlayerPref.GetInt(Key_IsStarterPackBought, 0) == 1;
		m_isStarterPackGiven = CustomPlayerPref.GetInt(Key_IsStarterPackGiven, 0) == 1;
	}

	public static StarterPackManager Instance
	{
		get
		{
			if(m_instance == null)
				m_instance = new StarterPackManager();

			return m_instance;
		}
	}

	public StarterPackData STARTERPACK
	{
		get { return m_starterPack; }
	}

	public TimeSpan MaxOfferTime
	{
		get { return m_maxOfferTime; }
	}

	public DateTime StarterPackOfferTiming
	{
		get { return m_starterPackOfferTiming; }
	}

	public bool IsOfferGoingOn
	{
		get { return m_isOfferGoingOn; }
		// Each setter writes the new value to prefs at once, so the field and the saved value stay
		// the same.
		set
		{
			m_isOfferGoingOn = value;
			CustomPlayerPref.SetInt(Key_IsStarterPackOfferGoingOn, value ? 1 : 0);
		}
	}

	public bool IsStarterPackBought
	{
		get { return m_isStarterPackBought; }
		set
		{
			m_isStarterPackBought = value;
			CustomPlayerPref.SetInt(Key_IsStarterPackBought, value ? 1 : 0);
		}
	}

	public bool IsStarterPackGiven
	{
		get { return m_isStarterPackGiven; }
		set
		{
			m_isStarterPackGiven = value;
			CustomPlayerPref.SetInt(Key_IsStarterPackGiven, value ? 1 : 0);
		}
	}

	/// <summary>
	/// Every call restarts the window from the current local time. The ticks are saved before the
	/// offer is marked as running.
	/// </summary>
	public void StartOfferTiming()
	{
		m_starterPackOfferTiming = DateTime.Now;
		CustomPlayerPref.SetString(Key_StarterPackOfferTiming, m_starterPackOfferTiming.Ticks.ToString());
		IsOfferGoingOn = true;
	}
}
