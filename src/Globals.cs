/*
 * Holds game-wide state as static members of one class: fixed strings and reward multipliers,
 * per-fight values such as category, result and difficulty, the shared player and opponent squad
 * lists, and audio, ad and control settings. Settings backed by CustomPlayerPref re-read storage
 * on each get and write through on each set, so their static fields only hold the last value seen.
 * Plain fields such as FightTime and IsLDDevice live only for the session. Init loads the stored
 * control type into m_controlType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Globals
{
	private const string Key_totalUpgradeCount = "TotalUpgradeCount";

	public const string GemSymbol = "‰ ";

	public const string GoldSymbol = "∞ ";

	public const string GEM_PREFIX = GemSymbol;

	public const string GOLD_PREFIX = GoldSymbol;

	public const string MENU_MAP_SCREEN = "MapScreen";

	public const string NewItem = "‡ ";

	public const string ResearchSymbol = "~";

	public const string RatingSymbol = "†";

	public const string HideMenuLayerName = "HideGUI";

	public const string ShowMenuLayerName = "GUI";

	public const string RobotShopLayerName = "RobotShop";

	public const string RobotInfoLayerName = "MyRobotInfo";

	public const string OpponentRobotInfoLayerName = "OpponentInfo";

	public const string DynamicRobotLayerName = "DynamicRobot";

	private const string key_MusicSetting = "Music";

	private const string key_SfxSetting = "SFX";

	private const string key_MusicVolume = "_kMusicVolume";

	public const float ExhibitionFightLoseGoldReward = 0.75f;

	public const float ExhibitionFightWinGoldReward = 3f;

	public const float QuickFightLoseGoldReward = 0.05f;

	public const float QuickFightWinGoldReward = 0.3f;

	public const float QuickFightRobotStats = 0.7f;

	public const string AppStoreID = "YOUR_APP_STORE_ID";

	public const string GooglePlayPackageName = "com.melbevia.ironkill";

	private static AIParam m_aiParam;

	public static bool isProductionBuild = false;

	public static bool isAppGenuine = true;

	public static Color ResearchBonusColor = new Color(0.9f, 0.44f, 0f, 1f);

	public static int SelectedRestrictionFight = 0;

	public static eFightCategory FightCategory = eFightCategory.NONE;

	public static eFightResult FightResult = eFightResult.NONE;

	public static eDifficulty FightDifficuty = eDifficulty.EASY;

	public static bool DoOpenNextFight = false;

	public static bool CaptureScreenShot = false;

	public static bool IsLevelRequiredWarningShown = false;

	public static string QuickFightRobotName = "redsparrow";

	public static int WinStarCount = 0;

	public static int NonLeagueFightWinCount = 0;

	public static int FightCountInSession = 0;

	public static int OnLoseUpdradeBuyResearchAFterCount = 0;

	public static float MusicFadeInDuration_GarageScene = 5f;

	public static float MusicFadeInDuration_FightScene = 6f;

	public static float MusicFadeOutDuration_ExitingFromFightScene = 6f;

	public static float MusicFadeOutDuration_ExitingFromGarageScene = 1.5f;

	public static float MapScreen_MusicVolume = 0.25f;

	public static float Global_MusicVolume = 0.25f;

	public static eGenerationType OpenRobotDrawerGeneration = eGenerationType.G_I;

	/// <summary>
	/// Created once and returned by reference through PlayerSquad, so any change a caller makes to
	/// the list is seen by every other reader; the field itself is never replaced here.
	/// </summary>
	private static List<RobotInfo> m_playerSquad = new List<RobotInfo>();

	private static List<RobotInfo> m_opponentSquad = new List<RobotInfo>();

	private static eToggle m_eMusic = eToggle.ENABLED;

	private static eToggle m_eSFX = eToggle.ENABLED;

	/// <summary>
	/// Copied from Global_MusicVolume when the class initializes, so it starts at 0.25, and
	/// assigning Global_MusicVolume later does not change it. MusicVol uses it as the fallback when
	/// nothing is stored.
	/// </summary>
	private static float m_musicVol = Global_MusicVolume;

	private static float m_sfxVol = 1f;

	private static eFightType m_eFightType = eFightType.ROUND;

	private static float m_fightTime = 30f;

	private static bool m_isLDDevice = true;

	private static int m_iDaysSinceFirstLaunch = 0;

	public static int WatchVideoGemReward = 4;

	public static bool CheatEnabled = true;

	private static eFightControlType m_controlType = eFightControlType.Joystick;

	private static int currentFightCount = 0;

	/// <summary>
	/// The getter re-reads storage on every call and overwrites the cached field, so storage is
	/// what counts. The setter wraps values above 3 back to 1 before saving: setting 3 stores 3,
	/// setting 4 stores 1, and zero or negatives are saved unchanged.
	/// </summary>
	public static int CurrentFightCount
	{
		get
		{
			currentFightCount = CustomPlayerPref.GetInt("_k_currentFightCount", 0);
			return currentFightCount;
		}
		set
		{
			currentFightCount = value;
			if (currentFightCount > 3)
			{
				currentFightCount = 1;
			}
			CustomPlayerPref.SetInt("_k_currentFightCount", currentFightCount);
		}
	}

	public static int DaysSinceFirstLaunch
	{
		get
		{
			return m_iDaysSinceFirstLaunch;
		}
		set
		{
			m_iDaysSinceFirstLaunch = value;
		}
	}

	public static float LastRestrictionFightPositionY
	{
		get;
		set;
	}

	public static float LastPlayedNodePositionY
	{
		get;
		set;
	}

	/// <summary>
	/// Not cached: each get reads storage, giving 0 when nothing is saved, and each set writes
	/// straight through.
	/// </summary>
	public static int TotalUpgradeCount
	{
		get
		{
			return CustomPlayerPref.GetInt("TotalUpgradeCount", 0);
		}
		set
		{
			CustomPlayerPref.SetInt("TotalUpgradeCount", value);
		}
	}

	public static string CurrentBuildVersionNumber
	{
		get;
		set;
	}

	public static string SavedBuildVersionNumber
	{
		get
		{
			return CustomPlayerPref.GetString("SavedBuildVersionNumber", "1.4.86");
		}
		set
		{
			CustomPlayerPref.SetString("SavedBuildVersionNumber", value);
		}
	}

	public static List<RobotInfo> PlayerSquad => m_playerSquad;

	public static List<RobotInfo> OpponentSquad => m_opponentSquad;

	/// <summary>
	/// Built on first access with the AIFile name and the +20/-20 level point values below; the
	/// same instance is returned afterwards, so changes made through it last for the session.
	/// </summary>
	public static AIParam AIParameters
	{
		get
		{
			if (m_aiParam == null)
			{
				m_aiParam = new AIParam();
				m_aiParam.AIFile = "balanced_easy";
				m_aiParam.SmartLevelUpPoints = 20;
				m_aiParam.SmartLevelDownPoints = -20;
			}
			return m_aiParam;
		}
	}

	public static eToggle MusicSetting
	{
		get
		{
			// Storage holds the enum name, with the cached value's name as the fallback;
			// Enum.Parse throws if the stored text is not an eToggle name.
			string @string = CustomPlayerPref.GetString("Music", m_eMusic.ToString());
			m_eMusic = (eToggle)(int)Enum.Parse(typeof(eToggle), @string);
			return m_eMusic;
		}
		set
		{
			m_eMusic = value;
			CustomPlayerPref.SetString("Music", m_eMusic.ToString());
		}
	}

	public static eToggle SFXSetting
	{
		get
		{
			string @string = CustomPlayerPref.GetString("SFX", m_eSFX.ToString());
			m_eSFX = (eToggle)(int)Enum.Parse(typeof(eToggle), @string);
			return m_eSFX;
		}
		set
		{
			m_eSFX = value;
			CustomPlayerPref.SetString("SFX", m_eSFX.ToString());
		}
	}

	public static float MusicVol
	{
		get
		{
			// When music is off this returns 0 without touching m_musicVol or storage, so the
			// saved volume comes back once music is re-enabled; the setter saves even while music
			// is off.
			if (MusicSetting == eToggle.ENABLED)
			{
				m_musicVol = CustomPlayerPref.GetFloat("_kMusicVolume", m_musicVol);
			}
			else
			{
				return 0f;
			}
			return m_musicVol;
		}
		set
		{
			m_musicVol = value;
			CustomPlayerPref.SetFloat("_kMusicVolume", m_musicVol);
		}
	}

	public static float SFXVol
	{
		get
		{
			// No effects volume is stored: each read gives 1 or 0 straight from SFXSetting.
			if (SFXSetting == eToggle.ENABLED)
			{
				m_sfxVol = 1f;
			}
			else
			{
				m_sfxVol = 0f;
			}
			return m_sfxVol;
		}
	}

	public static eFightType FightType
	{
		get
		{
			return m_eFightType;
		}
		set
		{
			m_eFightType = value;
		}
	}

	public static float FightTime
	{
		get
		{
			return m_fightTime;
		}
		set
		{
			m_fightTime = value;
		}
	}

	public static bool IsLDDevice
	{
		get
		{
			return m_isLDDevice;
		}
		set
		{
			m_isLDDevice = value;
		}
	}

	public static eFightControlType FightControlType
	{
		get
		{
			// Returns Joystick whatever m_controlType holds, and the setter saves Joystick
			// whatever value is passed.
			return eFightControlType.Joystick;
		}
		set
		{
			m_controlType = eFightControlType.Joystick;
			CustomPlayerPref.SetString("FightControlType", m_controlType.ToString());
		}
	}

	public static bool IsNonIncentiveAdsDisabled
	{
		get
		{
			// Any nonzero stored value reads as true; the setter writes only 1 or 0.
			if (CustomPlayerPref.GetInt("IsNonIncentiveAdsDisabled", 0) == 0)
			{
				return false;
			}
			return true;
		}
		set
		{
			if (value)
			{
				CustomPlayerPref.SetInt("IsNonIncentiveAdsDisabled", 1);
			}
			else
			{
				CustomPlayerPref.SetInt("IsNonIncentiveAdsDisabled", 0);
			}
		}
	}

	public static bool IsSessionPlayedOffline
	{
		get
		{
			// Uses Unity's PlayerPrefs directly rather than CustomPlayerPref; a missing key reads
			// as 0, so false.
			if (PlayerPrefs.GetInt("IsSessionPlayedOffline") == 0)
			{
				return false;
			}
			return true;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("IsSessionPlayedOffline", 1);
			}
			else
			{
				PlayerPrefs.SetInt("IsSessionPlayedOffline", 0);
			}
		}
	}

	public static void Init()
	{
		// Copies the stored control type into m_controlType, defaulting to Joystick; the stored
		// text must be an eFightControlType name or Enum.Parse throws.
		m_controlType = (eFightControlType)(int)Enum.Parse(typeof(eFightControlType), CustomPlayerPref.GetString("FightControlType", eFightControlType.Joystick.ToString()));
	}
}
