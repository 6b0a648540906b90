using UnityEngine;
using System;

public class NPCManager : TorriMexBehaviour
{
    public static NPCManager Instance = new NPCManager();

    public static bool doneShowingPlayerNPC = false;


    private static GameObject m_gameObject;
    private static GameObject m_objTrans;
    private UIButton m_trans;

    private static Transition m_supportCharacter;
    private static InfoBubble m_infoBubble;
    private static Transform m_infoPointSC;

    private static Transition m_opponentCharacter;
    private static Transform m_infoPointVC;

    private static Action m_callback;
    private static string m_title;
    private static string m_msg;

    void Awake()
    {
        base.Awake();
        Instance = this;
        m_gameObject = this.gameObject;

        m_objTrans = this.transform.Find("CC/trans").gameObject;

        m_supportCharacter = this.transform.Find("BL/support").GetComponent<Transition>();
        m_infoPointSC = this.transform.Find("BL/info_point");

        m_opponentCharacter = this.transform.Find("BR/opponent").GetComponent<Transition>();
        m_infoPointVC = this.transform.Find("BR/info_point");

        m_infoBubble = this.transform.Find("Generic").GetComponent<InfoBubble>();

        if (CustomPlayerPref.HasKey("_kDoneShowingPlayerNPC") && CustomPlayerPref.GetInt("_kDoneShowingPlayerNPC") == 1 && FTUE.Instance.CurrentStageFTUE != eFTUE_STAGE.START_STAGE)
        {
            doneShowingPlayerNPC = true;
        }     
    }

    void Start()
    {
        base.Start();
        m_trans = this.transform.Find("Generic/trans").GetComponent<UIButton>();
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);

        m_objTrans.SetActive(false);
    }


    void Update()
    {
        base.Update();
    }

    public void CloseSupport()
    {
        CloseButtonDelegate(m_trans);
    }

    public void CloseButtonDelegate(IUIObject obj)
    {
        if (obj == m_trans)
        {
            Globals.OpenRobotDrawerGeneration = eGenerationType.NONE;
        }

        m_infoBubble.HideInfoBubble();
        Invoke("Close", m_infoBubble.fadeTime);

        
    }

    void Close()
    {
#if !UNITY_WP8_1      
            m_supportCharacter.TransitToOffScreen(null);
            m_opponentCharacter.TransitToOffScreen(null);
#else
        if (m_infoPointSC.transform.position.x < 0)
        {
            m_supportCharacter.TransitToOffScreen(null);
        }
        else
        {
            m_opponentCharacter.TransitToOffScreen(null);
        }
       
#endif

        m_objTrans.SetActive(false);
        if (m_callback != null)
        {
            m_callback();
        }
    }

    public static bool IsNPCVisible
    {
        get { return m_infoBubble.IsVisibe; }
    }

    public static void ShowPlayerSupportCharacter(string title, string msg, InfoBubble.eCallOfAction callOfAtion = InfoBubble.eCallOfAction.None, Action callback = null)
    {
        CustomPlayerPref.SetInt("_kDoneShowingPlayerNPC", 1);

        doneShowingPlayerNPC = true;
        m_objTrans.SetActive(true);
        m_objTrans.GetComponent<UIButton>().controlIsEnabled = true;
        m_title = title;
        m_msg = msg;
        m_callback = callback;
        m_supportCharacter.TransitToOnScreen(()=>
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXKeys.DIALOG_APPEAR], Globals.SFXVol, false, "amtag_SFX");
            }
            m_infoBubble.ShowInfoBubble(m_infoPointSC.position, InfoBubble.eBubbleAlignement.BottomLeft, m_title, m_msg, 8.0f, callOfAtion);

        });
    }

    public static void ShowNPCSupportCharacter(string title, string msg, string npc, Action callback)
    {
        m_objTrans.SetActive(true);
        m_objTrans.GetComponent<UIButton>().controlIsEnabled = true;
        m_title = title;
        m_msg = msg;
        m_callback = callback;

        Texture icon = (Texture)Resources.Load("boss/map/"+npc);
        m_opponentCharacter.GetComponent<Renderer>().material.mainTexture = icon;
        m_opponentCharacter.TransitToOnScreen(() =>
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXKeys.DIALOG_APPEAR], Globals.SFXVol, false, "amtag_SFX");
            }
            m_infoBubble.ShowInfoBubble(m_infoPointVC.position, InfoBubble.eBubbleAlignement.BottomRight, m_title, m_msg, 8.0f, InfoBubble.eCallOfAction.None);
        });
    }

    public static void ShowNPCSupportCharacter(string title, string msg , string npc, InfoBubble.eCallOfAction callOfAtion, Action callback)
    {
        m_objTrans.SetActive(true);
        m_title = title;
        m_msg = msg;
        m_callback = callback;

        Texture icon = (Texture)Resources.Load("boss/map/" + npc);
        m_opponentCharacter.GetComponent<Renderer>().material.mainTexture = icon;
        m_opponentCharacter.TransitToOnScreen(() =>
        {
            if (UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXKeys.DIALOG_APPEAR], Globals.SFXVol, false, "amtag_SFX");
            }
            m_infoBubble.ShowInfoBubble(m_infoPointVC.position, InfoBubble.eBubbleAlignement.BottomRight, m_title, m_msg, 8.0f, callOfAtion);
        });
    }

}
