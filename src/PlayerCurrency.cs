/*
 * Keeps the player's gems, gold and social currency in one singleton, created on first access to
 * Instance. Balances load from CustomPlayerPref, with defaults of 10 gems, 50000 gold and 0 social
 * currency. Every add or subtract writes the new balance back immediately, and a subtract refuses
 * any amount larger than the current balance.
 */
using UnityEngine;

public class PlayerCurrency 
{
    private const string Key_BalanceGems = "BalanceGems";
    private const string Key_BalanceGold = "BalanceGold";
    private const string Key_BalanceSC = "BalanceSocialCurrency";
	

    private GameCurrency m_playerCurrencyBalance;
    private static PlayerCurrency m_instance = null;
    
    /// <summary>
    /// The constructor is private, so Instance is the only way to get an object. Stored balances
    /// take precedence over the defaults.
    /// </summary>
    private PlayerCurrency()
    {
        int gems = CustomPlayerPref.GetInt(Key_BalanceGems, 10);
        
        int gold = CustomPlayerPref.GetInt(Key_BalanceGold, 50000);// Initial Gold

        int socialCurrency = CustomPlayerPref.GetInt(Key_BalanceSC, 0);
        
        m_playerCurrencyBalance = new GameCurrency(gems, gold, socialCurrency);
    }

    public static PlayerCurrency Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PlayerCurrency();
            }
            
            return m_instance;
        }
    }

    public int Gems
    {
        get { return m_playerCurrencyBalance.Gems; }
    }

    public int Gold
    {
        get { return m_playerCurrencyBalance.Gold; }
    }

    public int SocialCurrency
    {
        get { return m_playerCurrencyBalance.SocialCurrency; }
    }

    /// <summary>
    /// There is no sign check: a negative val lowers the balance, and a large enough one takes it
    /// below zero.
    /// </summary>
    public void AddGems(int val)
    {
        m_playerCurrencyBalance.Gems = m_playerCurrencyBalance.Gems + val;
        CustomPlayerPref.SetInt(Key_BalanceGems, m_playerCurrencyBalance.Gems);
    }

    public void AddGold(int val)
    {
        m_playerCurrencyBalance.Gold = m_playerCurrencyBalance.Gold + val;
        CustomPlayerPref.SetInt(Key_BalanceGold, m_playerCurrencyBalance.Gold);

        // Also adds val to AchievementManager's EarnGoldCount, negative values included; the gem
        // and social currency methods do not.
        AchievementManager.Instance.EarnGoldCount += val;
    }

    public void AddSocialCurrency(int val)
    {
        m_playerCurrencyBalance.SocialCurrency = m_playerCurrencyBalance.SocialCurrency + val;
        CustomPlayerPref.SetInt(Key_BalanceSC, m_playerCurrencyBalance.SocialCurrency);
    }

    public bool SubtractGems(int val)
    {
        // Succeeds only when the balance covers val. For example, with 10 gems and val 12 it
        // returns false and changes nothing. A negative val always passes and raises the balance.
        if (m_playerCurrencyBalance.Gems >= val)
        {
            m_playerCurrencyBalance.Gems = m_playerCurrencyBalance.Gems - val;
            CustomPlayerPref.SetInt(Key_BalanceGems, m_playerCurrencyBalance.Gems);
            return true;
        }
        return false;
    }

    public bool SubtractGold(int val)
    {
        if (m_playerCurrencyBalance.Gold >= val)
        {
            m_playerCurrencyBalance.Gold = m_playerCurrencyBalance.Gold - val;
            CustomPlayerPref.SetInt(Key_BalanceGold, m_playerCurrencyBalance.Gold);
            return true;
        }
        return false;
    }

    public bool SubtractSocialCurrency(int val)
    {
        if (m_playerCurrencyBalance.SocialCurrency >= val)
        {
            m_playerCurrencyBalance.SocialCurrency = m_playerCurrencyBalance.SocialCurrency - val;
            CustomPlayerPref.SetInt(Key_BalanceSC, m_playerCurrencyBalance.SocialCurrency);
            return true;
        }
        return false;
    }

}
