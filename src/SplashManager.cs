/*
 * Runs the start-up splash. When the fade-out effect finishes, it fetches a remote feature-switch
 * file, waiting no longer than a short real-time timeout. It then posts launch analytics and
 * either downloads an asset bundle or goes straight on. After that it loads the menu scene, unless
 * cheats are on, in which case OnGUI draws debug buttons that choose how to start. The coroutines
 * and Update share state through fields: downloadCompleted ends the wait, www feeds the progress
 * label, and assetsDownloadFail lets a touch retry the bundle download.
 */
using System;
using System.Collections;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Manages Splash Screen.
/// </summary>
public class SplashManager : TorriMexBehaviour
{
	/// <summary>
	/// Controls the fade out.
	/// </summary>
	private GameNotificationEffect m_fadeOut;
	/// <summary>
	/// Controls the fade in.
	/// </summary>
	private GameNotificationEffect m_fadeIn;
	/// <summary>
	/// The m_company logo, which is a child of this object. We must activate company logo, when me move to second phase.
	/// </summary>
	private GameObject m_companyLogo;
	/// <summary>
	/// Al game objects childs. These all child get activated, when we goes to second phase.
	/// </summary>
	private GameObject m_gameSplash;
	/// <summary>
	/// This controls whether cheat is enabled.
	/// </summary>
	public bool CheatEnabled = true;
	
	//WWW request for download assets bundle
	WWW www;
	/// <summary>
	/// Holder of the download progress UI; it is found by name in the scene and stays hidden until
	/// a bundle download starts.
	/// </summary>
	GameObject loader;
	SpriteText loadingPercentage;
	
	
	/// <summary>
	/// Seconds of real time that InitGame waits for the feature file before moving on.
	/// </summary>
	float WebCallTimeOut=2;
	SpriteText m_tips = null;


	void Awake()
	{ 
		base.Awake();
		Globals.IsLDDevice=true;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		base.Start();
		
		
		m_fadeOut = transform.Find("fadeout").GetComponent<GameNotificationEffect>();
		m_fadeIn = transform.Find("fadein").GetComponent<GameNotificationEffect>();
		m_companyLogo = transform.Find("company_logo").gameObject;
		m_gameSplash = transform.Find("game_splash").gameObject;
		m_tips = transform.Find("game_splash/game_logo/tips").GetComponent<SpriteText>();

		loader=GameObject.Find("loader");
		loadingPercentage=loader.GetComponentInChildren<SpriteText>();
		loader.SetActive(false);
		MenuBaseScreen.SetLaugaugeAndLoadAssets();
		// Copies the inspector value into the global flag that ShowSplash and LoadAssetBundles
		// read to choose between loading the menu and showing the debug buttons.
		Globals.CheatEnabled = CheatEnabled;
		// Just setting up delegate to fire, when fadeout effect completes
		m_fadeOut.Activate(()=>
		{
			StartCoroutine(InitGame());
        });
	}

	IEnumerator InitGame()
	{
		OnlineFeatures.Init();
		
		StartCoroutine(DownloadDataFromServer());
		
		// Real time keeps the timeout independent of time scale; for example, if started at 10.0
		// s, the loop stops by 12.0 s even if the download is still running.
		float maxWaitTime = Time.realtimeSinceStartup + WebCallTimeOut;
		while(!downloadCompleted && Time.realtimeSinceStartup < maxWaitTime)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Runs whether or not the download finished, so a slow server delays the splash only by
		// the timeout.
		Invoke("ShowSplash", 0.0f);
	}
	/// <summary>
	/// Set on the success, error and no-network paths, so the wait ends early once the request is
	/// done.
	/// </summary>
	bool downloadCompleted;
	
	IEnumerator DownloadDataFromServer()
	{
		if(Utility.NetworkAvailability)
		{
			string url="https://downloads.example/onlinefeaturesstatus.txt";
			WWW www = new WWW(url);
			yield return www;
			if (www.error != null)
			{
				Debug.Log(www.error);
			}
			else 
			{
				// Each non-empty line not starting with # is read as key,value, and the key is
				// matched by upper-cased substring; for example, a line "goldsale,true" sets
				// IsGoldSaleEnabled to true.
				string[] dataLines=www.text.Split('\n');
				int ctr=0;
				while(ctr < dataLines.Length)
				{
                    if (!string.IsNullOrEmpty(dataLines[ctr]))
                    {
                        if (!dataLines[ctr].StartsWith("#"))
                        {
                            string[] dataPairs = dataLines[ctr].Split(',');
                            if (dataPairs[0].ToUpper().Contains("REDEEMCODE"))
                                OnlineFeatures.IsRedeemCodeEnabled = Convert.ToBoolean(dataPairs[1]);

                            if (dataPairs[0].ToUpper().Contains("GOLDSALE"))
                                OnlineFeatures.IsGoldSaleEnabled = Convert.ToBoolean(dataPairs[1]);

                            if (dataPairs[0].ToUpper().Contains("GEMSALE"))
                                OnlineFeatures.IsGemSaleEnabled = Convert.ToBoolean(dataPairs[1]);

                            if (dataPairs[0].ToUpper().Contains("ROBOTPACKSALE"))
                                OnlineFeatures.IsRobotPackSaleEnabled = Convert.ToBoolean(dataPairs[1]);

                            if (dataPairs[0].ToUpper().Contains("CHARTBOOST"))
                                OnlineFeatures.ChartboostAdProbability = Convert.ToSingle(dataPairs[1]);

                            if (dataPairs[0].ToUpper().Contains("UNITYAD"))
                                OnlineFeatures.UnityAdProbability = Convert.ToSingle(dataPairs[1]);

                            if (dataPairs[0].ToUpper().Contains("CHARTBOOST_INTERSTITIAL"))
                                OnlineFeatures.ChartBoostInterstitialProbability = Convert.ToSingle(dataPairs[1]);
                        }
                    }
                    ctr++;
				}
			}
			// Set even when the request failed, so InitGame stops waiting instead of running to
			// the timeout.
			downloadCompleted=true;
		}
		else
		{
			downloadCompleted=true;
		}
	}
	
	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	private void Update()
	{
		base.Update();	
		
		// The field is assigned only by LoadAssetBundles, so the label shows bundle download
		// progress; for example, progress 0.42 shows "42%".
		if(www != null && loadingPercentage != null)
        {
			int percentageDone = Convert.ToInt16(www.progress*100);
			loadingPercentage.Text = string.Format("{0}%",percentageDone );
		}
		
		if ( assetsDownloadFail )
		{
			if ( Input.touchCount > 0 )
			{
				// Cleared before restarting, so a touch held across frames starts only one new
				// download.
				assetsDownloadFail = false; 
				StartCoroutine( LoadAssetBundles() );
			}
		}
	}

