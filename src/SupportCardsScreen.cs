/*
 * Lists research cards in three scroll lists, built once in Awake from SupportCardManager; later
 * refreshes only update the status and badges of the cards already listed. ShowScreen picks the
 * tab that holds SelectedCardName. ChangeCardListDelegate shows that tab's list, marks the list as
 * no longer new, and selects a card. SelectCard frames that card, marks it as no longer new, opens
 * SupportCardInfoPopUp and redraws the badges. SelectedCardName is static, so it keeps the choice
 * when the screen is shown again, until the back button clears it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The research (support) card shop: faction, generation and "all" cards in three lists of
/// SupportCardInfo cards. Tapping a card selects it and opens SupportCardInfoPopUp on it.
/// </summary>
public class SupportCardsScreen : MenuBaseScreen, IMenuScreen
{
    /// <summary>
    /// Empty means nothing was chosen, so ShowScreen opens the faction tab and its first card.
    /// </summary>
    public static string SelectedCardName = string.Empty;

    /// <summary>
    /// Returned by BackScreenName; the back button shows this screen.
    /// </summary>
    public string BackScreen = "GarageScreen";

    private UIButton m_backButton;
    private UIRadioBtn m_factionRadioBtn;
    private UIRadioBtn m_generationRadioBtn;
    private UIRadioBtn m_allRadioBtn;
    private GameObject m_factionBadge;
    private GameObject m_generationBadge;
    private GameObject m_allBadge;
    private UIScrollList m_factionScrollList;
    private UIScrollList m_generationScrollList;
    private UIScrollList m_allScrollList;
    private GameObject m_cardContainerPrefab;
    private SupportCardInfoPopUp m_cardInfoPopUp;
    /// <summary>
    /// The card with its frame on; null until a card is first selected.
    /// </summary>
    private SupportCardInfo m_selectedCard;

    public SupportCardInfo SelectedCard
    {
        get { return m_selectedCard; }
    }

    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();

        // The card lists are built only here; UpdateScreen refreshes the cards already listed but
        // does not add or remove any.
        AddCardsToScrollList(SupportCardManager.Instance.FactionCards, m_factionScrollList);
        AddCardsToScrollList(SupportCardManager.Instance.GenCards, m_generationScrollList);
        AddCardsToScrollList(SupportCardManager.Instance.AllCards, m_allScrollList);
    }

    public void GetAllHandler()
    {
        m_backButton = transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
        m_factionRadioBtn = transform.Find("BC/bottom_bar/faction_button").GetComponent<UIRadioBtn>();
        m_generationRadioBtn = transform.Find("BC/bottom_bar/generation_button").GetComponent<UIRadioBtn>();
        m_allRadioBtn = transform.Find("BC/bottom_bar/all_button").GetComponent<UIRadioBtn>();
        m_factionBadge = transform.Find("BC/bottom_bar/faction_button/badge").gameObject;
        m_generationBadge = transform.Find("BC/bottom_bar/generation_button/badge").gameObject;
        m_allBadge = transform.Find("BC/bottom_bar/all_button/badge").gameObject;

        m_factionScrollList = transform.Find("BC/Cards/faction_list").GetComponent<UIScrollList>();
        m_generationScrollList = transform.Find("BC/Cards/generation_list").GetComponent<UIScrollList>();
        m_allScrollList = transform.Find("BC/Cards/all_list").GetComponent<UIScrollList>();

        m_cardContainerPrefab = Resources.Load("menu_prefabs/SupportCardContainer") as GameObject;
        // The info popup is a child of this screen, and HideScreen hides it together with the
        // screen.
        m_cardInfoPopUp = transform.Find("CR/SupportCardInfoPopUp").GetComponent<SupportCardInfoPopUp>();

        m_backButton.SetValueChangedDelegate(BackButtonDelegate);
        m_factionRadioBtn.SetValueChangedDelegate(ChangeCardListDelegate);
        m_generationRadioBtn.SetValueChangedDelegate(ChangeCardListDelegate);
        m_allRadioBtn.SetValueChangedDelegate(ChangeCardListDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    {
        gameObject.SetActive(true);
        UpdateScreen();

        UIRadioBtn tab = m_factionRadioBtn;
        // Generation is checked before "all". A name found in neither list, including an empty
        // name, opens the faction tab.
        if (SupportCardManager.Instance.IsCardFromGenerationList(SelectedCardName))
        {
            tab = m_generationRadioBtn;
        }
        else if (SupportCardManager.Instance.IsCardFromAllList(SelectedCardName))
        {
            tab = m_allRadioBtn;
        }

        // As in the shop, a tab that is already on gets the list change called directly; otherwise
        // setting Value is left to raise the delegate.
        if (tab.Value)
        {
            ChangeCardListDelegate(tab);
        }
        else
        {
            tab.Value = true;
        }
    }

    public bool HideScreen(bool immidiate = false)
    {
        // The popup is hidden first, so it is not left open when the screen comes back.
        m_cardInfoPopUp.HideScreen(immidiate);
        gameObject.SetActive(false);
        return true;
    }

    public void UpdateScreen()
    {
        // Runs before the cards read their status, so the refresh below sees its result.
        SupportCardManager.Instance.CompleteInProgressSupportCards();
        UpdateCardStatus(m_factionScrollList);
        UpdateCardStatus(m_generationScrollList);
        UpdateCardStatus(m_allScrollList);

        if (m_selectedCard != null)
        {
            // The frame is switched on again after the status refresh for the card that is still
            // selected.
            m_selectedCard.EnableFrame(true);
        }
        UpdateBadge();
    }

    public string BackScreenName()
    {
        return BackScreen;
    }

    // New and delivered (waiting for activation) cards get a badge, and so does their tab.
    public void UpdateBadge()
    {
        // Counts are worked out again before the tab badges read them.
        SupportCardManager.Instance.CalculateDelieveredCardCount();

        // A tab badge shows while its list is still NEW or has at least one delivered card.
        m_factionBadge.SetActive(SupportCardManager.Instance.FactionListStatus == eStatus.NEW || SupportCardManager.Instance.FactionDelieverdCardCount > 0);
        m_generationBadge.SetActive(SupportCardManager.Instance.GenListStatus == eStatus.NEW || SupportCardManager.Instance.GenerationDeliveredCardCount > 0);
        m_allBadge.SetActive(SupportCardManager.Instance.AllListStatus == eStatus.NEW || SupportCardManager.Instance.AllDeliveredCardCount > 0);

        UpdateCardBadges(m_factionScrollList);
        UpdateCardBadges(m_generationScrollList);
        UpdateCardBadges(m_allScrollList);
    }

    /// <summary>
    /// Every card becomes a clone of the container prefab, with its SupportCardInfo on the child
    /// named "card" and its button tied to GetSupportCardDelegate.
    /// </summary>
    private void AddCardsToScrollList(List<SupportCardData> cards, UIScrollList scrollList)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            GameObject cardObj = Instantiate(m_cardContainerPrefab);
            SupportCardInfo cardInfo = cardObj.transform.Find("card").GetComponent<SupportCardInfo>();
            cardInfo.SetBasicInfo(cards[i]);
            cardInfo.GetClickableButton().SetValueChangedDelegate(GetSupportCardDelegate);
            scrollList.AddItem(cardObj);
        }
    }

    private void UpdateCardStatus(UIScrollList scrollList)
    {
        for (int i = 0; i < scrollList.Count; i++)
        {
            // Relies on the card being the first child of each list item, as in the container
            // prefab.
            scrollList.GetItem(i).transform.GetChild(0).GetComponent<SupportCardInfo>().UpdateCardStatusInfo();
        }
    }

    private void UpdateCardBadges(UIScrollList scrollList)
    {
        for (int i = 0; i < scrollList.Count; i++)
        {
            SupportCardInfo cardInfo = scrollList.GetItem(i).transform.GetChild(0).GetComponent<SupportCardInfo>();
            SupportCardData card = SupportCardManager.Instance.GetCardDetails(cardInfo.CardName);
            // A card badge shows while the card is NEW or is in the completed list.
            cardInfo.EnableBadge(card.CardStatus == eStatus.NEW || SupportCardManager.Instance.IsCardInCompletedList(card.CardName));
        }
    }

    private void SelectCard(SupportCardInfo cardInfo)
    {
        if (m_selectedCard != null)
        {
            // Only one card is framed at a time.
            m_selectedCard.EnableFrame(false);
        }

        m_selectedCard = cardInfo;
        m_selectedCard.EnableFrame(true);
        SelectedCardName = cardInfo.CardName;

        SupportCardData card = SupportCardManager.Instance.GetCardDetails(SelectedCardName);
        // Opening a NEW card marks it UNLOCKED, so UpdateBadge below clears its badge and, if
        // nothing else is pending, its tab's badge.
        if (card.CardStatus == eStatus.NEW)
        {
            card.CardStatus = eStatus.UNLOCKED;
        }

        m_cardInfoPopUp.ShowScreen();
        UpdateBadge();
    }

    #region UI EVENT

    private void BackButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        MenuControllerObject.ShowMenuScreen(BackScreenName());

        // XPManager sets "supportcard" when a level-up unlocks a card. Clearing it here lets the
        // garage drop its new content mark once this screen has been visited.
        if (XPManager.Instance.NewContentUnlock == "supportcard")
        {
            XPManager.Instance.NewContentUnlock = string.Empty;
            MenuControllerObject.GarageScreenObject.UpdateNewContentStatus();
        }

        // Cleared so the next opening starts again on the faction tab and its first card.
        SelectedCardName = string.Empty;
    }

    // Switches between the faction, generation and "all" lists, and selects a card of the list
    // shown: the one named by SelectedCardName when it is there, otherwise the first one.
    private void ChangeCardListDelegate(IUIObject obj)
    {
        if (obj.gameObject.GetComponent<UIRadioBtn>().Value == false)
        {
            return;
        }

        m_factionScrollList.gameObject.SetActive(m_factionRadioBtn.Value);
        m_generationScrollList.gameObject.SetActive(m_generationRadioBtn.Value);
        m_allScrollList.gameObject.SetActive(m_allRadioBtn.Value);

        // Showing a list marks it UNLOCKED, which removes its NEW badge in UpdateBadge.
        UIScrollList scrollList = m_factionScrollList;
        if (m_generationRadioBtn.Value)
        {
            scrollList = m_generationScrollList;
            SupportCardManager.Instance.GenListStatus = eStatus.UNLOCKED;
        }
        else if (m_allRadioBtn.Value)
        {
            scrollList = m_allScrollList;
            SupportCardManager.Instance.AllListStatus = eStatus.UNLOCKED;
        }
        else
        {
            SupportCardManager.Instance.FactionListStatus = eStatus.UNLOCKED;
        }

        // An empty list selects nothing and only refreshes the badges; m_selectedCard keeps the
        // card chosen before.
        if (scrollList.Count == 0)
        {
            UpdateBadge();
            return;
        }

        SupportCardInfo cardInfo = scrollList.GetItem(0).transform.GetChild(0).GetComponent<SupportCardInfo>();
        // The first card is chosen unless SelectedCardName names a card in this list. If the name
        // belongs to another tab's list, it is not found, and the first card becomes the new
        // selection.
        if (!string.IsNullOrEmpty(SelectedCardName))
        {
            Transform selected = Utility.FindTransform(scrollList.transform, SelectedCardName);
            if (selected != null)
            {
                cardInfo = selected.GetComponent<SupportCardInfo>();
            }
        }

        // Scrolls to the card's container, which is the card's parent, over 0.2 seconds.
        scrollList.ScrollToItem(cardInfo.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
        SelectCard(cardInfo);
    }

    private void GetSupportCardDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The tapped button is a child of the card, so its parent carries the SupportCardInfo.
        SelectCard(obj.transform.parent.GetComponent<SupportCardInfo>());
    }

    #endregion
}
