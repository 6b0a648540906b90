/*
 * Popup that sells one buff for gems; BuffManager's current BuffType chooses which buff.
 * ShowScreen fills the title, message, multiplier and price, and stores the price for BuyBuff.
 * Until BuffManager reports the buff as introduced, a tutorial runs: the close controls are
 * disabled, an arrow points at buy, and the health buff costs nothing. A buy checks the gem
 * balance, grants the buff, deducts the gems, refreshes other screens, closes the popup and posts
 * analytics. If the player has too few gems, a prompt leads to the gem shop instead.
 */
using UnityEngine;

public class BuffPopupScreen : PopupBase, IMenuScreen {
	
	private UIButton m_trans;
	private UIButton m_closeButton;
	private UIButton m_healthBuffButton;
	private UIButton m_lightAttackBuffButton;
	private UIButton m_heavyAttackBuffButton;
	
	private UIButton m_buyButton;
	
	private SpriteText m_buffTitle;
	private SpriteText m_buffStatus;
	private SpriteText m_buffMsg;
	private SpriteText m_buffPrice;
	
	private GameObject m_buffBuyArrow;
	/// <summary>
	/// Written only by the Show*Info methods and read by BuyBuff, so ShowScreen must run before a
	/// purchase. A BuffType outside the three cases leaves the previous value.
	/// </summary>
	private int m_iBuffPriceInGems;
	
	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}
	
	public void GetAllHandler()
	{
		base.GetAllHandler ();
		
		// These paths must match the popup's hierarchy, because a missing child makes the
		// GetComponent call throw.
		m_trans = transform.Find("buff/bg/trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("buff/bg/close_button").GetComponent<UIButton>();
		m_buyButton = transform.Find("buff/buy_button").GetComponent<UIButton> ();
		m_healthBuffButton = transform.Find("buff/buff_health_image").GetComponent<UIButton>();
		m_lightAttackBuffButton = transform.Find("buff/buff_lightattack_image").GetComponent<UIButton>();
		m_heavyAttackBuffButton = transform.Find("buff/buff_heavyattack_image").GetComponent<UIButton>();
		m_buffTitle = transform.Find("buff/buff_title").GetComponent<SpriteText>();
		m_buffStatus = transform.Find("buff/buff_status").GetComponent<SpriteText>();
		m_buffMsg = transform.Find("buff/buff_msg").GetComponent<SpriteText>();
		m_buffPrice = transform.Find("buff/buy_button/buy_text").GetComponent<SpriteText>();
		m_buffBuyArrow = transform.Find("buff/arrow").gameObject;
		
		// The "trans" button shares the close handler, so tapping it closes the popup the same way
		// the close button does.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_buyButton.SetValueChangedDelegate (BuyButtonDelegate);
	}
	
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen (immidiate);
		
		switch (BuffManager.Instance.BuffType) {
		case eBuffType.Health:
			ShowHealthBuffInfo();
			break;
		case eBuffType.LightAttack:
			ShowLightAttackBuffInfo();
			break;
		case eBuffType.HeavyAttack:
			ShowHeavyAttackBuffInfo();
			break;
		}
		
		// The arrow is hidden first so that only the tutorial check below can show it again.
		m_buffBuyArrow.SetActive (false);
		CallBuffTutorial ();
	}
	
	public void CallBuffTutorial()
	{
		if (!BuffManager.Instance.IsBuffIntroduced) {
			// With the close controls disabled, buying is the only way out of the popup during the
			// tutorial.
			ButtonControl (false);
			m_buffBuyArrow.SetActive(true);
		}
	}
	
	public void ButtonControl(bool enable)
	{
		m_trans.controlIsEnabled = enable;
		m_closeButton.controlIsEnabled = enable;
	}
	
	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen (immidiate);
		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen ();
	}
	
	public string BackScreenName()
	{
		base.BackScreenName ();
		return string.Empty;
	}
	
	private void CloseButtonDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		MenuControllerObject.HideMiniPopupScreen ();
	}
	
	private void BuyButtonDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip (UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		BuyBuff();
	}
	
	public void BuyBuff()
	{
		int gems = UserData.Instance.BalanceCurrency.Gems;
		
		// A free tutorial buy has a price of 0, so this check passes with any balance of zero or
		// more.
		if (gems >= m_iBuffPriceInGems) {
			// The introduced flag is set and the close controls are re-enabled before the buff is
			// granted, so the tutorial finishes on the first successful buy.
			if (!BuffManager.Instance.IsBuffIntroduced) {
				m_buffBuyArrow.SetActive(false);
				BuffManager.Instance.IsBuffIntroduced = true;
				ButtonControl (true);
				MenuControllerObject.LeagueFightInfoPopUp.CallFTUE ();
			}
			
			BuffManager.Instance.BuyBuff ();
			
			// After the gems are deducted, the user-data screen and any current popup are
			// refreshed so they show the new balance.
			UserData.Instance.BalanceCurrency.SubtractGems (m_iBuffPriceInGems);
			MenuControllerObject.UserDataScreenObject.UpdateScreen ();
			if (MenuControllerObject.CurrentPopUpScreen != null) {
				MenuControllerObject.CurrentPopUpScreen.UpdateScreen ();
			}
			
			MenuControllerObject.HideMiniPopupScreen();
			
			if (UISFXHelper.uiSfxDict.Count > 0) {
				AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BOOST_EQUIP"], Globals.SFXVol, false, "amtag_SFX");
			}
			// IAP analytic
			if( m_iBuffPriceInGems != 0 )
			{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V( "gem_spend_v2", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"),
				                                                "buy", "buff", m_iBuffPriceInGems );
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "gem_spend_v2", "buy", "buff", m_iBuffPriceInGems );
				/////////////////// Add item tracking ///////////////////
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V( "item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "bought", 0 );
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent( GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, 
				                                                "GEMS", m_iBuffPriceInGems, "GEMS", BuffManager.Instance.BuffType.ToString() );
			}
			else
			{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V( "first_vg_purchase_time_v2", "first_buff",
				                                                "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "" + BuffManager.Instance.BuffType, 0 );
			}
		} 
		else 
		{
			// The confirm callback opens the shop on the gems tab. It also records the buff as the
			// reason, and the buff type, in CustomAnalytics' purchase-reason fields.
			GenericPopup.ShowPopup(
				GetTextById("not_enough_gems_title"), 
				GetTextById("buy_missing_gems_msg"), 
				string.Empty,
				GetTextById("enter_shop_text"),
				GenericPopup.PopupType.Confirm, 
				delegate(string status) 
				{
					if (UISFXHelper.uiSfxDict.Count > 0) {
						AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
					}
					ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
					MenuControllerObject.ShowPopupScreen ("ShopPopupScreen");
					CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_BUFF;
					CustomAnalytics.PURCHASE_REASON_ST3 = BuffManager.Instance.BuffType.ToString();
				},
				false);
		}
	}
	
	private void ShowHealthBuffInfo()
	{
		m_buffTitle.Text = GetTextById ("health_boost_title");
		m_buffMsg.Text = GetTextById ("health_boost_msg");
		m_healthBuffButton.gameObject.SetActive(true);
		m_lightAttackBuffButton.gameObject.SetActive(false);
		m_heavyAttackBuffButton.gameObject.SetActive(false);
		
		// During the tutorial the status always reads a multiplier of 1, whatever BuffManager's
		// count is.
		if (!BuffManager.Instance.IsBuffIntroduced){
			m_buffStatus.Text = GetTextById ("boost_multiplier_text") + "1";
		}else{
			m_buffStatus.Text = GetTextById ("boost_multiplier_text") + BuffManager.Instance.GetNumberBuff(eBuffType.Health);
		}
		
		// The real price is shown first and is then replaced by 0 and the free text while the buff
		// is not yet introduced. Only the health buff has this free case.
		m_iBuffPriceInGems = BuffManager.Instance.GetBuffPrice(eBuffType.Health);
		m_buffPrice.Text = "‰ " + m_iBuffPriceInGems.ToString();
		
		if(!BuffManager.Instance.IsBuffIntroduced)
		{
			m_iBuffPriceInGems = 0;
			m_buffPrice.Text = GetTextById("free_text");
		}
	}
	
	private void ShowLightAttackBuffInfo()
	{
		m_buffTitle.Text = GetTextById ("lightattack_boost_title");
		m_buffMsg.Text = GetTextById ("lightattack_boost_msg");
		m_healthBuffButton.gameObject.SetActive(false);
		m_lightAttackBuffButton.gameObject.SetActive(true);
		m_heavyAttackBuffButton.gameObject.SetActive(false);
		// The light attack buff has no tutorial case, so its status and price always come straight
		// from BuffManager.
		m_buffStatus.Text = GetTextById ("boost_multiplier_text") + BuffManager.Instance.GetNumberBuff(eBuffType.LightAttack);
		m_iBuffPriceInGems = BuffManager.Instance.GetBuffPrice(eBuffType.LightAttack);
		m_buffPrice.Text = "‰ " + m_iBuffPriceInGems.ToString();
	}
	
	private void ShowHeavyAttackBuffInfo()
	{
		m_buffTitle.Text = GetTextById ("heavyattack_boost_title");
		m_buffMsg.Text = GetTextById ("heavyattack_boost_msg");
		m_healthBuffButton.gameObject.SetActive(false);
		m_lightAttackBuffButton.gameObject.SetActive(false);
		m_heavyAttackBuffButton.gameObject.SetActive(true);
		m_buffStatus.Text = GetTextById ("boost_multiplier_text") + BuffManager.Instance.GetNumberBuff(eBuffType.HeavyAttack);
		// Priced the same way as the light attack buff, with no free case.
		m_iBuffPriceInGems = BuffManager.Instance.GetBuffPrice(eBuffType.HeavyAttack);
		m_buffPrice.Text = "‰ " + m_iBuffPriceInGems.ToString();
	}
}
