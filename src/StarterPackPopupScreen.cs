/*
 * Shows a starter pack of gold, gems and a robot, and sells it through IAPManager at either a
 * timed offer price or the regular price. Awake finds the children and wires the close and buy
 * buttons. Start fills in the pack contents when the pack is not yet bought, and ShowScreen fills
 * in the prices. Each frame, Update counts down the offer from StarterPackManager's start time and
 * maximum length, and switches to the regular price when time runs out. The buy button picks the
 * offer or regular product id from IsOfferGoingOn, and the purchase callback calls BuyStarterPack,
 * which selects the robot, refreshes the menu screens, closes this popup and posts currency
 * analytics.
 */
using UnityEngine;
using System;
public class StarterPackPopupScreen : PopupBase, IMenuScreen 
{
	#region PUBLIC_VARIABLES
	#endregion
	#region PRIVATE_VARIABLES
	private UIButton m_buyButton;   
	/// <summary>
	/// Button used only as a renderer for the robot's faction image.
	/// </summary>
	private UIButton m_factionImage;
	private UIButton m_cancelButton;   
	private UIButton m_robotLogo;   
	
	/// <summary>
	/// Group holding the offer percentage, countdown and old price. It is visible only while the
	/// offer runs.
	/// </summary>
	private GameObject m_offerAvailableObject;
	/// <summary>
	/// Strike line drawn over the old price. It is hidden when no regular price is available.
	/// </summary>
	private GameObject m_cancelLineObject;
	
	private SpriteText m_offerPercentageSpriteText;
	private SpriteText m_offerTimeSpriteText;
	
	private SpriteText m_goldAmountSpriteText;
	private SpriteText m_gemsAmountSpriteText;
	
	private SpriteText m_sellingPriceSpriteText;
	private SpriteText m_oldPriceSpriteText;
	
	//robot info
	private SpriteText m_genSpriteText;
	private SpriteText m_ratingSpriteText;
	
	#endregion
	
	#region UNITY_CALLBACKS
	void Awake() 
	{
		base.Awake();
		GetAllHandler();
	}
	
	void Start()
	{
		base.Start();
		// Pack contents are filled in once, at Start, and only if the pack is not yet bought.
		if( StarterPackManager.Instance.IsStarterPackBought == false )
		{
			SetStarterPackInfo();
		}
	}
	
	void Update() 
	{
		base.Update();
		if( StarterPackManager.Instance.IsOfferGoingOn == true )
		{
			TimeSpan ts = new TimeSpan();
			// Elapsed time since the offer started, measured with local DateTime.Now.
			ts = DateTime.Now - StarterPackManager.Instance.StarterPackOfferTiming;
			// Once the offer expires, the flag is cleared and the prices are redrawn once. Later
			// frames skip this block because the flag is now false.
			if( ts >= StarterPackManager.Instance.MaxOfferTime )
			{
				StarterPackManager.Instance.IsOfferGoingOn = false;
				SetStarterPackPrice();
			}
			else
			{
				StarterPackManager.Instance.IsOfferGoingOn = true;
				// Shows the remaining whole seconds. For example, a 24-hour maximum with 23 hours
				// elapsed passes 3600 to Utility.FormatTime.
				m_offerTimeSpriteText.Text = Utility.FormatTime((int)((StarterPackManager.Instance.MaxOfferTime - ts).TotalSeconds));
			}
		}
	}
	#endregion
	
	#region PUBLIC_METHODS	
	public void GetAllHandler()
	{
		m_buyButton   			= transform.Find( "starterpack/buy_button" ).GetComponent<UIButton>();   
		m_cancelButton   		= transform.Find( "starterpack/bg/close_button" ).GetComponent<UIButton>();          
		m_factionImage			= transform.Find( "starterpack/robot_info/event_img" ).GetComponent<UIButton>(); 
		m_robotLogo				= transform.Find( "starterpack/robot_info/robot_logo" ).GetComponent<UIButton>(); 
				
		m_offerAvailableObject 		= transform.Find( "starterpack/offer" ).gameObject; 
		// The strike line is looked up under the offer group, so hiding the group also hides the
		// line.
		m_cancelLineObject 			= m_offerAvailableObject.transform.Find( "cancel_image" ).gameObject; 
		m_offerPercentageSpriteText = transform.Find( "starterpack/offer/offer_percentage" ).GetComponent<SpriteText>(); 
		m_offerTimeSpriteText		= transform.Find( "starterpack/offer/offer_time" ).GetComponent<SpriteText>(); 
		
		m_goldAmountSpriteText 			= transform.Find( "starterpack/pack_contain/gold_amount" ).GetComponent<SpriteText>(); 
		m_gemsAmountSpriteText  		= transform.Find( "starterpack/pack_contain/gems_amount" ).GetComponent<SpriteText>(); 
		
		m_sellingPriceSpriteText 		= transform.Find( "starterpack/selling_price" ).GetComponent<SpriteText>(); 
		m_oldPriceSpriteText 			= transform.Find( "starterpack/offer/old_selling_price" ).GetComponent<SpriteText>(); 
		
		m_genSpriteText        			= transform.Find( "starterpack/robot_info/generation_val" ).GetComponent<SpriteText>(); 
		m_ratingSpriteText        		= transform.Find( "starterpack/robot_info/rating_val" ).GetComponent<SpriteText>(); 
		
		m_cancelButton.SetValueChangedDelegate( CloseButtonDelegate );    
		m_buyButton.SetValueChangedDelegate( BuyButtonDelegate );
	}
	
