/*
 * Shows a scrollable help list built from the "data/help" text resource, with buttons to close it,
 * go back to the settings popup or open a mail draft to support. Awake finds the child controls
 * and wires their delegates, then ReadData parses the file once. For each entry it creates one
 * HelpContainer item and stores the entry's text ids in m_dataList in the same order. Each
 * ShowScreen calls SetData, which looks those ids up again through GetTextById, so the visible
 * text is refreshed every time the popup opens.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Holds a pair of text ids, not display text; the strings shown are looked up from them with
/// GetTextById.
/// </summary>
public struct HelpData {
    public string title;
    public string desc;

    public HelpData (string _title, string _desc) {
        title = _title;
        desc = _desc;
    }
}

public class HelpPopUp : PopupBase, IMenuScreen {

    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_backButton;
    private UIButton m_contactButton;
    private UIScrollList m_helpScrollList;

    /// <summary>
    /// Runs in parallel with the scroll list items: entry i holds the ids for item i, because both
    /// are filled in the same ReadData loop and SetData indexes them together.
    /// </summary>
    List<HelpData> m_dataList;


    public HelpPopUp () : base() { }

    protected override void Awake() {
        base.Awake();
        GetAllHandler();
        ReadData();
    }
	
    protected override void Start() {
        base.Start();
    }
	
    protected override void Update() { 
        base.Update();
    }

    public void GetAllHandler () {
        base.GetAllHandler();

        // Paths are relative to this popup's transform; a missing child makes Find return null, so
        // the GetComponent call on it throws.
        m_trans = transform.Find("help/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("help/bg/close_button").GetComponent<UIButton>();
        m_backButton = transform.Find("help/back_button").GetComponent<UIButton>();
        m_contactButton = transform.Find("help/contactus_button").GetComponent<UIButton>();
        m_helpScrollList = transform.Find("help/help_list").GetComponent<UIScrollList>();

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_backButton.SetValueChangedDelegate(BackButtonDelegate);
        m_contactButton.SetValueChangedDelegate(ContactUsButtonDelegate);
    }


    public void ShowScreen (bool immidiate = false) {
        base.ShowScreen(immidiate);
        SetData();
    }
    
    public bool HideScreen (bool immidiate = false) {
        base.HideScreen(immidiate);
        return true;
    }

    public void UpdateScreen () {
        base.UpdateScreen();
    }

    public string BackScreenName () {
        base.BackScreenName();
        return string.Empty;
    }


    private void CloseButtonDelegate (IUIObject obj)
    {
        // The clip plays only once the sound dictionary has been filled; before that the button
        // still works, silently.
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.HidePopupScreen();
    }

    private void BackButtonDelegate (IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.ShowPopupScreen("SettingsPopupScreen");
    }

    private void ContactUsButtonDelegate (IUIObject obj)
    {

        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // Opens a mail draft through the platform's mailto handler, with the subject line
        // prefilled and its spaces encoded as %20.
        Application.OpenURL("mailto:support@studio.example?Subject=How%20can%20we%20help%20you?");
	}


    private void ReadData () {
        m_dataList = new List<HelpData>();

        // Each line of the data/help text resource is one entry.
        TextAsset script = (TextAsset) Resources.Load("data/help");
        string whole_data = script.text;
        string[] entry = whole_data.Split('\n');

        foreach (string data in entry) {
            // Any line containing '#' anywhere is skipped, as are empty lines, so both "# note"
            // and "a,b#c" are ignored.
            if (data.Contains("#") || string.IsNullOrEmpty(data))
                continue;

            // The first two comma fields are the title id and the description id, so each kept
            // line needs at least one comma; for "t1,d1,x" the third field is ignored.
            string[] temp = data.Split(',');

            GameObject helpObj = Instantiate(Resources.Load("menu_prefabs/HelpContainer")) as GameObject;

            HelpData info = new HelpData(temp[0], temp[1]);
            m_dataList.Add(info);

            SpriteText title = helpObj.transform.Find("title").GetComponent<SpriteText>();
            // Text is filled in here as well as in SetData, so the item is readable even before
            // the first ShowScreen.
            title.Text = GetTextById(info.title);

            SpriteText desc = helpObj.transform.Find("desc").GetComponent<SpriteText>();
            desc.Text = GetTextById(info.desc);

            m_helpScrollList.AddItem(helpObj);
            m_helpScrollList.PositionItems();
        }
    }

    private void SetData () {
        // Walks the scroll list by position and relies on it still matching the order of
        // m_dataList; no items are added or removed after ReadData in this class.
        for (int i = 0; i < m_helpScrollList.Count; i++) {
            GameObject helpObj = m_helpScrollList.GetItem(i).gameObject;

            SpriteText title = helpObj.transform.Find("title").GetComponent<SpriteText>();
            title.Text = GetTextById(m_dataList[i].title);

            SpriteText desc = helpObj.transform.Find("desc").GetComponent<SpriteText>();
            desc.Text = GetTextById(m_dataList[i].desc);
        }

        // Lays the items out again after their texts were replaced.
        m_helpScrollList.PositionItems();
    }

}
