/*
 * Shows the details of the support card picked in SupportCardsScreen and offers whichever action
 * fits its state: buy with gold or gems, skip delivery with gems, or activate. Awake wires widget
 * references and button delegates through GetAllHandler, and ShowScreen loads the card into the
 * shared cardData field and fills in faction, effect and description text. SetCardStatus then
 * works out the card's status and calls one state method, which decides which button sections are
 * visible. Every button delegate reads cardData, changes manager or balance state, and then runs
 * SetCardStatus again so the panel reflects the new state.
 */
using UnityEngine;
using System;

public class SupportCardInfoPopUp : MenuBaseScreen, IMenuScreen 
{
	/// <summary>
	/// Root "CardInfo" child; every widget below is looked up relative to it.
	/// </summary>
	Transform panel;
	
	/// <summary>
	/// Shown only for faction cards; hidden for "all" and generation cards.
	/// </summary>
	Transform m_factionObj;
	UIButton m_factionImage;
	SpriteText m_factionName;
	
	SpriteText m_effectType;
	SpriteText m_effectPercentage;
	UIButton m_effectOnImage;
	
	Transform m_buildBtnSection;
	Transform m_delieverBtnSection;
	/// <summary>
	/// Countdown widget, visible only while a card is being delivered.
	/// </summary>
	TimeCountDown countDownTime;
	Transform m_instantBtnSection;
	Transform m_activateBtnSection;
	
	SpriteText m_status;
	UIButton m_buildButton;
	SpriteText m_delieveryTime;
	SpriteText m_buildAmount;
	UIButton m_instantButton;
	SpriteText m_instantAmount;
	UIButton m_delieveryButton;
	SpriteText m_delieveryAmount;
	UIButton m_activateButton;

    /// <summary>
    /// Assigned in Start from the menu controller; the delegates use its SelectedCard to refresh
    /// the card tile in the list after a purchase.
    /// </summary>
    SupportCardsScreen    supportCardsDrawer;
	
	/// <summary>
	/// Set by ShowScreen and read by every delegate and state method, so ShowScreen must run before
	/// any button is pressed.
	/// </summary>
	private SupportCardData cardData;
	
	SpriteText m_cardName;
	SpriteText m_cardDesc;
	
	/// <summary>
	/// Effect icons, loaded once in GetAllHandler and picked by card category in ShowScreen.
	/// </summary>
	Texture2D m_energyTex;
	Texture2D m_coinTex;
	Texture2D m_healthTex;
	Texture2D m_lightAttackTex;
	Texture2D m_heavyAttackTex;

	/// <summary>
	/// Scene-wide hologram, found by object name rather than under panel, that receives a status
	/// string for each card state.
	/// </summary>
	RobotShopHologram m_researchingText;
	
	private string text_id_supportCardName = "supportcard_name_";
	private string text_id_gen = "generation_";
	private string text_id_all = "card_usage_all";
	/// <summary>
	/// Description template key; ShowScreen appends "1", "2" or "3" depending on the card category.
	/// </summary>
	private string text_id_msg = "support_card_message";
	private string text_id_active = "activated_label";
		
	/// <summary>
	/// Recomputed from scratch on every SetCardStatus call; it is never read elsewhere.
	/// </summary>
	private eCardStatus m_cardStatus = eCardStatus.NONE;
	
	/// <summary>
	/// Base setup runs first, then all references and delegates are bound, so they exist before
	/// Start or any ShowScreen call.
	/// </summary>
	void Awake()
	{
		base.Awake();
		GetAllHandler();
	}

    void Start()
    {
        base.Start();

        // Fetched in Start rather than Awake, so the delegates that use it depend on Start having
        // run.
        supportCardsDrawer = MenuControllerObject.ReserachCardsScreen;
    }

