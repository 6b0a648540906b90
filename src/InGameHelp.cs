/*
 * In-match help panel with a scrollable list and close controls. Awake finds the controls and
 * wires both the background and the close button to CloseButtonDelegate. It then hides the panel,
 * so the panel starts inactive, and ReadData puts one item for each data/help topic in the list.
 * ShowScreen fills in the topics' texts, activates the GameObject and lays the list out again,
 * while HideScreen and the close delegate deactivate it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameHelp : PopupBase, IMenuScreen {

    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIScrollList m_helpScrollList;

    List<HelpData> m_dataList;


    public InGameHelp () : base() { }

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

        m_trans = transform.Find("help/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("help/bg/close_button").GetComponent<UIButton>();
        m_helpScrollList = transform.Find("help/help_list").GetComponent<UIScrollList>();

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);

        // Hiding is the last step of setup, so the panel stays inactive until ShowScreen is
        // called.
        HideScreen();
    }


    public void ShowScreen (bool immidiate = false) {
        base.ShowScreen(immidiate);
        SetData();
        // The object is activated after the base call, and the list is laid out again every time
        // the panel opens.
        gameObject.SetActive (true);
        m_helpScrollList.PositionItems();
    }
    
    public bool HideScreen (bool immidiate = false) {
        base.HideScreen(immidiate);
        gameObject.SetActive(false);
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
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Unlike HideScreen, this only deactivates the object and never calls base.HideScreen.
        gameObject.SetActive (false);
    }

    private void ContactUsButtonDelegate (IUIObject obj)
    {

        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        Application.OpenURL("mailto:developer@studio.example?Subject=Whats%20Your%20Problem%20Dude!");
    }

    private void ReadData () {
        m_dataList = new List<HelpData>();

        TextAsset script = (TextAsset) Resources.Load("data/help");
        string whole_data = script.text;
        string[] entry = whole_data.Split('\n');

        foreach (string data in entry) {
            if (data.Contains("#") || string.IsNullOrEmpty(data))
                continue;

            string[] temp = data.Split(',');

            GameObject helpObj = Instantiate(Resources.Load("menu_prefabs/HelpContainer")) as GameObject;

            HelpData info = new HelpData(temp[0], temp[1]);
            m_dataList.Add(info);

            m_helpScrollList.AddItem(helpObj);
            m_helpScrollList.PositionItems();
        }
    }

    private void SetData () {
        for (int i = 0; i < m_helpScrollList.Count; i++) {
            GameObject helpObj = m_helpScrollList.GetItem(i).gameObject;

            SpriteText title = helpObj.transform.Find("title").GetComponent<SpriteText>();
            title.Text = GetTextById(m_dataList[i].title);

            SpriteText desc = helpObj.transform.Find("desc").GetComponent<SpriteText>();
            desc.Text = GetTextById(m_dataList[i].desc);
        }
    }

}
