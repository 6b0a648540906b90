/// <summary>
/// Base of the popups: showing activates the popup's object, hiding deactivates it.
/// </summary>
public class PopupBase : MenuBaseScreen, IMenuScreen
{
	public virtual void GetAllHandler()
	{
	}

	public virtual void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
	}

	public virtual bool HideScreen(bool immidiate = false)
	{
		gameObject.SetActive(false);
		return true;
	}

	public virtual void UpdateScreen()
	{
	}

	public virtual string BackScreenName()
	{
		return string.Empty;
	}
}
