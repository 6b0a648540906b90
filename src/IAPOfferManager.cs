/*
 * Loads gem and gold sale offers from comma-separated text resources when the singleton is first
 * used, and picks for each category the offer to show today. Each reader parses every non-comment
 * line into an OfferData. If the matching sale switch in OnlineFeatures is on, it then prefers the
 * first row whose code equals the player's currency code from IAPManager, falling back to rows
 * marked ALL. Only an offer whose start and end dates enclose today is selected. The chosen offer
 * and a validity flag are exposed per category, and each end-time getter needs its category's
 * offer to have been selected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IAPOfferManager
{
	private List<OfferData> m_robotOfferList;

	private List<OfferData> m_gemOfferList;

	private List<OfferData> m_goldOfferList;

	private bool m_isRobotOfferValid;
	private bool m_isGemOfferValid;
	private bool m_isGoldOfferValid;

	private IAPOfferManager ()
	{
		ReadGemOfferTextFile ();
		ReadGoldOfferTextFile ();
	}

	/// <summary>
	/// Parses and selects robot pack offers the same way the gem and gold readers do, gated by
	/// IsRobotPackSaleEnabled.
	/// </summary>
	private void ReadRobotOfferTextFile ()
	{
		m_robotOfferList = new List<OfferData> ();

		TextAsset loData = (TextAsset)Resources.Load ("data/robot_offer_list");
		string[] loEachLine = loData.text.Split ('\n');

		foreach (var item in loEachLine) {
			// Skips blank lines and any line that holds a # anywhere, not only at its start.
			if (item.Trim ().Contains ("#") ||
				string.IsNullOrEmpty (item.Trim ())) {
				continue;
			}

			// Each kept line needs at least four comma fields: name, start date, end date,
			// currency code. Fewer makes the indexing below throw.
			string[] sData = item.Split (',');
			string lstrOfferName = sData [0].Trim ();
			string lstrOfferStartDate = sData [1].Trim ();
			string lstrOfferEndDate = sData [2].Trim ();
			string lstrCurrency = sData [3].Trim ();
		
			OfferData loOfferData = new OfferData (lstrOfferName, lstrOfferStartDate, lstrOfferEndDate, lstrCurrency);
			m_robotOfferList.Add (loOfferData);
		}

		// With the sale switched off, the list still loads, but nothing is selected and the valid
		// flag keeps its value.
		if (!OnlineFeatures.IsRobotPackSaleEnabled)
			return;

		OfferData loTempData = null;
		// select the offer for player country code
		loTempData = m_robotOfferList.Find (d => {
			return d.CountryCurrencyCode == IAPManager.Instance.GetCurrencyCode();
		});

		if (loTempData != null) {
			// The range is inclusive at both ends. Date-only values parse to midnight and today is
			// taken at midnight, so an offer still qualifies through the whole of its end day.
			if (DateTime.Now.Date >= loTempData.OfferStartDate) {
				if (DateTime.Now.Date <= loTempData.OfferEndDate) {
					SelectedRobotOfferData = loTempData;
					m_isRobotOfferValid = true;
					return;
				}
			}
		}

		// if no offer data set, select the offer for all country
		for (int i=0; i<m_robotOfferList.Count; i++) {
			if (m_robotOfferList[i].CountryCurrencyCode == "ALL") {
				if (DateTime.Now.Date >= m_robotOfferList[i].OfferStartDate) {
					if (DateTime.Now.Date <= m_robotOfferList[i].OfferEndDate) {
						SelectedRobotOfferData = m_robotOfferList[i];
						m_isRobotOfferValid = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Same steps as the robot reader, reading the gem list and gated by IsGemSaleEnabled. The
	/// constructor runs it.
	/// </summary>
	private void ReadGemOfferTextFile ()
	{
		m_gemOfferList = new List<OfferData> ();
		
		TextAsset loData = (TextAsset)Resources.Load ("data/gem_offer_list");
		string[] loEachLine = loData.text.Split ('\n');
		
		foreach (var item in loEachLine) {
			if (item.Trim ().Contains ("#") ||
			    string.IsNullOrEmpty (item.Trim ())) {
				continue;
			}
			
			string[] sData = item.Split (',');
			string lstrOfferName = sData [0].Trim ();
			string lstrOfferStartDate = sData [1].Trim ();
			string lstrOfferEndDate = sData [2].Trim ();
			string lstrCurrency = sData [3].Trim ();
			
			OfferData loOfferData = new OfferData (lstrOfferName, lstrOfferStartDate, lstrOfferEndDate, lstrCurrency);
			m_gemOfferList.Add (loOfferData);
		}

		if (!OnlineFeatures.IsGemSaleEnabled)
			return;

		OfferData loTempData = null;
		// select the offer for player country code
		loTempData = m_gemOfferList.Find (d => {
			return d.CountryCurrencyCode == IAPManager.Instance.GetCurrencyCode();
		});

		if (loTempData != null) {
			if (DateTime.Now.Date >= loTempData.OfferStartDate) {
				if (DateTime.Now.Date <= loTempData.OfferEndDate) {
					SelectedGemOfferData = loTempData;
					m_isGemOfferValid = true;
					return;
				}
			}
		}

		// if no offer data set, select the offer for all country
		for (int i=0; i<m_gemOfferList.Count; i++) {
			if (m_gemOfferList[i].CountryCurrencyCode == "ALL") {
				if (DateTime.Now.Date >= m_gemOfferList[i].OfferStartDate) {
					if (DateTime.Now.Date <= m_gemOfferList[i].OfferEndDate) {
						SelectedGemOfferData = m_gemOfferList[i];
						m_isGemOfferValid = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Same steps again for the gold list, gated by IsGoldSaleEnabled.
	/// </summary>
	private void ReadGoldOfferTextFile ()
	{
		m_goldOfferList = new List<OfferData> ();
		
		TextAsset loData = (TextAsset)Resources.Load ("data/gold_offer_list");
		string[] loEachLine = loData.text.Split ('\n');
		
		foreach (var item in loEachLine) {
			if (item.Trim ().Contains ("#") ||
			    string.IsNullOrEmpty (item.Trim ())) {
				continue;
			}
			
			string[] sData = item.Split (',');
			string lstrOfferName = sData [0].Trim ();
			string lstrOfferStartDate = sData [1].Trim ();
			string lstrOfferEndDate = sData [2].Trim ();
			string lstrCurrency = sData [3].Trim ();
			
			OfferData loOfferData = new OfferData (lstrOfferName, lstrOfferStartDate, lstrOfferEndDate, lstrCurrency);
			m_goldOfferList.Add (loOfferData);
		}

		if (!OnlineFeatures.IsGoldSaleEnabled)
			return;

		OfferData loTempData = null;
		// select the offer for player country code
		loTempData = m_goldOfferList.Find (d => {
			return d.CountryCurrencyCode == IAPManager.Instance.GetCurrencyCode();
		});

		if (loTempData != null) {
			if (DateTime.Now.Date >= loTempData.OfferStartDate) {
				if (DateTime.Now.Date <= loTempData.OfferEndDate) {
					SelectedGoldOfferData = loTempData;
					m_isGoldOfferValid = true;
					return;
				}
			}
		}

		// if no offer data set, select the offer for all country
		for (int i=0; i<m_goldOfferList.Count; i++) {
			if (m_goldOfferList[i].CountryCurrencyCode == "ALL") {
				if (DateTime.Now.Date >= m_goldOfferList[i].OfferStartDate) {
					if (DateTime.Now.Date <= m_goldOfferList[i].OfferEndDate) {
						SelectedGoldOfferData = m_goldOfferList[i];
						m_isGoldOfferValid = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Created on first Instance access, which is when the offer files are read and today's offers
	/// chosen. The values OnlineFeatures and IAPManager hold at that moment decide the selection,
	/// and later changes do not rerun it.
	/// </summary>
	private static IAPOfferManager m_instance;
	public static IAPOfferManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new IAPOfferManager ();
			}
			return m_instance;
		}
	}

	public List<OfferData> RobotOfferList {
		get {
			return m_robotOfferList;
		}
	}

	/// <summary>
	/// Null until a reader selects a robot offer.
	/// </summary>
	public OfferData SelectedRobotOfferData {
		get;
		set;
	}

	public List<OfferData> GemOfferList {
		get {
			return m_gemOfferList;
		}
	}

	public OfferData SelectedGemOfferData {
		get;
		set;
	}

	public List<OfferData> GoldOfferList {
		get {
			return m_goldOfferList;
		}
	}

	public OfferData SelectedGoldOfferData {
		get;
		set;
	}

	/// <summary>
	/// Has a setter, so other code can switch an offer off after it has been selected.
	/// </summary>
	public bool IsRobotOfferValidToday {
		get {
			return m_isRobotOfferValid;
		}

		set {
			m_isRobotOfferValid = value;
		}
	}

	public bool IsGemOfferValidToday {
		get {
			return m_isGemOfferValid;
		}

		set {
			m_isGemOfferValid = value;
		}
	}

	public bool IsGoldOfferValidToday {
		get {
			return m_isGoldOfferValid;
		}
		
		set {
			m_isGoldOfferValid = value;
		}
	}

	/// <summary>
	/// Adds one day so the result is the midnight that ends the last offer day, matching the
	/// readers' inclusive check. It throws if no robot offer was selected.
	/// </summary>
	public DateTime GetRobotOfferEndDateTime ()
	{
		return SelectedRobotOfferData.OfferEndDate.AddDays (1);
	}

	public DateTime GetGemOfferEndDateTime ()
	{
		return SelectedGemOfferData.OfferEndDate.AddDays (1);
	}

	public DateTime GetGoldOfferEndDateTime ()
	{
		return SelectedGoldOfferData.OfferEndDate.AddDays (1);
	}
}

/// <summary>
/// Read-only record of one offer row.
/// </summary>
public class OfferData
{
	private string m_strOfferName;

	private DateTime m_offerStartDate;
	private DateTime m_offerEndDate;

	private string m_strCountryCurrencyCode;

	public OfferData (string offerName, string startDate, string endDate, string currencyCode)
	{
		m_strOfferName = offerName;
		// Parsed with the current culture. An unreadable start date becomes DateTime.MinValue and
		// never blocks an offer. An unreadable end date also becomes MinValue and keeps the offer
		// from ever being selected.
		DateTime.TryParse (startDate, out m_offerStartDate);
		DateTime.TryParse (endDate, out m_offerEndDate);
		m_strCountryCurrencyCode = currencyCode;
	}

	/// <summary>
	/// For callers that already hold DateTime values.
	/// </summary>
	public OfferData (string offerName, DateTime startDate, DateTime endDate, string currencyCode)
	{
		m_strOfferName = offerName;
		m_offerStartDate = startDate;
		m_offerEndDate = endDate;
		m_strCountryCurrencyCode = currencyCode;
	}

	public string OfferName {
		get {
			return m_strOfferName;
		}
	}

	public DateTime OfferStartDate {
		get {
			return m_offerStartDate;
		}
	}

	public DateTime OfferEndDate {
		get {
			return m_offerEndDate;
		}
	}

	public string CountryCurrencyCode {
		get {
			return m_strCountryCurrencyCode;
		}
	}
}