	void Update()
	{
		base.Update();
	}
	
	
	/// <summary>
	/// Each path must match the prefab hierarchy: Transform.Find returns null for a missing child,
	/// and the chained GetComponent call then throws a NullReferenceException.
	/// </summary>
	public void GetAllHandler()
	{
		panel = transform.Find("CardInfo");
		
		m_factionObj = panel.Find("info_bar/faction_img");
		m_factionImage = panel.Find("info_bar/faction_img").GetComponent<UIButton>();
		m_factionName = panel.Find("info_bar/faction_img/faction_name").GetComponent<SpriteText>();
		
		m_effectType = panel.Find("info_bar/effect_type").GetComponent<SpriteText>();
		m_effectPercentage = panel.Find("effect_bar/effect_percentage").GetComponent<SpriteText>();
		m_effectOnImage = panel.Find("effect_bar/effect_on").GetComponent<UIButton>();
		
		m_buildBtnSection = panel.Find("upgrade_panel/build");
		m_delieverBtnSection = panel.Find("upgrade_panel/deliver");
		countDownTime = panel.Find("upgrade_panel/count_down_time").GetComponent<TimeCountDown>();
		m_instantBtnSection = panel.Find("upgrade_panel/instant_build");
		m_activateBtnSection = panel.Find("upgrade_panel/activate");
		
		m_status = panel.Find("upgrade_panel/status").GetComponent<SpriteText>();
		// Button and label children are looked up under their section transforms, so a section
		// path must resolve before its children can be found.
		m_buildButton = m_buildBtnSection.Find("build_button").GetComponent<UIButton>();
		m_delieveryTime = m_buildBtnSection.Find("deliverytime").GetComponent<SpriteText>();
		m_buildAmount = m_buildBtnSection.Find("build_button/gold_amount").GetComponent<SpriteText>();
		m_instantButton = m_instantBtnSection.Find("instant_build_button").GetComponent<UIButton>();
		m_instantAmount = m_instantBtnSection.Find("instant_build_button/gems_amount").GetComponent<SpriteText>();
		m_delieveryButton = m_delieverBtnSection.Find("deliver_button").GetComponent<UIButton>();
		m_delieveryAmount = m_delieverBtnSection.Find("deliver_button/gems_amount").GetComponent<SpriteText>();
		m_activateButton =  m_activateBtnSection.Find("activate_button").GetComponent<UIButton>();
		
		m_cardName = panel.Find("info_bar/card_name").GetComponent<SpriteText>();	
		m_cardDesc = panel.Find("info_bar/card_desc").GetComponent<SpriteText>();
		
		// Resources.Load returns null for a missing asset, which leaves that effect icon unset
		// without any error.
		m_healthTex = Resources.Load("support_card_effects/health") as Texture2D;
		m_heavyAttackTex = Resources.Load("support_card_effects/heavy") as Texture2D;
		m_lightAttackTex = Resources.Load("support_card_effects/light_damage") as Texture2D;
		m_coinTex = Resources.Load("support_card_effects/gold") as Texture2D;
		m_energyTex = Resources.Load("support_card_effects/energy") as Texture2D;
		
		// Binds each button to its handler; FactionInfoClick is on the faction image, which is
		// only visible for faction cards.
		m_buildButton.SetValueChangedDelegate(BuyButtonDelegate);
		m_instantButton.SetValueChangedDelegate(InstantBuyDelegate);
		m_delieveryButton.SetValueChangedDelegate(DeliveryButtonDelegate);
		m_activateButton.SetValueChangedDelegate(ActivateButtonDelegate);
		m_factionImage.SetValueChangedDelegate(FactionInfoClick);
		
		// GameObject.Find searches the whole scene for an active object named "ResearchText".
		m_researchingText = GameObject.Find("ResearchText").GetComponent<RobotShopHologram>();
	}
	
