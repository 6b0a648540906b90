/*
 * Tracks a seven-day login reward cycle and a daily count of won fights, and persists both through
 * player prefs. A lazily created singleton loads the saved win count and reward status.
 * CheckForDailyLoginReward loads the day and advances the cycle once the calendar day after the
 * last saved time has begun. GetDailyFightWinBonus runs the same date test before counting a win.
 * GetRandomReward picks a robot, research card or gem reward from the player's tier and what they
 * already own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyRewardManager {
	private static DailyRewardManager m_instance;
	private string KEY_REWARD_DAY = "DailyRewardDay";
	private string KEY_REWARD_GIVEN_STATUS = "DailyRewardGivenStatus";
	private string KEY_DAILY_WIN_FIGHTS_COUNT = "DailyWinFightCounts";
	private string KEY_DAILY_TIME = "DailyWinFightTime";
	/// <summary>
	/// Bonus tiers are kept in ascending fight order, because the constructor takes the last entry
	/// as the largest.
	/// </summary>
	private List<DailyBonus> dailyBonusList = new List<DailyBonus>();
	public const int MaxDailyRewardDays = 7;
	/// <summary>
	/// This defaults to 1 and is only read from storage in CheckForDailyLoginReward, so
	/// DailyRewardDay reports 1 until that runs.
	/// </summary>
	private int m_iDailyRewardDay = 1;
	
	private eRewardGivenStatus m_RewardGivenStatus = eRewardGivenStatus.NO;

	private int m_iDailyWinFightsCount;
	public DailyRewardData DailyRewardDataObject;

	/// <summary>
	/// Fills the bonus table with three tiers: 5 wins for 2 gems, 10 for 5 and 25 for 10.
	/// TotalBonusFights becomes 25, the last tier. The stored reward status falls back to 1 when
	/// nothing is saved.
	/// </summary>
	private DailyRewardManager()
	{
		if (DailyRewardDataObject == null) {
			DailyRewardDataObject = Resources.Load ("data/DailyReward") as DailyRewardData;
		}
		m_iDailyWinFightsCount = PlayerPrefs.GetInt (KEY_DAILY_WIN_FIGHTS_COUNT, 0);
		dailyBonusList.Add (new DailyBonus (5, 2));
		dailyBonusList.Add (new DailyBonus (10, 5));
		dailyBonusList.Add (new DailyBonus (25, 10));
		TotalBonusFights = dailyBonusList [dailyBonusList.Count - 1].Fights;
		m_RewardGivenStatus = (eRewardGivenStatus)(CustomPlayerPref.GetInt(KEY_REWARD_GIVEN_STATUS, 1));
	}

	public static DailyRewardManager Instance
	{
		get {
			if (m_instance == null)
			{
				m_instance = new DailyRewardManager ();    
				
			}	
			return m_instance;
		}
	}

	/// <summary>
	/// The saved time defaults to now, so on first run nextDate is the coming midnight and the day
	/// holds. A failed parse leaves oldDate at DateTime.MinValue, and the day advances at once. For
	/// example, a time saved late yesterday gives today's midnight, so diff is negative and day 7
	/// becomes 8 and wraps to 1. Saving now at the end moves the window forward on every call.
	/// </summary>
	public void CheckForDailyLoginReward()
	{
		DailyRewardDay = CustomPlayerPref.GetInt (KEY_REWARD_DAY, m_iDailyRewardDay);
		var time = CustomPlayerPref.GetString (KEY_DAILY_TIME, DateTime.Now.ToString());
		DateTime oldDate;
		DateTime.TryParse (time, out oldDate);
		DateTime nextDate = oldDate.AddDays (1).Date;
		TimeSpan diff = new TimeSpan ();
		diff = nextDate - DateTime.Now;

		if (diff.TotalSeconds <= 0) {
			DailyRewardDay++;
			if (DailyRewardDay > MaxDailyRewardDays) {
				DailyRewardDay = 1;
			}

			RewardGivenStatus = eRewardGivenStatus.NO;
			DailyWinFightCounts = 0;
		}

		CustomPlayerPref.SetString (KEY_DAILY_TIME, DateTime.Now.ToString ());
	}

	public int DailyRewardDay
	{
		get {
			return m_iDailyRewardDay;
		}
		set {
			m_iDailyRewardDay = value;
            CustomPlayerPref.SetInt (KEY_REWARD_DAY, m_iDailyRewardDay);
		}
	}

	public eRewardGivenStatus RewardGivenStatus
	{
		get {
			return m_RewardGivenStatus;
		}
		set {
			m_RewardGivenStatus = value;
            CustomPlayerPref.SetInt (KEY_REWARD_GIVEN_STATUS, (int)value);
		}
	}

    /// <summary>
    /// Written with PlayerPrefs directly, while the day and status go through CustomPlayerPref.
    /// </summary>
    public int DailyWinFightCounts
    {
        get { return m_iDailyWinFightsCount; }
        set { m_iDailyWinFightsCount = value;
            PlayerPrefs.SetInt(KEY_DAILY_WIN_FIGHTS_COUNT,value); }
    }

   public int TotalBonusFights
    {
        get;
        set;
    }

    public List<DailyBonus> DailyBonusList
    {
        get { return dailyBonusList; }
    }

    /// <summary>
    /// Runs the midnight test first, so a first win on a new day counts from a reset total; then it
    /// counts this win and saves the time. It returns the index of the tier whose fight count
    /// equals the new total exactly: the 5th, 10th and 25th wins return 0, 1 and 2. Any other
    /// count, including those above 25, returns -1. A match also posts an analytics event.
    /// </summary>
    public int GetDailyFightWinBonus()
    {
        var time = CustomPlayerPref.GetString(KEY_DAILY_TIME, DateTime.Now.ToString());
        DateTime oldDate;
        DateTime.TryParse(time, out oldDate);
        DateTime nextDate = oldDate.AddDays(1).Date;
        TimeSpan diff = new TimeSpan();
        diff = nextDate - DateTime.Now;

        if (diff.TotalSeconds <= 0)
        {
            CheckForDailyLoginReward();
        }
        DailyWinFightCounts++;
        CustomPlayerPref.SetString(KEY_DAILY_TIME, DateTime.Now.ToString());
        for (int i = 0; i < dailyBonusList.Count; i++)
        {
            if (dailyBonusList[i].Fights == DailyWinFightCounts)
            {

				Debug.Log("=== daily bonus list = "+dailyBonusList[i].Fights + " daily win = "+DailyWinFightCounts);
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("daily_engagement_bonus_v2", dailyBonusList[i].Fights.ToString(), dailyBonusList[i].BonusGems.ToString(), 0);
                return i;
            }
        }
        return -1;
    }
	
	/// <summary>
	/// The first roll of 1–100 picks the branch: 1–20 gives a robot, 21–50 a research card and
	/// 51–100 gems. A robot or card branch with no unowned entry falls back to 200 gems. The value
	/// is a robot name, a card name or a gem amount as text.
	/// </summary>
	public void GetRandomReward(out eDailyReward rewardType, out string rewardValue)
    {
        rewardType = eDailyReward.GEMS;
        rewardValue = string.Empty;

        int selectVal = UnityEngine.Random.Range(1, 101);
        int lowerlimitvalue = 0;
        if(selectVal <=20)//20
        {
            rewardType = eDailyReward.ROBOT;
            // Range's integer upper bound is exclusive, so this rolls 1–20. A roll of 1–5 draws
            // the first unowned robot of the player's own tier, and 6–20 draws from lower tiers.
            lowerlimitvalue = UnityEngine.Random.Range(1, 21);
            var playerTier = PlayerProgression.Instance.GetPlayerTier;
            if(lowerlimitvalue <=5)//5
            {
                List<string> lowerLimitRobotList =RobotDataReader.Instance.GetNormalRobotsList(playerTier);
                for(int i = 0; i < lowerLimitRobotList.Count; i++)
                {
                    if(!UserData.Instance.OwnedRobots.Contains(lowerLimitRobotList[i]))
                    {
                        rewardValue = lowerLimitRobotList[i];
                        return;
                    }
                }
                rewardType = eDailyReward.GEMS;
                rewardValue = "200";
            }
            else
            {
                List<string> upperLimitRobotList = new List<string>();
                switch(playerTier)
                {
                    case eTierType.TIER_IV:
                        upperLimitRobotList = RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_III);
                        upperLimitRobotList.AddRange(RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_II));
                        upperLimitRobotList.AddRange(RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_I));
                        break;
                    case eTierType.TIER_III:
                        upperLimitRobotList = RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_II);
                        upperLimitRobotList.AddRange(RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_I));
                        break;
                    case eTierType.TIER_II:
                        upperLimitRobotList = RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_I);
                        break;
                    case eTierType.TIER_I:
                        upperLimitRobotList = RobotDataReader.Instance.GetNormalRobotsList(eTierType.TIER_I);
                        break;
                    default:
                        break;
                }
                for (int i = 0; i < upperLimitRobotList.Count; i++)
                {
                    if (!UserData.Instance.OwnedRobots.Contains(upperLimitRobotList[i]))
                    {
                        rewardValue = upperLimitRobotList[i];
                        return;
                    }
                }
                rewardType = eDailyReward.GEMS;
                rewardValue = "200";
            }
        }
        else if (selectVal <= 50)//30
        {
            rewardType = eDailyReward.RESEARCH_CARD;
            // Rolls 1–30. A roll of 1–15 searches generation cards in order, and 16–30 searches
            // all cards followed by faction cards.
            lowerlimitvalue = UnityEngine.Random.Range(1, 31);
            if (lowerlimitvalue <= 15)//15
            {
                for (int i = 0; i < SupportCardManager.Instance.GenCards.Count; i++)
                {
                    if (!SupportCardManager.Instance.OwnedCards.Contains(SupportCardManager.Instance.GenCards[i].CardName))
                    {
                        rewardValue = SupportCardManager.Instance.GenCards[i].CardName;
                        return;
                    }
                }
                rewardType = eDailyReward.GEMS;
                rewardValue = "200";
            }
            else
            {
                List<SupportCardData> upperLimitCheck = SupportCardManager.Instance.AllCards;
                upperLimitCheck.AddRange(SupportCardManager.Instance.FactionCards);
                for (int i = 0; i < upperLimitCheck.Count; i++)
                {
                    if (!SupportCardManager.Instance.OwnedCards.Contains(upperLimitCheck[i].CardName))
                    {
                        rewardValue = upperLimitCheck[i].CardName;
                        return;
                    }
                }
                rewardType = eDailyReward.GEMS;
                rewardValue = "200";
            }
        }
        else//50
        {
            rewardType = eDailyReward.GEMS;
            // Rolls 1–50: 1–35 gives 200, 36–45 gives 500 and 46–50 gives 1000. Across all rolls
            // that is 35%, 10% and 5%.
            lowerlimitvalue = UnityEngine.Random.Range(1, 51);
            if (lowerlimitvalue <= 35)//35
            {
                rewardValue = "200";
            }
            else if(lowerlimitvalue <= 45)//10
            {
                rewardValue = "500";
            }
            else //5
            {
                rewardValue = "1000";
            }
        }
    }
}

/// <summary>
/// Pairs a win-count threshold with its gem bonus, both fixed at construction.
/// </summary>
public class DailyBonus
{
    public DailyBonus(int fights, int gems)
    {
        m_iFights = fights;
        m_iBonusInGems = gems;
    }

    int m_iFights;
    public int Fights
    {
        get { return m_iFights; }
    }

    int m_iBonusInGems;
    public int BonusGems
    {
        get { return m_iBonusInGems; }
    }
}
