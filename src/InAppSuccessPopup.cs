/*
 * Confirms a finished purchase. ShowPopup fills in the title, message and button caption, shows
 * the matching gem or gold pack image and, for two gift packs, writes the granted amount. Awake
 * gathers the pack images once from the children of gems/packs and gold/packs, and they are
 * matched to the purchase id by GameObject name. Confirm closes the popup and then calls the
 * stored callback with an empty string, while the close and background buttons only close it.
 * Closing deactivates the whole object and asks the menu controller to hide its mini popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InAppSuccessPopup : PopupBase, IMenuScreen {

    public enum ePurchaseType
    {
        None,
        Robot,
        Gems,
        Gold
    }
    
    UIButton m_trans;
    UIButton m_closeButton;

    SpriteText m_title;
    SpriteText m_msg1;

    SpriteText m_confirmText;
    UIButton m_confirmButton;

    ePurchaseType m_purchaseType;

    Action<string> m_callback;

    GameObject m_gameObject;
    /// <summary>
    /// Local position of the first child, captured in Awake and written back on every ShowPopup.
    /// </summary>
    Vector3 m_childDefaultPos;

    /// <summary>
    /// Filled once in Awake and never changed afterwards; each child's name is the purchase id it
    /// stands for.
    /// </summary>
    List<GameObject> m_gemsImgList = new List<GameObject>();
    List<GameObject> m_goldImgList = new List<GameObject>();

    GameObject m_gemsGroup;
    GameObject m_goldGroup;

    SpriteText m_gemsAmountText;
    SpriteText m_goldAmountText;
    
    public InAppSuccessPopup () : base() { }

    void Awake() {
        base.Awake();
        m_gameObject = gameObject;
        m_childDefaultPos = m_gameObject.transform.GetChild (0).localPosition;

        m_trans = transform.Find("bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("bg/close_button").GetComponent<UIButton>();
        m_confirmButton = transform.Find("confirm_button").GetComponent<UIButton>();

        m_title = transform.Find("title").GetComponent<SpriteText>();
        m_msg1 = transform.Find("msg1").GetComponent<SpriteText>();
        m_confirmText = transform.Find("confirm_button/confirm_text").GetComponent<SpriteText>();

        m_confirmButton.SetValueChangedDelegate(ConfirmButtonDelegate);
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);

        m_gemsGroup = transform.Find("gems").gameObject;
        m_goldGroup = transform.Find("gold").gameObject;

        Transform gemsTransform = transform.Find("gems/packs");

        foreach (Transform child in gemsTransform) {
            m_gemsImgList.Add(child.gameObject);
        }

        Transform goldTransform = transform.Find("gold/packs");

        foreach (Transform child in goldTransform) {
            m_goldImgList.Add(child.gameObject);
        }
    }
	
    void Start() {
        base.Start();
    }
	
    void Update() { 
        base.Update();
    }

    public void ShowScreen (bool immidiate = false) {
        base.ShowScreen(immidiate);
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

    void CloseButtonDelegate (IUIObject obj) {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Closing this way never invokes m_callback.
        ClosePopop();
    }

    void ClosePopop () {
        // The buttons are switched off here and switched back on in ShowPopup.
        m_confirmButton.gameObject.SetActive(false);
        m_closeButton.gameObject.SetActive(false);
        m_gameObject.SetActive (false);

        

        MenuControllerObject.HideMiniPopupScreen();
    }

    void ConfirmButtonDelegate (IUIObject obj) {
        ClosePopop();

        if (m_callback != null) {
            // Runs after the popup has closed and always passes an empty string.
            m_callback(string.Empty);
        }
    }

    void ActivateGold (string name) {
        m_gemsGroup.SetActive(false);
        m_goldGroup.SetActive(true);

        // Only the child whose name equals name stays active; for an id that matches no child,
        // every gold pack image is hidden.
        for (int i=0; i<m_goldImgList.Count; i++) {
            if (m_goldImgList[i].name == name) {
                m_goldImgList[i].SetActive(true);
            }
            else {
                m_goldImgList[i].SetActive(false);
            }
        }
    }
    void ActivateGems (string name) {
        m_goldGroup.SetActive(false);
        m_gemsGroup.SetActive(true);

        for (int i=0; i<m_gemsImgList.Count; i++) {
            if (m_gemsImgList[i].name == name) {
                m_gemsImgList[i].SetActive(true);
            }
            else {
                m_gemsImgList[i].SetActive(false);
            }
        }
    }

    public void ShowPopup (string title, string msg1, string buttonCaption, ePurchaseType purchaseType, string purchaseID, int amount, Action<string> callback, bool showArrow=false) {

        // Any generic popup that is open at the time is hidden first.
        if (GenericPopup.IsAnyPopupVisible)
            GenericPopup.HidePopup();

        // m_gameObject is set in Awake, so a call made before Awake has run does nothing.
        if (m_gameObject == null)
            return;

        Vector3 tempChild = m_childDefaultPos;

        m_callback = callback;
        m_gameObject.SetActive(true);

        m_title.Text = title;
        m_msg1.Text = msg1;

        m_purchaseType = purchaseType;

        switch (m_purchaseType) {
            case ePurchaseType.Gems:
                // Only these two pack ids get their amount label written; for any other id the
                // amount argument is ignored and the prefab's text stays.
                if (purchaseID == "gemspack0" || purchaseID == "gemspack8") {
                    m_gemsAmountText = transform.Find ("gems/packs/"+ purchaseID +"/amount/gift_amount").GetComponent<SpriteText>();
                    m_gemsAmountText.Text = amount.ToString();
                }
                ActivateGems(purchaseID);
                break;
            case ePurchaseType.Gold:
                if (purchaseID == "goldpack0" || purchaseID == "goldpack8") {
                    m_goldAmountText = transform.Find ("gold/packs/"+ purchaseID +"/amount/gift_amount").GetComponent<SpriteText>();
                    m_goldAmountText.Text = amount.ToString();
                }
                ActivateGold(purchaseID);
                break;
            // None and Robot hide every pack image; because ActivateGold runs last, the gold group
            // ends active but empty and the gems group ends inactive.
            default:
                ActivateGems(string.Empty);
                ActivateGold(string.Empty);
                break;
        }

        m_confirmButton.gameObject.SetActive(true);
        m_closeButton.gameObject.SetActive(true);

        m_confirmText.Text = buttonCaption;

        // Restores the first child's position captured in Awake.
        m_gameObject.transform.GetChild (0).localPosition = tempChild;

    }

    public void HidePopup () {
        ClosePopop();
    }
}
