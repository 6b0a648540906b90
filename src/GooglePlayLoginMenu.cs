/*
 * Login choice popup with two buttons under first_time_screen. Each button posts a named
 * notification through NotificationCenter with this screen as sender; whichever listener is
 * registered for "ContinueWithFTUE" or "LoginToGooglePlay" handles the result. Showing, hiding and
 * updating do nothing here beyond HideScreen reporting true.
 */
using UnityEngine;

public class GooglePlayLoginMenu : PopupBase, IMenuScreen
{
	#region Declarations
	private UIButton m_newUserButton;
	private UIButton m_gpLoginButton;
	#endregion

	#region Unity Methods
	private void Awake ()
	{
		base.Awake();
		GetAllHandler();
	}
	
	private void Start ()
	{
		base.Start();

	}
	
	private void Update ()
	{
		base.Update();
	}
	#endregion
	
	#region Core Methods
	public void GetAllHandler ()
	{
		base.GetAllHandler();
		m_newUserButton = transform.Find("first_time_screen/new_user").GetComponent<UIButton>();
		m_gpLoginButton = transform.Find("first_time_screen/google_play").GetComponent<UIButton>();
		
		m_newUserButton.SetValueChangedDelegate(NewUserButtonDelegate);
		m_gpLoginButton.SetValueChangedDelegate(GPLoginButtonDelegate);
	}
	
	public void ShowScreen(bool immidiate = false)
	{

	}
	
	public bool HideScreen(bool immidiate = false)
	{

		return true;
	}
	
	public void UpdateScreen()
	{
	}
	
	public string BackScreenName()
	{
		return string.Empty;
	}
	#endregion

	#region Delegates
	private void NewUserButtonDelegate(IUIObject obj)
	{
		NotificationCenter.Instance.PostNotification(this, "ContinueWithFTUE");
	}

	private void GPLoginButtonDelegate(IUIObject obj)
	{
		NotificationCenter.Instance.PostNotification(this, "LoginToGooglePlay");
	}
	#endregion
}