	/// <summary>
	/// Reads the selected card from SupportCardManager and builds its labels, then hands off to
	/// SetCardStatus for the buttons.
	/// </summary>
	public void ShowScreen(bool immidiate = false)
	{
		cardData = SupportCardManager.Instance.GetCardDetails(SupportCardsScreen.SelectedCardName);
		
		string genString;
		// Checked in priority order: an "all" card wins over a generation card, and the faction
		// branch runs only when both are NONE. The chosen branch also sets genString, the target
		// text passed into the description.
		if(cardData.CardAll != eAllType.NONE)
		{
			m_factionObj.gameObject.SetActive(false);
			m_effectType.Text = GetTextById("all_label");
			genString = string.Empty;
		}
		else if(cardData.CardGeneration != eGenerationType.NONE)
		{
			m_factionObj.gameObject.SetActive(false);
			// Concatenating the enum with an empty string yields its ToString name, so the effect
			// label and genString use the same text key.
			m_effectType.Text = GetTextById(cardData.CardGeneration+string.Empty);			
			genString = GetTextById(cardData.CardGeneration.ToString());
		}
		else
		{
			m_factionObj.gameObject.SetActive(true);
			// Icon path is the lowercased faction name under "events_images/"; the faction label
			// and genString both use the "faction_" key.
			m_factionImage.SetTexture(Resources.Load("events_images/" + cardData.CardFaction.ToString().ToLower()) as Texture2D);
			m_factionName.Text = GetTextById("faction_"+cardData.CardFaction);
			m_effectType.Text=string.Empty;
			genString = GetTextById("faction_" + cardData.CardFaction.ToString());
		}
		
		
		// HEALTH, LIGHTDAMAGE and HEAVYDAMAGE share template 1, ENERGY uses template 2, and COINS
		// uses template 3. Any other category leaves the icon and description as they were from
		// the previous card.
		switch(cardData.CardCatergory)
		{
		case eCardCategory.HEALTH:
			m_effectOnImage.SetTexture(m_healthTex);
			// Format arguments are {0} card value, {1} localized category name and {2} genString.
			m_cardDesc.Text = string.Format(GetTextById(text_id_msg+"1"), cardData.CardValue.ToString(),GetTextById("cardcategory_"+cardData.CardCatergory),genString);
			break;
		case eCardCategory.LIGHTDAMAGE:
			m_effectOnImage.SetTexture(m_lightAttackTex);
			m_cardDesc.Text = string.Format(GetTextById(text_id_msg+"1"), cardData.CardValue.ToString(),GetTextById("cardcategory_"+cardData.CardCatergory),genString);
			break;
		case eCardCategory.HEAVYDAMAGE:
			m_effectOnImage.SetTexture(m_heavyAttackTex);
			m_cardDesc.Text = string.Format(GetTextById(text_id_msg+"1"), cardData.CardValue.ToString(),GetTextById("cardcategory_"+cardData.CardCatergory),genString);
			break;

		case eCardCategory.ENERGY:
			m_effectOnImage.SetTexture(m_energyTex);
			m_cardDesc.Text = string.Format(GetTextById(text_id_msg+"2"), cardData.CardValue.ToString(),GetTextById("cardcategory_"+cardData.CardCatergory),genString);
			break;
		
		case eCardCategory.COINS:
			m_effectOnImage.SetTexture(m_coinTex);
			// Only two arguments are passed here, so a {2} placeholder in template 3 would make
			// string.Format throw a FormatException.
			m_cardDesc.Text = string.Format(GetTextById(text_id_msg+"3"), cardData.CardValue.ToString(),GetTextById("cardcategory_"+cardData.CardCatergory));
			break;
		default:
			break;
		}
		// For example, a CardValue of 15 produces "+15%".
		m_effectPercentage.Text = "+"+cardData.CardValue+"%";
		m_cardName.Text = GetTextById(text_id_supportCardName + cardData.CardName);
		
		// Runs last because it needs the cardData loaded above.
		SetCardStatus();
	}

