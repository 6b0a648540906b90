/*
 * Shows the boss roster: one node per boss, each standing for a block of five map levels. Locked
 * bosses are greyed out, while unlocked ones show their stars out of 15 and move the map when
 * tapped. LoadBosses fills the nodes from player progression and picks which of the two pages,
 * gen1 or gen2, is visible. ActivateScreenWithEffect opens the roster and runs ActivateNewBoss,
 * which animates the cross on the block just finished and reveals the next boss. It then closes
 * the screen and calls the supplied callback. The static visibility flag is shared by every
 * instance.
 */
using UnityEngine;
using System.Collections;

public class HitList : MenuBaseScreen {

    public Transform[] nodes;
    public MapScreen mapScreen;
    Transition m_screenTransition;

    private UIButton m_trans;
    private UIButton m_g2NavButton;
    private UIButton m_g1NavButton;

    private GameObject m_gen1;
    private GameObject m_gen2;

    /// <summary>
    /// Set by ActivateScreenWithEffect and invoked at the very end of ActivateNewBoss; it stays
    /// null when the roster is opened with ActivateScreen.
    /// </summary>
    System.Action m_callback;

    /// <summary>
    /// Static, so IsVisible can be read without a reference; all instances share this one flag.
    /// </summary>
    private static bool m_isVisible = false;

    void Awake () {
        m_screenTransition = GetComponent<Transition>();

        m_gen1 = transform.Find("gen1").gameObject;
        m_gen2 = transform.Find("gen2").gameObject;

        m_g1NavButton = transform.Find("gen2/g1_nav_button").GetComponent<UIButton>();
        m_g2NavButton = transform.Find("gen1/g2_nav_button").GetComponent<UIButton>();

        m_trans = transform.Find("trans").GetComponent<UIButton>();


        m_g1NavButton.SetValueChangedDelegate(G1NavButtonDelegate);
        m_g2NavButton.SetValueChangedDelegate(G2NavButtonDelegate);
        m_trans.SetValueChangedDelegate(CloseHitListDelegate);

        // The full-screen tap catcher stays off until the roster is activated.
        m_trans.gameObject.SetActive(false);
    }


    void Start() {
        if (MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType == eFightType.BOSS) {
            LoadBosses();
        }
        else {
            // With zero delay, Invoke runs LoadBosses through Unity's invoke scheduling instead of
            // inside Start; only a boss-fight level loads it straight away.
            Invoke("LoadBosses", 0.0f);
        }
    }

    void Update() {
    }

    void LoadBosses () {
        string bossName;

        // Holds the map level of the boss on each node: 5 for nodes[0], 10 for nodes[1], and so
        // on, in steps of five.
        int index = 5;

        foreach (Transform obj in nodes) {
            bossName = MapScreenManager.Instance.MapDataList[index].BossName;

            // A node stays locked until progression passes the previous block: nodes[1] (index 10)
            // is locked while CurrentProgressionLevel is 5 or less. Locked nodes load the "_off"
            // texture and get no tap delegate.
            if (PlayerProgression.Instance.CurrentProgressionLevel <= index -5) {
                bossName += "_off";
                obj.GetComponent<UIButton>().controlIsEnabled = false;
            }
            else {
                int totalStars = 0;

                // Sums the stars of the five levels ending at the boss: for index 10 it adds
                // GetStarCount(6) through GetStarCount(10).
                for (int i=index-5; i < index; i++) {
                    totalStars += PlayerProgression.Instance.GetStarCount(i+1);
                }

                // Caps the label at 15 so it never reads above "15/15".
                totalStars = Mathf.Clamp(totalStars, 0, 15);

                obj.Find("total_stars").GetComponent<SpriteText>().Text = totalStars+"/15";
                obj.GetComponent<UIButton>().SetValueChangedDelegate(MapNavDelegate);
            }

            // The cross stays hidden while the boss level is not yet passed and has no stars.
            if (PlayerProgression.Instance.CurrentProgressionLevel <= index && PlayerProgression.Instance.GetStarCount(index) <= 0)
	            obj.Find("cross").gameObject.SetActive(false);

            GameObject bossObj = obj.Find("boss").gameObject;
            
            // The colour texture and its "_Alpha" companion are both loaded by the same name under
            // boss/other.
            bossObj.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/other/"+bossName) as Texture;
            bossObj.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("boss/other/"+bossName+"_Alpha") as Texture);

            index += 5;
        }


