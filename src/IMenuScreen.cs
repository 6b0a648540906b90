/// <summary>
/// A menu screen, drawer or popup that MenuController shows and hides.
/// </summary>
public interface IMenuScreen
{
	// Finds the child widgets and hooks their delegates (called from the screen's Awake).
	void GetAllHandler();

	// For popups, immidiate is true when another popup was open just before.
	void ShowScreen(bool immidiate = false);

	// Returns whether the screen really closed.
	bool HideScreen(bool immidiate = false);

	// Refreshes the screen after its data changed.
	void UpdateScreen();

	// Name of the screen the back key goes to; string.Empty asks to quit.
	string BackScreenName();
}
