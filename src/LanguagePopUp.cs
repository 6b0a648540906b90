/*
 * Lists the languages read from a text resource as buttons in a scroll list and switches the game
 * language when one is tapped. The list is built only once, from Awake through GetAllHandler;
 * ShowScreen just repositions its items. Each button holds the enum name in a label on the HideGUI
 * layer. The tap handler parses that name into an eLanguages value, then refreshes the player name
 * and the garage screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LanguagePopUp : PopupBase, IMenuScreen
{
	private UIButton m_trans;
	private UIButton m_closeButton;
	private UIButton m_backButton;
	private UIScrollList m_languageScrollList;
	
	#region Monobehaviour Functions boilerplate
	
	void Awake()
	{
		base.Awake();
		GetAllHandler();
		
	}
	
	void Start()
	{
		base.Start();
	}
	
	void Update()
	{
		base.Update();
	}
	
	public void GetAllHandler()
	{
		base.GetAllHandler();
		
		m_trans = transform.Find( "language/bg/trans" ).GetComponent<UIButton>();
		m_closeButton = transform.Find( "language/bg/close_button" ).GetComponent<UIButton>();
		m_backButton = transform.Find( "language/back_button" ).GetComponent<UIButton>();
		m_languageScrollList = transform.Find( "language/language_scroll_list" ).GetComponent<UIScrollList>();
		
		m_trans.SetValueChangedDelegate( CloseButtonDelegate );
		m_closeButton.SetValueChangedDelegate( CloseButtonDelegate );
		m_backButton.SetValueChangedDelegate( BackButtonDelegate );
		
		ReadDataAndMakeList();
	}
	
	public void ShowScreen( bool immidiate = false )
	{
		base.ShowScreen( immidiate );
		
		m_languageScrollList.PositionItems();
	}
	
	public bool HideScreen( bool immidiate = false )
	{
		base.HideScreen( immidiate );
		
		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen();
	}
	
	public string BackScreenName()
	{
		base.BackScreenName();
		return String.Empty;
	}
	
	#endregion
	
	private void BackButtonDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX" );

		// Back reopens the settings popup, while the close button and backdrop just hide this
		// popup.
		MenuControllerObject.ShowPopupScreen( "SettingsPopupScreen" );
	}
	
	private void CloseButtonDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX" );

		MenuControllerObject.HidePopupScreen();
	}
	
	private void ReadDataAndMakeList()
	{
		List<string> languageNames = new List<string>();
		List<string> languages = new List<string>();
		
		TextAsset textFile = ( TextAsset )Resources.Load( "data/multilangual/languages" );
		
		// Lines that end in "\r" still work, because each field is trimmed.
		string[] equationList = textFile.text.Split( '\n' );
		
		foreach( string perEqn in equationList )
		{
			// Blank lines and any line containing '#' anywhere are skipped. Every other line must
			// contain a '~', or reading values[1] throws.
			if( perEqn.Contains( "#" ) || string.IsNullOrEmpty( perEqn.Trim() ) )
				continue;
			
			string[] values = perEqn.Split( '~' );
			
			// The text before '~' becomes the enum name in the hidden label; the text after it
			// becomes the visible label.
			languageNames.Add( values[0].Trim() );
			
			languages.Add( values[1].Trim() );
		}
		
		for( int i = 0; i < languageNames.Count; i++ )
		{
			GameObject containerObj = ( GameObject )Instantiate( Resources.Load( "menu_prefabs/Language_container" ) );
			
			UIButton languageBtn = containerObj.transform.Find( "language_button" ).GetComponent<UIButton>();
			
			languageBtn.SetValueChangedDelegate( ChangeLanguageDelegate );
			
			m_languageScrollList.AddItem( containerObj );
			
			m_languageScrollList.PositionItems();
			
			SpriteText langLable = containerObj.transform.Find( "language_button/lang_label" ).GetComponent<SpriteText>();
			langLable.Text = languages[i];
			
			SpriteText langUsedLable = containerObj.transform.Find( "language_button/language_used" ).GetComponent<SpriteText>();
			langUsedLable.Text = languageNames[i];

			// The enum-name label is moved to the HideGUI layer; ChangeLanguageDelegate still
			// reads its text.
			langUsedLable.gameObject.layer = LayerMask.NameToLayer("HideGUI");
			
		}
		
	}
	
	private void ChangeLanguageDelegate( IUIObject obj )
	{
		if( UISFXHelper.uiSfxDict.Count > 0 )
			AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX" );
		
		UIButton langBtn = ( UIButton )obj;
		
		string language = langBtn.transform.Find( "language_used" ).GetComponent<SpriteText>().Text;
		
		// Enum.Parse throws ArgumentException unless the hidden text exactly matches an eLanguages
		// name, including case.
		eLanguages lan = ( eLanguages )Enum.Parse( typeof( eLanguages ), language );
		
		MenuBaseScreen.ChangeLanguage( lan );
		
		// After the switch, the player name and the garage screen are refreshed to pick up the new
		// language.
		MenuControllerObject.UserDataScreenObject.SetPlayerName();


		MenuControllerObject.GarageScreenObject.UpdateScreen();


	}
}
