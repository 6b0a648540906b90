/*
 * Tracks the player's support cards. It holds the catalogue read from a text resource, the owned
 * cards, and two queues of bought cards: one waiting for delivery time and one delivered but not
 * yet activated. Owned cards and both queues are mirrored to CustomPlayerPref as a count key plus
 * indexed name keys. BuySupportCard puts a card in the in-progress queue,
 * CompleteInProgressSupportCards moves it to the completed queue once its stored delivery tick has
 * passed, and ActivateCard moves it to owned. DeliverCard and OwnCardInRealMoney add to owned
 * directly. The lazily built single instance loads all of this in its constructor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SupportCardManager
{
    /// <summary>
    /// Owned cards persist as OwnedCardCount plus OwnedCardItem0, OwnedCardItem1 and so on, one key
    /// per index.
    /// </summary>
    private const string Key_OwnedCardCount = "OwnedCardCount";
    private const string Key_OwnedCardItem = "OwnedCardItem";

    /// <summary>
    /// Both queues use the same layout of a count key plus indexed keys. The delivery time key is
    /// the exception: its suffix is the card name, not an index.
    /// </summary>
    public const string Key_SupportCardInProgressCount = "SupportCardInProgressCount";
    public const string Key_InProgressSupportCardName = "InProgressSupportCardName_";
    public const string Key_SupportCardDeliveryTime = "SupportCardDeliveryTime_";

    public const string Key_SupportCardProgressCompletedCount = "SupportCardProgressCompletedCount";
    public const string Key_CompletedSupportCardName = "CompletedSupportCardName_";

    private static SupportCardManager m_instance;
    private List<string> m_lstOwnedCards = new List<string>();
    private List<SupportCardData> m_listAllCards = new List<SupportCardData>();
    private List<SupportCardData> m_listFactionCards = new List<SupportCardData>();
    private List<SupportCardData> m_listGenCards = new List<SupportCardData>();

    /// <summary>
    /// Status for each list, read with UNLOCKED as the default and written back by the property
    /// setters under FactionListStatus, GenListStatus and AllListStatus.
    /// </summary>
    private eStatus m_factionListStatus;
    private eStatus m_genListStatus;
    private eStatus m_allListStatus;

    private List<string> m_supportCardInProgressList = new List<string>();
    private List<string> m_supportCardProgressCompletedList = new List<string>();


    /// <summary>
    /// Counts of completed cards not yet activated, split by catalogue list. They stay zero until
    /// CalculateDelieveredCardCount runs.
    /// </summary>
    private int m_factionDelieverdCardCount;
    private int m_allDelieverdCardCount;
    private int m_generationDelieverdCardCount;


    /// <summary>
    /// Private, so only Instance creates it. The catalogue is loaded here before any card details
    /// can be looked up.
    /// </summary>
    private SupportCardManager()
    {
        LoadOwnedCards();
        MakeAllList();

        m_factionListStatus = (eStatus)CustomPlayerPref.GetInt("FactionListStatus", (int)eStatus.UNLOCKED);
        m_genListStatus     = (eStatus)CustomPlayerPref.GetInt("GenListStatus", (int)eStatus.UNLOCKED);
        m_allListStatus     = (eStatus)CustomPlayerPref.GetInt("AllListStatus", (int)eStatus.UNLOCKED);
        
        // Reads indexes 0 to count-1 and skips empty names, so a missing key shortens the list
        // instead of adding a blank entry.
        int inprogressCount = CustomPlayerPref.GetInt(Key_SupportCardInProgressCount, 0);
        for (int i = 0; i < inprogressCount; i++)
        {
            string cardName = CustomPlayerPref.GetString(Key_InProgressSupportCardName + i, string.Empty);
            if(!string.IsNullOrEmpty(cardName))
            {
                m_supportCardInProgressList.Add(cardName);
            }
        }

        int completedCount = CustomPlayerPref.GetInt(Key_SupportCardProgressCompletedCount, 0);
        for (int i = 0; i < completedCount; i++)
        {
            string cardName = CustomPlayerPref.GetString(Key_CompletedSupportCardName + i, string.Empty);
            if (!string.IsNullOrEmpty(cardName))
            {
                m_supportCardProgressCompletedList.Add(cardName);
            }
        }

    }

    void LoadOwnedCards()
    {

        // A count of 3 reads OwnedCardItem0 to OwnedCardItem2. Empty values are dropped, so the
        // list can end up shorter than the stored count.
        int iCardCount = CustomPlayerPref.GetInt(Key_OwnedCardCount, 0);

        for (int i = 0; i < iCardCount; i++)
        {
            string strCardItem = Key_OwnedCardItem + i;
            string cardName = CustomPlayerPref.GetString(strCardItem, string.Empty);
            if (cardName != string.Empty)
            {
                m_lstOwnedCards.Add(cardName);
            }
        }
    }

    /// <summary>
    /// Created on first access; every later access returns the same object.
    /// </summary>
    public static SupportCardManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SupportCardManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<string> OwnedCards
    {
        get
        {
            return m_lstOwnedCards;
        }
    }

    public string SelectedSupportCard
    {
        get;
        set;
    }

    public List<SupportCardData> AllCards
    {
        get { return m_listAllCards; }
    }

    public List<SupportCardData> GenCards
    {
        get { return m_listGenCards; }
    }

    public List<SupportCardData> FactionCards
    {
        get { return m_listFactionCards; }
    }

    public eStatus FactionListStatus
    {
        get { return m_factionListStatus; }
        set
        {
            m_factionListStatus = value;
            CustomPlayerPref.SetInt("FactionListStatus", (int)m_factionListStatus);
        }
    }

    public eStatus GenListStatus
    {
        get { return m_genListStatus; }
        set
        {
            m_genListStatus = value;
            CustomPlayerPref.SetInt("GenListStatus", (int)m_genListStatus);
        }
    }

    public eStatus AllListStatus
    {
        get { return m_allListStatus; }
        set
        {
            m_allListStatus = value;
            CustomPlayerPref.SetInt("AllListStatus", (int)m_allListStatus);
        }
    }

    /// <summary>
    /// True while any delivered card is still waiting in the completed queue for ActivateCard.
    /// </summary>
    public bool IsAnyCardActivationPending
    {
        get { return m_supportCardProgressCompletedList.Count > 0;}

    }

    public int FactionDelieverdCardCount
    {
        get { return m_factionDelieverdCardCount; }
    }

    public int GenerationDeliveredCardCount
    {
        get { return m_generationDelieverdCardCount; }
    }

    public int AllDeliveredCardCount
    {
        get { return m_allDelieverdCardCount; }
    }

    public List<string> SupportCardProgressCompletedList
    {
        get { return m_supportCardProgressCompletedList; }
    }

    /// <summary>
    /// Removes the card, deletes its delivery time key, then compacts the stored queue: the key at
    /// the old last index is deleted and indexes 0 to Count-1 are rewritten. Removing B from
    /// [A,B,C] deletes index 2, then writes A at 0 and C at 1.
    /// </summary>
    private void RemoveItemFromInProgressList(string cardName)
    {
        m_supportCardInProgressList.Remove(cardName);

        CustomPlayerPref.DeleteKey(Key_SupportCardDeliveryTime + cardName);
        CustomPlayerPref.DeleteKey(Key_InProgressSupportCardName + m_supportCardInProgressList.Count);
        CustomPlayerPref.SetInt(Key_SupportCardInProgressCount, m_supportCardInProgressList.Count);
        for (int i = 0; i < m_supportCardInProgressList.Count; i++)
        {
            CustomPlayerPref.SetString(Key_InProgressSupportCardName + i, m_supportCardInProgressList[i]);
        }

    }

    /// <summary>
    /// Compacts the stored queue the same way as the in-progress queue. It then decrements the one
    /// counter that CalculateDelieveredCardCount would have incremented for this card, checking
    /// faction, then generation, then all.
    /// </summary>
    private void RemoveItemFromCompletedList(string cardName)
    {
        m_supportCardProgressCompletedList.Remove(cardName);

        CustomPlayerPref.DeleteKey(Key_CompletedSupportCardName + m_supportCardProgressCompletedList.Count);
        CustomPlayerPref.SetInt(Key_SupportCardProgressCompletedCount, m_supportCardProgressCompletedList.Count);
        for (int i = 0; i < m_supportCardProgressCompletedList.Count; i++)
        {
            CustomPlayerPref.SetString(Key_CompletedSupportCardName + i, m_supportCardProgressCompletedList[i]);
        }

        if(IsCardFromFactionList(cardName))
        {
            m_factionDelieverdCardCount--;
        }
        else if(IsCardFromGenerationList(cardName))
        {
            m_generationDelieverdCardCount--;
        }
        else if(IsCardFromAllList(cardName))
        {
            m_allDelieverdCardCount--;;
        }

    }

    public bool IsCardInProgressList(string cardName)
    {
        if (m_supportCardInProgressList.Contains(cardName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The delivery time is stored as DateTime ticks in a string. A missing key gives tick 0, the
    /// earliest DateTime.
    /// </summary>
    public DateTime SupportCardDeliveryTime(string cardName)
    {
        DateTime supportCardDeliveryTime = new DateTime(Convert.ToInt64(CustomPlayerPref.GetString(Key_SupportCardDeliveryTime + cardName, "0")));
        return supportCardDeliveryTime;
    }

    public bool IsCardInCompletedList(string cardName)
    {
        if (m_supportCardProgressCompletedList.Contains(cardName))
        {
            return true;
        }
        return false;
    }


    public bool ContainsCard(string cardName)
    {
        return m_lstOwnedCards.Contains(cardName);
    }

    /// <summary>
    /// Moves each card whose stored delivery tick is at or before now from the in-progress queue to
    /// the completed queue and saves both queues. A card with no stored time reads as tick 0, so it
    /// is always due.
    /// </summary>
    public void CompleteInProgressSupportCards()
    {
        for (int i = 0; i < m_supportCardInProgressList.Count; i++)
        {
            string cardName = m_supportCardInProgressList[i];

            if (!string.IsNullOrEmpty(cardName))
            {
                long deliveryTime = Convert.ToInt64(CustomPlayerPref.GetString(Key_SupportCardDeliveryTime + cardName, "0"));

                if (DateTime.Now.Ticks >= deliveryTime)
                {

                    if (m_supportCardInProgressList.Contains(cardName))
                    {
                        RemoveItemFromInProgressList(cardName);
                        // Removal shifts the next card into slot i, so stepping back keeps that
                        // card from being skipped.
                        i--;
                    }

                    // Add to completed list
                    if (!m_supportCardProgressCompletedList.Contains(cardName))
                    {
                        // The name is written at the index equal to the count before the add,
                        // which is the next free slot.
                        CustomPlayerPref.SetString(Key_CompletedSupportCardName + m_supportCardProgressCompletedList.Count, cardName);
                        m_supportCardProgressCompletedList.Add(cardName);
                        CustomPlayerPref.SetInt(Key_SupportCardProgressCompletedCount, m_supportCardProgressCompletedList.Count);
                    }

                }

            }

        }
    }

    /// <summary>
    /// Puts the card straight into the owned list and drops it from the in-progress queue, skipping
    /// the completed queue. A null or empty name does nothing.
    /// </summary>
    public void DeliverCard(string cardName)
    {
        if(string.IsNullOrEmpty(cardName))
        {
            return;
        }

        CustomLocalNotificationManager.RemoveNotification("support_card_delivering");

        // Add to owned list only once
        if (!m_lstOwnedCards.Contains(cardName))
        {
            // The new name goes to the last index and the count is updated, matching the layout
            // LoadOwnedCards reads back.
            m_lstOwnedCards.Add(cardName);
            CustomPlayerPref.SetInt(Key_OwnedCardCount, m_lstOwnedCards.Count);
   
            int cardNewIndex = m_lstOwnedCards.Count - 1;
            string cardItem = Key_OwnedCardItem + cardNewIndex;
            CustomPlayerPref.SetString(cardItem, cardName);

            // For an ENERGY card, this updates the selected robot's energy refill time.
            IsEnergyCardBought(cardName);
        }

        // Remove from In-Progress list
        if (m_supportCardInProgressList.Contains(cardName))
        {
            RemoveItemFromInProgressList(cardName);
        }

    }

    /// <summary>
    /// Final step for a delivered card: it adds the card to the owned list if it is absent and
    /// removes it from the completed queue, which also lowers the matching delivered count.
    /// </summary>
    public void ActivateCard(string cardName)
    {

        if (string.IsNullOrEmpty(cardName))
        {
            return;
        }

        // Add to owned list only once
        if (!m_lstOwnedCards.Contains(cardName))
        {
            m_lstOwnedCards.Add(cardName);
            CustomPlayerPref.SetInt(Key_OwnedCardCount, m_lstOwnedCards.Count);

            int cardNewIndex = m_lstOwnedCards.Count - 1;
            string cardItem = Key_OwnedCardItem + cardNewIndex;
            CustomPlayerPref.SetString(cardItem, cardName);

            IsEnergyCardBought(cardName);
        }

        // Remove from Completed list
        if (m_supportCardProgressCompletedList.Contains(cardName))
        {
            RemoveItemFromCompletedList(cardName);
        }

    }

    /// <summary>
    /// Appends the card to the in-progress queue and stores its delivery time as ticks: now plus
    /// the catalogue DelieveryTime in seconds. A value of 3600 bought at 10:00 is delivered at
    /// 11:00.
    /// </summary>
    public DateTime BuySupportCard(string cardName)
    {
        SupportCardData cardStat = GetCardDetails(cardName);
        DateTime deliveryTime = DateTime.Now.AddSeconds(cardStat.DelieveryTime) ;

        CustomPlayerPref.SetString(Key_InProgressSupportCardName + m_supportCardInProgressList.Count, cardName);
        m_supportCardInProgressList.Add(cardName);
        CustomPlayerPref.SetInt(Key_SupportCardInProgressCount, m_supportCardInProgressList.Count);
        CustomPlayerPref.SetString(Key_SupportCardDeliveryTime + cardName, deliveryTime.Ticks.ToString());

        return deliveryTime;
    }

    /// <summary>
    /// Adds the card to the owned list without touching either queue.
    /// </summary>
    public void OwnCardInRealMoney(string cardName)
    {
        // Add to owned list only once
        if (!m_lstOwnedCards.Contains(cardName))
        {
            m_lstOwnedCards.Add(cardName);
            CustomPlayerPref.SetInt(Key_OwnedCardCount, m_lstOwnedCards.Count);

            int cardNewIndex = m_lstOwnedCards.Count - 1;
            string cardItem = Key_OwnedCardItem + cardNewIndex;
            CustomPlayerPref.SetString(cardItem, cardName);

            IsEnergyCardBought(cardName);
         }

        
    }


    /// <summary>
    /// Rebuilds the three counters from the completed queue. A card found in several lists counts
    /// only in the first match, checked in the order faction, generation, all.
    /// </summary>
    public void CalculateDelieveredCardCount()
    {
        m_factionDelieverdCardCount = 0;
        m_generationDelieverdCardCount = 0;
        m_allDelieverdCardCount = 0;

        for (int j = 0; j < m_supportCardProgressCompletedList.Count; j++)
        {
            string strCardName = m_supportCardProgressCompletedList[j];

            if (IsCardFromFactionList(strCardName))
            {
                m_factionDelieverdCardCount++;
            }
            else if (IsCardFromGenerationList(strCardName))
            {
                m_generationDelieverdCardCount++;
            }
            else if (IsCardFromAllList(strCardName))
            {
                m_allDelieverdCardCount++;
            }

        }
    }

    private void MakeAllList()
    {
        // Each data line has these comma-separated fields: 0 list type (all, faction or
        // generation), 1 subtype within that list, 2 category, 3 card name, 4 value, 5 cost, 6
        // gems, 7 display order, 8 unlock level, 9 delivery seconds.
        TextAsset textdata = (TextAsset)Resources.Load("data/supportcard");
        string[] lines = textdata.text.Split("\n"[0]);
        
        int cost = 0;
        int gem = 0;

        foreach (string line in lines)
        {
            // Skips blank lines and any line containing # anywhere.
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
            {
                continue;
            }
            
            string[] row = line.Split(","[0]);

            SupportCardData data = new SupportCardData(row[3].Trim());
            // Enum names are upper-cased before parsing, so the file may use any case. A name with
            // no match makes Enum.Parse throw.
            data.CardCatergory = (eCardCategory)Enum.Parse(typeof(eCardCategory), row[2].ToUpper());
            data.CardValue = float.Parse(row[4], System.Globalization.CultureInfo.InvariantCulture);
            cost = int.Parse(row[5]);
            gem = int.Parse(row[6]);
            data.CardOrder = int.Parse(row[7]);
            data.UnlockLevel = int.Parse(row[8]);
            data.DelieveryTime = int.Parse(row[9]); //in sec

            data.CardPrice = new GameCurrency(gem, cost);

            // Cards with an unlock level of 1 or below start UNLOCKED. Others keep
            // SupportCardData's own initial status.
            if(data.UnlockLevel <= 1)
            {
                data.CardStatus = eStatus.UNLOCKED;
            }

            // A row with any other list type is parsed but added to no list.
            if (row[0] == "all")
            {
                data.CardAll = (eAllType)Enum.Parse(typeof(eAllType), row[1].ToUpper());
                m_listAllCards.Add(data);
            }
            else if (row[0] == "faction")
            {
                data.CardFaction = (eFactionType)Enum.Parse(typeof(eFactionType), row[1].ToUpper());
                m_listFactionCards.Add(data);
            }
            else if (row[0] == "generation")
            {
                data.CardGeneration = (eGenerationType)Enum.Parse(typeof(eGenerationType), row[1].ToUpper());
                m_listGenCards.Add(data);
            }
        }  


        // Each list is sorted by CardOrder, ascending.
        m_listAllCards.Sort(delegate(SupportCardData c1, SupportCardData c2) { return c1.CardOrder.CompareTo(c2.CardOrder); });
        m_listFactionCards.Sort(delegate (SupportCardData c1, SupportCardData c2) { return c1.CardOrder.CompareTo(c2.CardOrder); });
        m_listGenCards.Sort(delegate (SupportCardData c1, SupportCardData c2) { return c1.CardOrder.CompareTo(c2.CardOrder); });
    }

    /// <summary>
    /// Returns the seconds left until delivery, which are negative once the time has passed. The
    /// int cast truncates toward zero.
    /// </summary>
    public int GetCardDeliveryDiffDuration(string cardName)
    {
        System.DateTime deliveryTime = SupportCardDeliveryTime(cardName);
        int iSeconds =(int)(deliveryTime - DateTime.Now).TotalSeconds;
        return iSeconds;
    }

    /// <summary>
    /// Reports only the first queued card, or an empty string when the queue is empty.
    /// </summary>
    public string GetUnderDeliverySupportCard()
    {
        if(m_supportCardInProgressList.Count > 0)
        {
        return m_supportCardInProgressList[0];
        }
        return String.Empty;
    }

    public string GetDeliveredSupportCard()
    {
        if (m_supportCardProgressCompletedList.Count > 0)
        {
            return m_supportCardProgressCompletedList[0];
        }
        return String.Empty;
    }

    public void IsEnergyCardBought(string cardName)
    {
        SupportCardData cardStat = GetCardDetails(cardName);
        if (cardStat.CardCatergory == eCardCategory.ENERGY)
        {
            UserData.Instance.SelectedRobot.RobotEnergy.ChangeEnergyRefillTime(UserData.Instance.SelectedRobotName);
        }

    }

    /// <summary>
    /// Searches the all list, then faction, then generation, and returns null when no list holds
    /// the name.
    /// </summary>
    public SupportCardData GetCardDetails(string _cardName)
    {
        for (int i = 0; i < AllCards.Count; i++)
        {
            if (AllCards[i].CardName.Equals(_cardName))
                return AllCards[i];
        }

        for (int j = 0; j < FactionCards.Count; j++)
        {
            if (FactionCards[j].CardName.Equals(_cardName))
                return FactionCards[j];
        }

        for (int k = 0; k < GenCards.Count; k++)
        {
            if (GenCards[k].CardName.Equals(_cardName))
                return GenCards[k];
        }

        return null;
    }

    public bool IsCardFromFactionList(string _cardName)
    {
        for (int j = 0; j < FactionCards.Count; j++)
        {
            if (FactionCards[j].CardName.Equals(_cardName))
                return true;
        }

        return false;

    }

    public bool IsCardFromGenerationList(string _cardName)
    {
        for (int k = 0; k < GenCards.Count; k++)
        {
            if (GenCards[k].CardName.Equals(_cardName))
                return true;
        }

        return false;
    }

    public bool IsCardFromAllList(string _cardName)
    {
        for (int j = 0; j < AllCards.Count; j++)
        {
            if (AllCards[j].CardName.Equals(_cardName))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sums the CardValue of owned cards in the given category that apply to the robot, then
    /// divides by 100. A generation or faction card applies when the robot's text equals the enum
    /// name; an all-type card always applies. Two applying cards worth 5 and 10 give 0.15.
    /// </summary>
    public float GetAllCardsBonus(string robotName, eCardCategory cardCategory)
    {
        float cardOffset = 0.0f;
        RobotInfo ri = null;
        if (robotName != string.Empty)
        {
            ri = new RobotInfo(robotName);
        }

        

        for (int i = 0; i < m_lstOwnedCards.Count; i++)
        {
            SupportCardData cardStat = GetCardDetails(m_lstOwnedCards[i]);
            if (cardStat.CardCatergory == cardCategory)
            {
                if (cardStat.CardGeneration != eGenerationType.NONE)
                {
                    if (ri.Generation == cardStat.CardGeneration.ToString())
                    {
                        cardOffset += cardStat.CardValue;
                    }
                    
                }
                else if (cardStat.CardFaction != eFactionType.NONE)
                {
                    if (ri.Faction == cardStat.CardFaction.ToString())
                    {
                        cardOffset += cardStat.CardValue;
                    }
                    
                }
                else if (cardStat.CardAll != eAllType.NONE)
                {
                    cardOffset += cardStat.CardValue;
                }


            }
        }

        return cardOffset = cardOffset / 100.0f;
    }


    /// <summary>
    /// Turns each LOCKED card whose unlock level is at or below currentLevel into NEW, and marks
    /// its list NEW through the setter that saves it. Cards that are already UNLOCKED or NEW are
    /// left unchanged.
    /// </summary>
    public void MakeNewStatusOnUnlock(int currentLevel)
    {
        
        //Faction
        foreach(SupportCardData card in m_listFactionCards)
        {
            if(card.UnlockLevel <= currentLevel && card.CardStatus == eStatus.LOCKED)
            {
                card.CardStatus = eStatus.NEW;
                FactionListStatus = eStatus.NEW;
            }
        }

        //Generation
        foreach (SupportCardData card in m_listGenCards)
        {
            if (card.UnlockLevel <= currentLevel && card.CardStatus == eStatus.LOCKED)
            {
                card.CardStatus = eStatus.NEW;
                GenListStatus = eStatus.NEW;
            }
        }

        //All
        foreach (SupportCardData card in m_listAllCards)
        {
            if (card.UnlockLevel <= currentLevel && card.CardStatus == eStatus.LOCKED)
            {
                card.CardStatus = eStatus.NEW;
                AllListStatus = eStatus.NEW;
            }
        }
    }

}
