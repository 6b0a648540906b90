/*
 * Drives the photo screen. Awake wires the button callbacks, and Start finds the garage and GUI
 * cameras by object name, so both must exist in the scene. ShowScreen shows the buttons and loads
 * the selected robot's logo textures from Resources. The camera button hides the buttons, starts a
 * capture coroutine that writes a PNG, and schedules OpenSharePopUp 0.05 seconds later to restore
 * the buttons and open the sharing popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PhotoMode : MenuBaseScreen, IMenuScreen 
{
	private UIButton m_trans;
	private UIButton m_cameraButton;
	private UIButton m_homeButton;
	private GameObject m_robotLogo;
	
	private bool m_showPopUp = false;

    Camera cam;
    Camera guicam;
    
#region MONOBEHAVIOUR METHODS
	
    void Awake()
    {
        base.Awake();

		// Runs in Awake so the button and logo fields are set before ShowScreen uses them.
		GetAllHandler();
    }
    
	// Use this for initialization
	void Start()
    {
        base.Start();
		cam = GameObject.Find ("GarageCamera").GetComponent<Camera>();
		guicam = GameObject.Find ("GUICamera").GetComponent<Camera>();
	 }
    
#endregion

#region INHERITED_METHODS
	
	void Update()
    {
		base.Update(); 
	}	
	
#endregion
	
	public void	GetAllHandler()
	{	
		m_trans = transform.Find("CC/trans").GetComponent<UIButton>();
		m_homeButton = transform.Find("BL/home_button").GetComponent<UIButton>();
		m_cameraButton = transform.Find("BR/camera_button").GetComponent<UIButton>();
		m_robotLogo = transform.Find("TR/robot_logo").gameObject;

		m_homeButton.SetValueChangedDelegate(new EZValueChangedDelegate(HomeButtonDelegate));
		m_cameraButton.SetValueChangedDelegate(new EZValueChangedDelegate(CameraButtonDelegate));
	}	

	public void ShowScreen(bool immidiate = false)
	{
		m_showPopUp = false;
		gameObject.SetActive(true);
		
		// Update page with data
		m_homeButton.gameObject.SetActive(true);
		m_cameraButton.gameObject.SetActive(true);
		// Both textures are loaded by the selected robot's StateManagerDataName; the alpha mask
		// below uses the same name plus "_Alpha".
		m_robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + UserData.Instance.SelectedRobot.StateManagerDataName) as Texture;
		m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex",Resources.Load("menu_prefabs/robot_logo/" + UserData.Instance.SelectedRobot.StateManagerDataName + "_Alpha") as Texture);
	}
	
	public bool HideScreen(bool immidiate = false)
	{				
		gameObject.SetActive(false);
		
		return true;
	}
	
	/// <summary>
	/// method to update the buttons after returning from top part of menu
	/// </summary>
	public void UpdateScreen()
	{		

	}	
	
	/// <summary>
	/// method to go back to main vehicle screen
	/// </summary>
	public string BackScreenName()
	{
		return "GarageScreen";
	}	
	
    // Handles the button click
    void HomeButtonDelegate( IUIObject obj )
    {
        // Sound plays only once the effect dictionary has entries; the screen change happens
        // either way.
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
        }
        MenuControllerObject.ShowMenuScreen("GarageScreen");
    }

    void CameraButtonDelegate(IUIObject obj)
    {
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROBO_PHOTO_CLICK"], Globals.SFXVol, false, "amtag_SFX" );
		}

        // The buttons are hidden before the capture so they are left out of the image.
        m_cameraButton.gameObject.SetActive(false);
        m_homeButton.gameObject.SetActive(false);
		
		StartCoroutine( TakeScreenshot() );
		Invoke("OpenSharePopUp", 0.05f);
	}
	
	IEnumerator TakeScreenshot()
	{
		int width = Screen.width;
		int height = Screen.height;
		// Screens taller than 1200 pixels are captured at half size, so 2560x1600 becomes
		// 1280x800.
		if(Screen.height > 1200)
		{
			width /= 2;
			height /= 2;
		}
		// Rendering starts only after the current frame has finished.
		yield return new WaitForEndOfFrame();
		
        RenderTexture rt = new RenderTexture(width, height, 24);
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        cam.targetTexture = rt;
		cam.Render();
		RenderTexture.active = rt;
		
		screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenShot.Apply(false);
		cam.targetTexture = null;
		
      	// The GUI camera renders into the same texture after the game camera. The second read
      	// replaces the pixels, so the saved image is whatever the render texture holds after both
      	// cameras.
      	guicam.targetTexture =  rt;
		guicam.Render();
		RenderTexture.active = rt;
		
		screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenShot.Apply(false);
		guicam.targetTexture = null;
		
		RenderTexture.active = null;
		Destroy(rt);

		byte[] bytes = screenShot.EncodeToPNG();
		Destroy(screenShot);
		// The file name is fixed, so each photo overwrites the last one.
		string filename = "" + Application.persistentDataPath + "/Screenshot.png";
		System.IO.File.WriteAllBytes(filename, bytes);
	}
	
	void OpenSharePopUp ()
	{
		// Shows the buttons that were hidden for the capture again before the popup opens.
		m_cameraButton.gameObject.SetActive(true);
        m_homeButton.gameObject.SetActive(true);
		MenuControllerObject.ShowPopupScreen("PhotoSharePopUp");
	}
	
}