	/// <summary>
	/// Shows the company logo and then the splash after a delay.
	/// </summary>
	private void ShowCompanyLogo()
    {
		// Activate company logo
		m_companyLogo.SetActive(true);

		// Wait for 2 seconds before showing actual splash
        Invoke("ShowSplash", 2.0f);
    }

	/// <summary>
	/// Shows the splash.
	/// </summary>
	private void ShowSplash()
	{
		// The pref key records that the first-run event was posted; it is set at the end of this
		// branch, so later launches take the else path.
		if(!CustomPlayerPref.HasKey("_kfirst_time_splash_loaded_Event"))
		{
			//post the event for first time splash loaded
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_time_user_experience_v2", "current_stage", "first_time_splash_loaded", 0);
			// Only wifi and carrier data are reported; with no reachability, no network event is
			// posted.
			if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
			{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("miscellaneous_events_v2", "first_time_event", "user_network", "wifi", 0);
			}
			else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("miscellaneous_events_v2", "first_time_event", "user_network", "cellular", 0);				
			}
			
			CustomPlayerPref.SetInt("_kfirst_time_splash_loaded_Event", 1);		
		}
		else
		{
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("miscellaneous_events", "progression_non_unique_events", "splash_loaded", 0);
			if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
			{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("miscellaneous_events_v2", "other_time_event", "user_network", "wifi", 0);
			}
			else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("miscellaneous_events_v2", "other_time_event", "user_network", "cellular", 0);				
			}
		}
		
		if ( CustomResources.UseAssetsBundle )
		{
			StartCoroutine( LoadAssetBundles() );
		}
		
		else
		{
			// With cheats on, the menu is not loaded; the debug buttons in OnGUI start the game
			// instead.
			if(!Globals.CheatEnabled)	
				Invoke("LoadMenu", 0.0f);
			
			tempshowButtons = Globals.CheatEnabled;
		}
						
	}
	
	bool assetsDownloadFail; 
	
	IEnumerator LoadAssetBundles()
	{ 
			loader.SetActive(true);
			loadingPercentage.Text=string.Empty;
			m_tips.Text=MenuBaseScreen.GetTextByTextID("assets_bundle_download");
		
		string bundleURL = "https://cdn.example/android/1_2/robot_sfx.unity3d";
							
		// Version 3 is the cache version: a cached copy with this version is reused, otherwise the
		// bundle is downloaded again.
		www = WWW.LoadFromCacheOrDownload (bundleURL, 3);

		yield return www;

		if (www.error == null)
		{
			// Kept in a static field that stays reachable after the scene changes.
			TorriMexAB.mainBundle = www.assetBundle;
			
			if(!Globals.CheatEnabled)	
				Invoke("LoadMenu", 0.0f);
			
			tempshowButtons = Globals.CheatEnabled;

		}
		else
		{
			// Leaves the loader hidden and shows the failure text; Update then waits for a touch
			// to retry.
			assetsDownloadFail = true ; 
			loader.SetActive(false);
			m_tips.Text= MenuBaseScreen.GetTextByTextID("assets_bundle_download_fail");
		}
	}

	/// <summary>
	/// Whether the debug start buttons are shown.
	/// </summary>
	bool tempshowButtons = false;
	
	/// <summary>
	/// Raises the GU event.
	/// </summary>
	private void OnGUI()
	{
		if ( tempshowButtons )
		{
			if ( GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 100, 300, 100), "Play With FTUE") )
			{
				// Wipes all saved prefs first and then saves the fight stage, so the new stage
				// survives the wipe and play starts from the tutorial.
				NPCManager.doneShowingPlayerNPC = false;
				CustomPlayerPref.DeleteAll();
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.FIGHT_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				Invoke("LoadMenu", 0);
			}
		
			if ( GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 + 20, 300, 100), "Play Without FTUE") )
			{
				NPCManager.doneShowingPlayerNPC = true;
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				
				// Owns, delivers and selects the named robot so the menu starts with one ready.
				UserData.Instance.BuyRobot("sumoistnoodle");
				UserData.Instance.DeliverRobot("sumoistnoodle");
				UserData.Instance.SelectedRobotName = "sumoistnoodle";
				
 	
				Invoke("LoadMenu", 0);

			}

			if ( GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 + 140, 300, 100), "Continue Game") )
			{
				NPCManager.doneShowingPlayerNPC = true;
				Invoke("LoadMenu", 0);
			}

			if ( GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 + 260, 300, 100), "Delete Cloud Data") )
			{
			}
		}
	}
	
	private void LoadMenu()
	{
		Application.LoadLevel("InitialSplashOrIntro");
	}
}
