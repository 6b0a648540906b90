/*
 * Keeps one Tapjoy bridge alive across scenes. The first instance to wake becomes Instance and
 * subscribes its handlers to the SDK's static placement and currency events. When the SDK reports
 * a connection, seven named placements are created and prefetched. The Show methods then display a
 * placement if its content is ready, or otherwise ask for it again. Reward and earned-currency
 * callbacks credit Gems or Gold in UserData, purchase requests go to IAPManager, and each path
 * refreshes the menu screen through a MenuController that is found by name once and cached.
 */
using TapjoyUnity;

public class CustomTapjoy : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance's Awake; later copies destroy themselves and leave it
    /// pointing at the original.
    /// </summary>
    public static CustomTapjoy Instance;

    /// <summary>
    /// Placement fields stay null until HandleConnectSuccess or the matching Show method creates
    /// them, which is why each Show method checks for null first.
    /// </summary>
    private TJPlacement m_appLaunch;
    private TJPlacement m_storeOpen;
    private TJPlacement m_storeClose;

    private TJPlacement m_robotShopOpen;
    private TJPlacement m_robotShopClose;

    private TJPlacement m_stageFailed;
    private TJPlacement m_offerwall;

    /// <summary>
    /// Cached by the handlers below from the GameObject named MenuController; null until a handler
    /// first finds that object.
    /// </summary>
    private MenuController m_menuController;

    #region Initialize
    void Awake()
    {
        // A duplicate, for example from reloading a scene that holds this object, returns before
        // the subscriptions, so each Tapjoy event gets these handlers only once.
        if (Instance == null)
        {
            Instance = this;
            UnityEngine.MonoBehaviour.DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            UnityEngine.MonoBehaviour.DestroyImmediate(this.gameObject);
            return;
        }

        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;

        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;

    }

    void Start()
    {

    }

    void Update()
    {
        
    }
    #endregion

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Creates the seven placements by their Tapjoy names, replacing any that a Show method made
    /// earlier, and prefetches each so that a later Show call can display it at once.
    /// </summary>
    void HandleConnectSuccess()
    {
        m_appLaunch = TJPlacement.CreatePlacement("AppLaunch");
        m_storeOpen = TJPlacement.CreatePlacement("StoreOpen");
        m_storeClose = TJPlacement.CreatePlacement("CloseStoreWithoutPurchase");

        m_robotShopOpen = TJPlacement.CreatePlacement("OpenRobotShop");
        m_robotShopClose = TJPlacement.CreatePlacement("CloseRobotShopWithoutPurchase");

        m_stageFailed = TJPlacement.CreatePlacement("StageFailed");
        m_offerwall = TJPlacement.CreatePlacement("Offerwall");

        if (Tapjoy.IsConnected)
        {
            m_appLaunch.RequestContent();
            m_storeOpen.RequestContent();
            m_storeClose.RequestContent();
            m_robotShopOpen.RequestContent();
            m_robotShopClose.RequestContent();
            
            m_stageFailed.RequestContent();
            m_offerwall.RequestContent();
        }
    }
    #region Show Placements
    /// <summary>
    /// The same steps are shared by every Show method: create the placement if needed, show it when
    /// its content is ready, and otherwise request content while connected. A request shows nothing
    /// by itself, because HandlePlacementContentReady is empty, so fetched content appears only on
    /// the next call of that Show method.
    /// </summary>
    public void ShowAppStart()
    {
        if (m_appLaunch == null)
        {
            m_appLaunch = TJPlacement.CreatePlacement("AppLaunch");
        }
        if (m_appLaunch.IsContentReady())
        {
            m_appLaunch.ShowContent();
        }
        else if (Tapjoy.IsConnected)
        {
            m_appLaunch.RequestContent();
        }
    }

    public void ShowStoreOpen()
    {
        if (m_storeOpen == null)
        {
            m_storeOpen = TJPlacement.CreatePlacement("StoreOpen");
        }
        if (m_storeOpen.IsContentReady())
        {
            m_storeOpen.ShowContent();
        }
        else if (Tapjoy.IsConnected)
        {
            m_storeOpen.RequestContent();
        }
    }

    public void ShowStoreClose()
    {
        if (m_storeClose == null)
        {
            m_storeClose = TJPlacement.CreatePlacement("CloseStoreWithoutPurchase");
        }
        if (m_storeClose.IsContentReady())
        {
            m_storeClose.ShowContent();
        }
        else if (Tapjoy.IsConnected)
        {
            m_storeClose.RequestContent();
        }
    }

    public void ShowRobotStoreOpen()
    {
        if (m_robotShopOpen == null)
        {
            m_robotShopOpen = TJPlacement.CreatePlacement("OpenRobotShop");
        }
        if (m_robotShopOpen.IsContentReady())
        {
            m_robotShopOpen.ShowContent();
        }
        else if (Tapjoy.IsConnected)
        {
            m_robotShopOpen.RequestContent();
        }
    }

    public void ShowRobotStoreClose()
    {
        if (m_robotShopClose == null)
        {
            m_robotShopClose = TJPlacement.CreatePlacement("CloseRobotShopWithoutPurchase");
        }
        if (m_robotShopClose.IsContentReady())
        {
            m_robotShopClose.ShowContent();
        }
        else if (Tapjoy.IsConnected)
        {
	        m_robotShopClose.RequestContent();
        }
    }

    public void ShowStageFailed()
    {
        if (m_stageFailed == null)
        {
            m_stageFailed = TJPlacement.CreatePlacement("StageFailed");
        }
        if (m_stageFailed.IsContentReady())
        {
            m_stageFailed.ShowContent();
        }
        else if (Tapjoy.IsConnected)
        {
            m_stageFailed.RequestContent();
        }
    }

    public void ShowOfferwall()
    {
        if (m_offerwall == null)
        {
            m_offerwall = TJPlacement.CreatePlacement("Offerwall");
        }
        if (m_offerwall.IsContentReady())
        {
            m_offerwall.ShowContent();
        }
        else if (Tapjoy.IsConnected)
        {
            m_offerwall.RequestContent();
        }
    }

    #endregion

    #region Placement Properties
    public void SetUserLevel(int val)
    {
    }

    public void SetTierCohort(string tier)
    {
    }

    public void SetSocialCohort(string val)
    {
    }

    public void SetEngagementTypeCohort(string val)
    {
    }
    #endregion

    #region Placement Handler
    /// <summary>
    /// Only the names Gems and Gold are matched, case-sensitively; any other name changes no
    /// balance but still refreshes the screen. If no MenuController object exists yet, the balance
    /// still changes and the refresh is skipped.
    /// </summary>
    public void HandleEarnedCurrency(string currencyName, int amount)
    {
        if (currencyName == "Gems")
        {
            UserData.Instance.BalanceCurrency.AddGems(amount);
        }
        if (currencyName == "Gold")
        {
            UserData.Instance.BalanceCurrency.AddGold(amount);
        }

        if (m_menuController != null)
        {
            m_menuController.UserDataScreenObject.UpdateScreen();
        }
        else 
        {
            UnityEngine.GameObject menuController = UnityEngine.GameObject.Find("MenuController");
            if (menuController != null)
            {
                m_menuController = menuController.GetComponent<MenuController>();
                m_menuController.UserDataScreenObject.UpdateScreen();
            }
        }
    }

    /// <summary>
    /// Answers the query sent on dismissal. For Gems, the full reported balance is passed to
    /// SpendCurrency, so a balance of 40 spends 40; other names are ignored.
    /// </summary>
    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        if (currencyName == "Gems")
        {
             Tapjoy.SpendCurrency(balance);
        }
    }

    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
    }

    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
    }

    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
    }

    public void HandlePlacementContentReady(TJPlacement placement)
    {
    }

    public void HandlePlacementContentShow(TJPlacement placement)
    {
    }

    /// <summary>
    /// Fires for every placement's dismissal, not only the offerwall's: it queries the currency
    /// balance, which is answered above, and while connected it prefetches the offerwall again.
    /// </summary>
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        Tapjoy.GetCurrencyBalance();
        if (Tapjoy.IsConnected)
        {
            m_offerwall.RequestContent();
        }
    }

    /// <summary>
    /// Starts a store purchase only when Utility.NetworkAvailability is true; otherwise the request
    /// is dropped. The completion callback ignores its result and only refreshes the menu screen.
    /// </summary>
    public void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        if (Utility.NetworkAvailability)
        {
            IAPManager.Instance.BuyProduct(productId, result =>
           {
               if (m_menuController != null)
               {
                   m_menuController.UserDataScreenObject.UpdateScreen();
               }
               else
               {
                   UnityEngine.GameObject menuController = UnityEngine.GameObject.Find("MenuController");
                   if (menuController != null)
                   {
                       m_menuController = menuController.GetComponent<MenuController>();
                       m_menuController.UserDataScreenObject.UpdateScreen();
                   }
               }
           });
        }
    }

    /// <summary>
    /// Credits the same way as HandleEarnedCurrency: itemId selects Gems or Gold, so a Gold reward
    /// with quantity 500 adds 500 gold.
    /// </summary>
    public void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        if (itemId == "Gems")
        {
            UserData.Instance.BalanceCurrency.AddGems(quantity);
        }
        if (itemId == "Gold")
        {
            UserData.Instance.BalanceCurrency.AddGold(quantity);
        }

        if (m_menuController != null)
        {
            m_menuController.UserDataScreenObject.UpdateScreen();
        }
        else
        {
            UnityEngine.GameObject menuController = UnityEngine.GameObject.Find("MenuController");
            if (menuController != null)
            {
                m_menuController = menuController.GetComponent<MenuController>();
                m_menuController.UserDataScreenObject.UpdateScreen();
            }
        }
    }
    #endregion
}