	// Display the Screen
	public void ShowScreen(bool immidiate = false) 
	{
		base.ShowScreen(immidiate);
		// Prices are redrawn on every show, because product prices and offer state can change
		// between shows.
		SetStarterPackPrice();
		// The localized text is used as a format string, with the offer percentage as its
		// argument.
		m_offerPercentageSpriteText.Text = string.Format( GetTextById( "starter_pack_offer_percentage" ), 
		                                                  StarterPackManager.Instance.STARTERPACK.OfferPercentage.ToString() );
	}
	
	// Hide the Screen 
	public bool HideScreen( bool immidiate = false ) 
	{
		base.HideScreen(immidiate);
		return true;
	}
	
	// Required to Implement -- Update is called once per frame
	public void UpdateScreen() 
	{
		base.UpdateScreen();
	}
	
	// Handles the back button -- will execute when the back button is called
	public string BackScreenName() 
	{
		base.BackScreenName();
		return string.Empty;
	}
	#endregion
	#region PRIVATE_METHODS
	
	void BuyStarterPack()
	{	
		// Runs from the purchase callback, once IAPManager calls back.
		string l_robotName = StarterPackManager.Instance.STARTERPACK.RobotName as string;
		string basicRobotName = l_robotName;
		// The XP name is the part before the first underscore, so "abc_2" gives "abc". A name
		// without an underscore is used whole.
		if( basicRobotName.Contains( "_" ) )
		{
			basicRobotName = l_robotName.Substring(0, basicRobotName.IndexOf( '_'));
		}
		// When AddCurrentXP returns true, a level-up mini popup is shown.
		if( XPManager.Instance.AddCurrentXP(basicRobotName, true) == true)
		{
			MenuControllerObject.ShowMiniPopupScreen( "LevelUpPopup" );
		}
		// The full robot name, suffix included, becomes the selected robot.
		UserData.Instance.SelectedRobotName = l_robotName;
		// The garage robot is deleted here, and the garage screen is updated only after the user
		// data screen refresh and the popup close.
		MenuControllerObject.GarageScreenObject.DeleteRobot();
		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		// Hides a popup only when this one is on top, so another popup that is showing stays open.
		if( MenuControllerObject.CurrentPopUpScreen == this )
		{
			MenuControllerObject.HidePopupScreen();
		}
		MenuControllerObject.GarageScreenObject.UpdateScreen();

		string productId = string.Empty;
		
		// Same offer-or-regular choice as BuyButtonDelegate, read again at the time the callback
		// runs.
		if( StarterPackManager.Instance.IsOfferGoingOn == true )
		{
			productId = StarterPackManager.Instance.STARTERPACK.OfferProductID;
		}
		else
		{
			productId = StarterPackManager.Instance.STARTERPACK.ProductID;
		}
	
		// Posts gold once under the progression node, padded to three digits (level 7 gives
		// "league_node_007"), once under "gold", and once as a Sink resource event. The gems lines
		// below repeat the same pattern.
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "league_node_"+ PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), productId, StarterPackManager.Instance.STARTERPACK.Gold);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", productId, StarterPackManager.Instance.STARTERPACK.Gold);
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GOLD", StarterPackManager.Instance.STARTERPACK.Gold, "GOLD", productId);


		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "league_node_"+ PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), productId, StarterPackManager.Instance.STARTERPACK.Gems);
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", productId, StarterPackManager.Instance.STARTERPACK.Gems);
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "GEMS", StarterPackManager.Instance.STARTERPACK.Gems, "GEMS", productId);
	}
	
	void SetStarterPackInfo()   
	{
		m_goldAmountSpriteText.Text = StarterPackManager.Instance.STARTERPACK.Gold.ToString();
		m_gemsAmountSpriteText.Text = StarterPackManager.Instance.STARTERPACK.Gems.ToString();
		RobotInfo l_robotInfo = new RobotInfo( StarterPackManager.Instance.STARTERPACK.RobotName );
		// Loads the robot logo from Resources by the robot's StateManagerDataName, and its
		// "_Alpha" variant into the _AlphaTex slot.
		m_robotLogo.GetComponent<Renderer>().material.mainTexture = (Texture) Resources.Load( "menu_prefabs/robot_logo/" + l_robotInfo.StateManagerDataName );
		m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture) Resources.Load( "menu_prefabs/robot_logo/" + l_robotInfo.StateManagerDataName + "_Alpha" ) );				

		// The faction image is loaded from the lowercased faction name.
		m_factionImage.GetComponent<Renderer>().material.mainTexture = Resources.Load( "events_images/" + l_robotInfo.Faction.ToLower() ) as Texture;
		m_genSpriteText.Text = GetTextById(l_robotInfo.Generation);
		m_ratingSpriteText.Text = "†" + l_robotInfo.Stats.Rating;		
		
		m_offerPercentageSpriteText.Text = string.Format( GetTextById( "starter_pack_offer_percentage" ), 
		                                                  StarterPackManager.Instance.STARTERPACK.OfferPercentage.ToString() );
	}

	/// <summary>
	/// Fetches both prices first. The regular product gives the old price and the offer product
	/// gives the selling price.
	/// </summary>
	void SetStarterPackPrice()
	{
		string l_oldPrice = string.Empty;
		string l_sellingPrice = string.Empty;

		l_oldPrice = IAPManager.Instance.GetProductPrice(StarterPackManager.Instance.STARTERPACK.ProductID);
		l_sellingPrice = IAPManager.Instance.GetProductPrice(StarterPackManager.Instance.STARTERPACK.OfferProductID);
		// During the offer, both labels are shown. If the regular price is empty, its label is
		// cleared and the strike line is hidden.
		if( StarterPackManager.Instance.IsOfferGoingOn == true )
		{
			m_offerAvailableObject.SetActive( true );
			m_cancelLineObject.SetActive( true );			
			if( string.IsNullOrEmpty( l_sellingPrice ) == false )
			{
				m_sellingPriceSpriteText.Text = l_sellingPrice;
			}
			else
			{
				m_sellingPriceSpriteText.Text =string.Empty;
			}
			if( string.IsNullOrEmpty( l_oldPrice ) == false )
			{
				m_oldPriceSpriteText.Text =  l_oldPrice;
			}
			else
			{
				m_oldPriceSpriteText.Text = string.Empty;
				m_cancelLineObject.SetActive( false );
			}			
		}
		else
		{
			// Without an offer, the offer group is hidden and the regular price becomes the
			// selling price. An empty price leaves the label blank.
			m_offerAvailableObject.SetActive( false );
			if( string.IsNullOrEmpty( l_oldPrice ) == false )
			{
				m_sellingPriceSpriteText.Text = l_oldPrice;
			}
			else
			{
				m_sellingPriceSpriteText.Text = string.Empty;
			}
		}

	}
	
	void CloseButtonDelegate( IUIObject obj ) 
	{        
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			// Plays the exit clip before hiding, which is the reverse of the settings popup's
			// order.
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX" );
		}
		MenuControllerObject.HidePopupScreen();
	}    
	
	void BuyButtonDelegate( IUIObject obj ) 
	{        
		//for UISFX
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX" );
		}
		
		// When offline, a confirm popup is shown and no purchase starts.
		if(Utility.NetworkAvailability == false)
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"),
				GenericPopup.PopupType.Confirm, ((string status2) => {
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
				}
				
			}));
		}
		else
		{
			// Prices are redrawn just before buying, so the labels match IsOfferGoingOn as it is
			// now.
			SetStarterPackPrice();
			// A popup with no buttons is shown while the store handles the purchase.
			GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), string.Empty, string.Empty,
				GenericPopup.PopupType.None, ((string status) => {}));
			
			string productId = string.Empty;
			
			if( StarterPackManager.Instance.IsOfferGoingOn == true )
			{
				productId = StarterPackManager.Instance.STARTERPACK.OfferProductID;
			}
			else
			{
				productId = StarterPackManager.Instance.STARTERPACK.ProductID;
			}
			
			// The int result is not checked, so BuyStarterPack runs whenever IAPManager invokes
			// this callback.
			IAPManager.Instance.BuyProduct( productId, (int result) => {
				BuyStarterPack();
			});
			// The purchase-initiated event is posted right after BuyProduct is called, not from
			// its callback.
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "starterpack_click_districbution", "starterpack_purchase_initiated", productId, 0);
		}
	}
	#endregion
}
