/*
 * Holds feature switches and ad probability values as static fields, persisting most of them in
 * CustomPlayerPref. Init copies the stored values into the fields, falling back to the same
 * defaults the field initializers use. Each persisted setter writes the new value straight back,
 * so it survives restarts. Readers such as IAPOfferManager see whatever was loaded or set when
 * they run.
 */
using UnityEngine;

public class OnlineFeatures {

	/// <summary>
	/// Kept only in memory: Init neither loads nor stores it.
	/// </summary>
	private static bool m_isRedeemCodeEnabled;
	private static bool m_isGameSparkEnabled;
	private static bool m_isGameSparkPlayerDataEnabled;
	private static bool m_isGoldSaleEnabled = true;
	private static bool m_isGemSaleEnabled = true;
	private static bool m_isRobotPackSaleEnabled = true;
	private static float m_ChartboostAdProbability = 50.0f;
	private static float m_UnityAdProbability = 50.0f;
	private static float m_ChartboostInterstitialProbability = 100.0f;

	public static void Init()
	{
		// Booleans are stored as the strings bool.ToString produces, "True" or "False".
		// Convert.ToBoolean accepts either case but throws FormatException on any other stored
		// text.
		m_isGoldSaleEnabled = System.Convert.ToBoolean(CustomPlayerPref.GetString ("IsGoldSaleEnabled", "true"));
		m_isGemSaleEnabled = System.Convert.ToBoolean(CustomPlayerPref.GetString ("IsGemSaleEnabled", "true"));
		m_isRobotPackSaleEnabled = System.Convert.ToBoolean(CustomPlayerPref.GetString ("IsRobotPackSaleEnabled", "true"));
		// Floats use the same key names as their properties, with defaults equal to the field
		// initializers.
		m_ChartboostAdProbability = CustomPlayerPref.GetFloat ("ChartboostAdProbability", 50.0f);
		m_UnityAdProbability = CustomPlayerPref.GetFloat ("UnityAdProbability", 50.0f);
		m_ChartboostInterstitialProbability = CustomPlayerPref.GetFloat ("ChartboostInterstitialProbability", 100.0f);
	}

	public static bool IsRedeemCodeEnabled {
		get {
			return m_isRedeemCodeEnabled;
		}
		set {
			m_isRedeemCodeEnabled = value;
		}
	}

	public static bool IsGoldSaleEnabled {
		get {
			return m_isGoldSaleEnabled;
		}
		set {
			m_isGoldSaleEnabled = value;
			// Written on every set, even when the value is unchanged.
			CustomPlayerPref.SetString ("IsGoldSaleEnabled", m_isGoldSaleEnabled.ToString());
		}
	}

	public static bool IsGemSaleEnabled {
		get {
			return m_isGemSaleEnabled;
		}
		set {
			m_isGemSaleEnabled = value;
			CustomPlayerPref.SetString ("IsGemSaleEnabled", m_isGemSaleEnabled.ToString());
		}
	}

	public static bool IsRobotPackSaleEnabled {
		get {
			return m_isRobotPackSaleEnabled;
		}
		set {
			m_isRobotPackSaleEnabled = value;
			CustomPlayerPref.SetString ("IsRobotPackSaleEnabled", m_isRobotPackSaleEnabled.ToString());
		}
	}

	public static float ChartboostAdProbability {
		get {
			return m_ChartboostAdProbability;
		}
		set {
			m_ChartboostAdProbability = value;
			CustomPlayerPref.SetFloat ("ChartboostAdProbability", m_ChartboostAdProbability);
		}
	}

	public static float UnityAdProbability {
		get {
			return m_UnityAdProbability;
		}
		set {
			m_UnityAdProbability = value;
			CustomPlayerPref.SetFloat ("UnityAdProbability", m_UnityAdProbability);
		}
	}

	public static float ChartBoostInterstitialProbability {
		get {
			return m_ChartboostInterstitialProbability;
		}
		set {
			m_ChartboostInterstitialProbability = value;
			CustomPlayerPref.SetFloat ("ChartboostInterstitialProbability", m_ChartboostInterstitialProbability);
		}
	}

}
