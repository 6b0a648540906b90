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

	// A buy button's purchase: without a connection the player is asked to connect first, otherwise
	// the store is opened on the product and bought is called back once it is paid.
	protected void BuyStoreProduct(string productId, System.Action<int> bought)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}

		if (Utility.NetworkAvailability == false)
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty,
				GetTextById("ok_text"), GenericPopup.PopupType.Confirm, status => { }, false);
			return;
		}

		GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), string.Empty,
			string.Empty, GenericPopup.PopupType.None, status => { }, false);

		IAPManager.Instance.BuyProduct(productId, bought);
	}
}