	/// <summary>
	/// Hides the hologram, resets the projected XP bar to the no-card projection, and always
	/// returns true.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
	{
        m_researchingText.Status("SetActiveFalse");
        MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(string.Empty));
        return true;
	}
	
	/// <summary>
	/// Asks the manager to complete in-progress cards before recomputing status, so SetCardStatus
	/// sees the result of that completion.
	/// </summary>
	public void UpdateScreen()
	{
		SupportCardManager.Instance.CompleteInProgressSupportCards();
		SetCardStatus();
	}
	
	/// <summary>
	/// Always returns an empty string.
	/// </summary>
	public string BackScreenName()
	{
		return string.Empty;
	}
	
    private void BuyButtonDelegate(IUIObject obj)
    {
		BuyUsingGold();
    }
	
    /// <summary>
    /// Gem purchase: it compares the card's gem price with the balance. For example, a price of 50
    /// against a balance of 40 takes the shop-popup path.
    /// </summary>
    private void InstantBuyDelegate(IUIObject obj)
    {
		int instantBuypoints = cardData.CardPrice.Gems;
		int currentGems = UserData.Instance.BalanceCurrency.Gems;
		
		{
			if (currentGems >= instantBuypoints)
			{
				if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX"); }

                // The card is recorded as owned before the gems are taken, so the SetCardStatus
                // call below resolves to OWNED.
                SupportCardManager.Instance.OwnCardInRealMoney(cardData.CardName);

				UserData.Instance.BalanceCurrency.SubtractGems(instantBuypoints);				
				MenuControllerObject.UserDataScreenObject.UpdateScreen();			
                SetCardStatus();
                // Uses supportCardsDrawer from Start; the card tile and the robot's applied cards
                // are refreshed right after the ownership change.
                supportCardsDrawer.SelectedCard.SetBoughtCardStatus();
	            UserData.Instance.SelectedRobot.ApplySupportCard();
	
				// Update user level
				if (XPManager.Instance.AddCurrentXP(cardData.CardName, true))
					MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
					
				// Refreshes the currency and XP display again after any XP change.
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				
	            // Send Custom analytics event
	            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "buy", "Buy Research", instantBuypoints);
	            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "Buy Research", instantBuypoints);

	            // game analytics event
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", instantBuypoints, "GEMS", "Buy Research");
	            // item tracking bought via gems
	            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "Research", cardData.CardName, "bought_by_gems", 0);
			}
			else
			{
	            // Not enough gems: it plays the not-enough sound and offers to open the shop.
	            if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX"); }

				// The lambda reads cardData when the user confirms, not when the popup opens. It
				// stores the purchase reason and card name in CustomAnalytics statics before
				// opening the shop on the gems tab.
				GenericPopup.ShowPopup(
                    GetTextById("not_enough_gems_title"),
                    GetTextById("buy_missing_gems_msg"),
                    string.Empty, GetTextById("enter_shop_text"), 
					GenericPopup.PopupType.Confirm,
						(string status)=>
						{
				            if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX"); }

		                    CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_SUPPORT_CARD_VIA_GEMS;
		                    CustomAnalytics.PURCHASE_REASON_ST3 = cardData.CardName;
							ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
							MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
						},
						false
						);
			}
		}
    }
	
	/// <summary>
	/// Skip-delivery cost is worked out at click time from the remaining delivery duration, so it
	/// can differ from the label set when DelieverState last ran.
	/// </summary>
	private void DeliveryButtonDelegate(IUIObject obj)
	{
		int instantUnlockpoints = Utility.ConvertTimeToGems(SupportCardManager.Instance.GetCardDeliveryDiffDuration(cardData.CardName));
		int currentGems = UserData.Instance.BalanceCurrency.Gems;
	
		if(currentGems >= instantUnlockpoints )
		{
			if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROBOT_DELIVER"], Globals.SFXVol, false, "amtag_SFX"); }

			// Delivery is recorded before the gems are taken; then the balance display, status,
			// card tile and robot are refreshed in the same order as for an instant buy.
			SupportCardManager.Instance.DeliverCard(cardData.CardName);
			UserData.Instance.BalanceCurrency.SubtractGems(instantUnlockpoints);			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			SetCardStatus();
            supportCardsDrawer.SelectedCard.SetBoughtCardStatus();
			UserData.Instance.SelectedRobot.ApplySupportCard();

            // Send Custom analytics event
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "skip", "Skip Research", instantUnlockpoints);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "skip", "Skip Research", instantUnlockpoints);

            // game analytics event
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", instantUnlockpoints, "GEMS", "Skip Research");			
		}
		else
		{
            // Same shop redirect as the buy path, but the purchase reason is delivery skipping.
            if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX"); }

			GenericPopup.ShowPopup(
                GetTextById("not_enough_gems_title"),
                GetTextById("buy_missing_gems_msg"),
                string.Empty, GetTextById("enter_shop_text"), 
				GenericPopup.PopupType.Confirm,
					( string status) =>
					{
			            if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX"); }
						
		                CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_SUPPORTCARD_DELIVERY;
		                CustomAnalytics.PURCHASE_REASON_ST3 = cardData.CardName;
						ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
						MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
						 
					},
					false
					);
		}
		
	}
	
	
	/// <summary>
	/// Activation has no cost check: it activates the card, then refreshes status, the tile, the
	/// robot and the list badge.
	/// </summary>
	private void ActivateButtonDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROBOT_DELIVER"], Globals.SFXVol, false, "amtag_SFX"); }

        SupportCardManager.Instance.ActivateCard(cardData.CardName);
        
        SetCardStatus();
        supportCardsDrawer.SelectedCard.SetBoughtCardStatus();
        UserData.Instance.SelectedRobot.ApplySupportCard();
        supportCardsDrawer.UpdateBadge();
    }
    
    /// <summary>
    /// Status priority is level lock, then owned, then in progress, then completed, else buyable.
    /// For example, UnlockLevel 5 at current level 3 gives LOCKED whatever the card's ownership.
    /// </summary>
    private void SetCardStatus()
    {
	    if(cardData.UnlockLevel > XPManager.Instance.CurrentLevel)
	    {
			m_cardStatus = eCardStatus.LOCKED;
	    }	    
		else if(SupportCardManager.Instance.OwnedCards.Contains(cardData.CardName))
		{
			m_cardStatus = eCardStatus.OWNED;
		}
		else if(SupportCardManager.Instance.IsCardInProgressList(cardData.CardName))
		{
			m_cardStatus = eCardStatus.DELIVERING;
		}
		else if(SupportCardManager.Instance.IsCardInCompletedList(cardData.CardName))
		{
			m_cardStatus = eCardStatus.DELIVERED;
		}
		else
		{
			m_cardStatus = eCardStatus.BUY;
		}
			
        // Resets the projected XP bar to the no-card projection first; only the BUY branch below
        // replaces it with the card's own projection.
        MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(
            XPManager.Instance.ProjectedXP(string.Empty));
            
		// Each branch sends the hologram a status string and then sets the matching button layout.
		switch(m_cardStatus)
		{
		case eCardStatus.BUY:
			m_researchingText.Status("SetActiveFalse");
			MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(
				XPManager.Instance.ProjectedXP(cardData.CardName));
				
				
			BuyState();
			break;
		case eCardStatus.OWNED:
			m_researchingText.Status("SetActiveFalse");
			OwnedState();
			break;
		case eCardStatus.DELIVERING:	
			m_researchingText.Status("SetActiveTrue");
			DelieverState();
			break;
		case eCardStatus.DELIVERED:	
			m_researchingText.Status("Completed");
			ActivateState();
			break;
		case eCardStatus.LOCKED:	
			m_researchingText.Status("SetActiveFalse");
			LockedState();
			break;
		default:
			break;
		}
    }
    
    /// <summary>
    /// Buyable layout: the gold and instant-gem sections are shown, and delivery, countdown, status
    /// text and activate are hidden.
    /// </summary>
    private void BuyState()
    {
        m_buildBtnSection.gameObject.SetActive(true);
        m_instantBtnSection.gameObject.SetActive(true);
        m_delieverBtnSection.gameObject.SetActive(false);
        countDownTime.gameObject.SetActive(false);
        m_status.Text = string.Empty;
        m_activateBtnSection.gameObject.SetActive(false);
        
        // Get CardPrice tinker data
        m_instantAmount.Text = "‰ " + cardData.CardPrice.Gems;
        // "###,###" turns 12500 into "12,500" and a price of 0 into an empty string; the check
        // below hides that case anyway.
        m_buildAmount.Text = "∞ " + cardData.CardPrice.Gold.ToString("###,###");
        m_delieveryTime.Text = Utility.FormatTimeEx(cardData.DelieveryTime);
        // With no gold price, the gold option is hidden and only the gem option remains.
        if(cardData.CardPrice.Gold <= 0)
        {
            m_buildBtnSection.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Owned layout: all action sections are hidden and only the "activated" status text shows.
    /// </summary>
    private void OwnedState()
    {
        m_buildBtnSection.gameObject.SetActive(false);
        m_instantBtnSection.gameObject.SetActive(false);
        m_delieverBtnSection.gameObject.SetActive(false);
        countDownTime.gameObject.SetActive(false);
        m_status.Text = GetTextById(text_id_active);
        m_activateBtnSection.gameObject.SetActive(false);               
    }

    /// <summary>
    /// Delivering layout: only the deliver button and countdown are shown, and the timer is set up
    /// before the gem label is filled in.
    /// </summary>
    private void DelieverState()
    {
        m_buildBtnSection.gameObject.SetActive(false);
        m_instantBtnSection.gameObject.SetActive(false);
        m_delieverBtnSection.gameObject.SetActive(true);
        countDownTime.gameObject.SetActive(true);
        m_status.Text = string.Empty;
        m_activateBtnSection.gameObject.SetActive(false);

        SetTimer();
        // Skip price comes from the same remaining-duration conversion as DeliveryButtonDelegate,
        // evaluated once per status refresh.
        m_delieveryAmount.Text = ("‰ "+Utility.ConvertTimeToGems(SupportCardManager.Instance.GetCardDeliveryDiffDuration(cardData.CardName)));

    }

    /// <summary>
    /// Delivered layout: only the activate section is shown.
    /// </summary>
    private void ActivateState()
    {        
        m_buildBtnSection.gameObject.SetActive(false);
        m_instantBtnSection.gameObject.SetActive(false);
        m_delieverBtnSection.gameObject.SetActive(false);
        countDownTime.gameObject.SetActive(false);
        m_status.Text = string.Empty;
        m_activateBtnSection.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Gives the countdown the card's full delivery time as its maximum, the manager's delivery
    /// time as its target, and this screen as its UpdateScreen object.
    /// </summary>
    private void SetTimer()
    {
		countDownTime.MaxDuration = cardData.DelieveryTime;
		countDownTime.TargetTime = SupportCardManager.Instance.SupportCardDeliveryTime(cardData.CardName);
		countDownTime.UpdateScreen = this;
    }
    
    /// <summary>
    /// Locked layout: all action sections are hidden and the unlock level fills {0} of the
    /// "state_locked" text.
    /// </summary>
    private void LockedState()
    {
        m_buildBtnSection.gameObject.SetActive(false);
        m_instantBtnSection.gameObject.SetActive(false);
        m_delieverBtnSection.gameObject.SetActive(false);
        countDownTime.gameObject.SetActive(false);
        m_status.Text = string.Format(GetTextById("state_locked"),cardData.UnlockLevel);
        m_activateBtnSection.gameObject.SetActive(false);        
    }
    
    /// <summary>
    /// Gold purchase: it proceeds only when the gold balance is at least the card's gold price.
    /// </summary>
    private void BuyUsingGold()
    {     
		if (UserData.Instance.BalanceCurrency.Gold >= cardData.CardPrice.Gold)
		{
			if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX"); }

			
            // BuySupportCard returns the time the delivery finishes, which is used for the
            // notification below.
            DateTime finalDate = SupportCardManager.Instance.BuySupportCard(cardData.CardName);
			
            // Setup reasearch notification
            if (finalDate > System.DateTime.Now)
            {
                string researchLabel = string.Format(MenuBaseScreen.GetTextByTextID("research_finished_building"), 
                    MenuBaseScreen.GetTextByTextID("supportcard_name_" + cardData.CardName));
                CustomLocalNotificationManager.ScheduleLocalNotification(
                    "support_card_delivering", researchLabel, finalDate, 
                    "ironkill_notification_sound", 1, "noimage", true);
            }
            
			// Gold is taken after the manager records the purchase, and SetCardStatus then picks
			// the new state.
			UserData.Instance.BalanceCurrency.SubtractGold(cardData.CardPrice.Gold);
            SetCardStatus();
			
			// Update user level
			if (XPManager.Instance.AddCurrentXP(cardData.CardName, true))
				MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
				
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
            // Send Custom analytics event
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("gold_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "buy", "Buy Research", cardData.CardPrice.Gold);
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_spend_v2", "buy", "Buy Research", cardData.CardPrice.Gold);

            // game analytics event
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GOLD", cardData.CardPrice.Gold, "GOLD", "Buy Research");
            // item tracking bought via gold
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "Buy Research", cardData.CardName, "bought_via_gold", 0);
		}
		else
		{
            // Not enough gold: it plays the not-enough sound and offers to open the shop on the
            // gold tab.
            if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX"); }

			GenericPopup.ShowPopup(
				GetTextById("not_enough_gold_title"),
				GetTextById("buy_missing_gold_msg"),
				string.Empty, GetTextById("enter_shop_text"),
				GenericPopup.PopupType.Confirm,
				( string status ) =>
				{
		            if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX"); }

                    // Stored when the user confirms, along with the card name read at that time.
                    CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_SUPPORT_CARD_VIA_GOLD;
                    CustomAnalytics.PURCHASE_REASON_ST3 = cardData.CardName;
					ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GOLD;
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
				},
				false
			);
		}
    }
	
	// on faction image click
	void FactionInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0) { AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX"); }
		
		HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, GetTextById("faction_"+cardData.CardFaction), GetTextById("faction_info"), 4.0f );
	}
	
}