        // Players past level 30 open on the gen2 page and everyone else on gen1; the nav buttons
        // switch between the two pages.
        if (PlayerProgression.Instance.CurrentProgressionLevel > 30) {
            m_gen1.SetActive(false);
        }
        else {
            m_gen2.SetActive(false);
        }

    }

    void CloseHitListDelegate (IUIObject obj) {
    }

    void G1NavButtonDelegate (IUIObject obj) {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        m_gen1.SetActive(true);
        m_gen2.SetActive(false);
    }

    void G2NavButtonDelegate(IUIObject obj) {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        m_gen1.SetActive(false);
        m_gen2.SetActive(true);
    }

    void MapNavDelegate(IUIObject obj) {

        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        try {
            // The tapped node's GameObject name must be a number, which is used as the map page; a
            // non-numeric name throws, and the empty catch leaves the roster open.
            int pageIndex = System.Convert.ToInt32(obj.name);
            mapScreen.SetMapPage (pageIndex);

            DeactivateScreen();
        }
        catch { }
    }

    IEnumerator ActivateNewBoss () {
        // Integer division picks the node of the block just reached: level 10 gives index 2, so
        // nodes[1] gets the cross. CurrentProgressionLevel must be at least 5 for nodes[index-1]
        // to exist.
        int index = PlayerProgression.Instance.CurrentProgressionLevel / 5;

        yield return new WaitForSeconds(1.0f);

        nodes[index-1].Find("cross").gameObject.SetActive(true);
        nodes[index-1].Find("cross").GetChild(0).GetComponent<Animation>().Play();
        int totalStars = 0;

        int j = index * 5 - 4;

        while (j <= index * 5) {
            totalStars += PlayerProgression.Instance.GetStarCount(j);
            j ++;
        }

        totalStars = Mathf.Clamp(totalStars, 0, 15);
        nodes[index-1].Find("total_stars").GetComponent<SpriteText>().Text = totalStars+"/15";


        // A next boss is revealed only when another node follows the current one.
        if (index < nodes.Length) {
            yield return new WaitForSeconds(1.0f);

            string bossName = MapScreenManager.Instance.MapDataList[(index + 1) * 5].BossName;
            GameObject bossObj = nodes[index].Find("boss").gameObject;
            bossObj.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/other/"+bossName) as Texture;
            bossObj.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("boss/other/"+bossName+"_Alpha") as Texture);

            nodes[index].GetComponent<UIButton>().controlIsEnabled = true;
            nodes[index].GetComponent<UIButton>().SetValueChangedDelegate(MapNavDelegate);
            nodes[index].GetComponent<UIButton>().gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(2.0f);

        // Re-enables the tap catcher that ActivateScreenWithEffect disabled, before the screen is
        // hidden and the callback runs.
        m_trans.controlIsEnabled = true;
        
        DeactivateScreen();

        if (m_callback != null) {
            m_callback();
        }
    }

    public void ActivateScreen()
    {
        m_trans.gameObject.SetActive(true);
        m_screenTransition.TransitToOnScreen();
        m_isVisible = true;
    }

    public void ActivateScreenWithEffect(System.Action callback)
    {
        m_callback = callback;
        
        m_trans.gameObject.SetActive(true);
        // Background taps are blocked so the effect sequence cannot be closed halfway through.
        m_trans.controlIsEnabled = false;

        m_screenTransition.TransitToOnScreen();
        m_isVisible = true;

        StartCoroutine(ActivateNewBoss());
    }

    public void DeactivateScreen()
    {
        m_trans.gameObject.SetActive(false);
        m_screenTransition.TransitToOffScreen();
        m_isVisible = false;
    }
    public static bool IsVisible
    {
        get
        {
            return m_isVisible;
        }
    }
}
