/*
 * Builds and shows an achievements popup. Awake looks up the buttons, the scroll list and the card
 * prefab. Start then makes one card per achievement entry, and every ShowScreen refreshes those
 * cards and the completed/total text. The Google Play button shows the achievements view when the
 * user is signed in and calls Initialize when not. A "GPLoginSuccessful" notification also opens
 * that view. Hiding the popup asks the user data screen to show its badges again.
 */
using System;
using Prime31;
using UnityEngine;

public class AchievementsPopupScreen : PopupBase, IMenuScreen
{
    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_challengeFriendButton;
    private UIButton m_googlePlayButton;
    private UIScrollList m_achievementScrollList;
    private GameObject m_achievementPrefab;
    private SpriteText m_achievementCompleteRatioText;

    //=========================================================
    //=========================================================
    protected override void Awake()
    {
        base.Awake ();
        // Fills the fields that Start and ShowScreen use, so it must run before them; Start relies
        // on m_achievementPrefab already being loaded here.
        GetAllHandler ();
    }

    protected override void Start ()
    {
        base.Start ();
        // Registers for the "GPLoginSuccessful" notification, which has the same name as the
        // private method GPLoginSuccessful below.
        NotificationCenter.Instance.AddObserver (this, "GPLoginSuccessful");
        // Cards are created only here; later showings refresh the existing cards through
        // UpdateAchievementList and never add new ones.
        MakeAchievementList ();
        m_challengeFriendButton.gameObject.SetActive (false);
        m_googlePlayButton.gameObject.SetActive (true);
    }

    protected override void Update ()
    {
        base.Update ();
    }

    //=========================================================
    //=========================================================
    #region Oveerride
    public void GetAllHandler()
    {
        base.GetAllHandler ();
        // Paths are relative to this transform; a missing child makes Find return null, and the
        // GetComponent call on it then throws.
        m_trans = transform.Find ("achievements/bg/trans").GetComponent<UIButton> ();
        m_closeButton = transform.Find ("achievements/bg/close_button").GetComponent<UIButton> ();
        m_challengeFriendButton = transform.Find ("achievements/challengefriend_button").GetComponent<UIButton> ();
        m_googlePlayButton = transform.Find ("achievements/googleplay_button").GetComponent<UIButton> ();
        m_achievementScrollList = transform.Find ("achievements/achievement_list").GetComponent<UIScrollList> ();
        m_achievementCompleteRatioText = transform.Find ("achievements/Completed_ratio").GetComponent<SpriteText> ();
        m_achievementPrefab = Resources.Load ("menu_prefabs/AchievementCardContainer") as GameObject;

        // Tapping the transparent background and tapping the close button both go through the same
        // close handler.
        m_trans.SetValueChangedDelegate (CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate (CloseButtonDelegate);
        m_challengeFriendButton.SetValueChangedDelegate (ChallengeFriendButtonDelegate);
        m_googlePlayButton.SetValueChangedDelegate (GooglePlayDelegate);
    }

    public void ShowScreen (bool immidiate = false)
    {
        base.ShowScreen (immidiate);
        // Cards are refreshed before PositionItems, so the list lays out cards that already hold
        // current data.
        UpdateAchievementList ();
        m_achievementScrollList.PositionItems ();
    }

    public bool HideScreen (bool immidiate = false)
    {
        base.HideScreen(immidiate);
        // After the base hide, the popup asks the user data screen to show its payout and
        // achievement badges.
        MenuControllerObject.UserDataScreenObject.ShowPayoutBadge ();
        MenuControllerObject.UserDataScreenObject.ShowAchievementBadge ();
        return true;
    }

    public void UpdateScreen ()
    {
        base.UpdateScreen ();
    }

    public string BackScreenName()
    {
        base.BackScreenName ();

        // The base result is ignored, and this screen always reports an empty back-screen name.
        return string.Empty;
    }
    #endregion

    //=========================================================
    //=========================================================
    #region Delegate
    private void CloseButtonDelegate (IUIObject obj)
    {
        // Each sound call first checks that the SFX dictionary is not empty, so no clip plays
        // before it is filled; once filled, it must contain the key that is looked up.
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }

        MenuControllerObject.HidePopupScreen();
    }

    private void GooglePlayDelegate (IUIObject obj)
    {
        // There are three outcomes: offline shows a no-internet popup, online and signed in opens
        // the achievements view, and online but not signed in calls Initialize instead.
        if (Utility.NetworkAvailability)
        {
            if (CustomGPManager.Instance.IsUserAuthenticated)
            {
                if (UISFXHelper.uiSfxDict.Count > 0) {
                    AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }

                CustomGPManager.Instance.ShowAchievements();
            }
            else
            {
                if (UISFXHelper.uiSfxDict.Count > 0) {
                    AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
                }

                CustomGPManager.Instance.Initialize();
            }
        }
        else
        {
            // A Confirm popup whose callback only plays a tap sound, whatever status it receives.
            GenericPopup.ShowPopup (GetTextById ("no_internet_heading"),
                                         GetTextById ("no_internet_msg"),
                                         string.Empty, GetTextById ("ok_text"),
                                         GenericPopup.PopupType.Confirm, status => {
                    if (UISFXHelper.uiSfxDict.Count > 0) {
                        AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                    }
                }, false
            );
        }
    }

    private void GPLoginSuccessful()
    {
        CustomGPManager.Instance.ShowAchievements();
    }

    private void ChallengeFriendButtonDelegate (IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }
    }
    #endregion

    //=========================================================
    //=========================================================
    #region AchievementList
    private void MakeAchievementList()
    {
        // With no entries, no cards are made; UpdateAchievementList then loops zero times and only
        // sets the ratio text.
        int count = AchievementManager.Instance.AchievementDataList.Count;
        if (count <= 0) {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            GameObject card = (GameObject)Instantiate (m_achievementPrefab);
            Transform cardContainer = card.transform.Find ("card");
            // Index i ties each card to the i-th entry, so list order follows AchievementDataList;
            // for example, three entries give cards filled with 0, 1 and 2.
            cardContainer.GetComponent<AchievementCard> ().FillBasicData (i);

            m_achievementScrollList.AddItem (card);
            // The list is positioned after every add, so a list of count cards is laid out count
            // times.
            m_achievementScrollList.PositionItems ();
        }
    }

    private void UpdateAchievementList()
    {
        // Each list item is expected to have a "card" child that carries an AchievementCard.
        for (int i = 0; i < m_achievementScrollList.Count; i++)
        {
            Transform card = m_achievementScrollList.GetItem (i).transform;
            Transform cardContainer = card.Find ("card");
            cardContainer.GetComponent<AchievementCard> ().UpdateData ();
        }

        // The localized format string gets the completed count as its first argument and the total
        // as its second.
        m_achievementCompleteRatioText.Text = string.Format (GetTextById ("Completed_ratio"),
                                              AchievementManager.Instance.TotalCompleteAchievements,
                                              AchievementManager.Instance.TotalAchievements);
    }

    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        // Sets this object's layer and then recurses into every child, so the whole hierarchy ends
        // up on the named layer.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);

        foreach (Transform child in trans) {
            ChangeLayersRecursively (child, layerName);
        }
    }
    #endregion

    //=========================================================
    //=========================================================
    public void UpdateAchievementCard()
    {
    }
}
