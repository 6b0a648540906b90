/*
 * Keys of UISFXHelper.uiSfxDict (the first column of data/sfx/ui_sfx) that the code names.
 */
public class UISFXKeys
{
	public const string DIALOG_APPEAR = "_UI_DIALOG_APPEAR";
}
