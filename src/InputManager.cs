/*
 * The player's fight controls. Each control under this object is a UIButton with a PMControl that
 * latches a press; Update turns this frame's presses into a request on the active player fighter:
 * the revenge special move when its bar is full, an ability that is ready, or an attack or block.
 * A move is played when the fighter is free to act; while it is busy in an attack, an attack request
 * is queued as the next combo step. The tap-and-swipe gestures request the same moves.
 */
using UnityEngine;

public class InputManager : TorriMexBehaviour
{
    private StateManager m_activePlayerSM;

    private PMControl m_lightAttack;
    private PMControl m_heavyAttack;
    private PMControl m_block;
    private PMControl m_commonAbility;
    private PMControl m_uniqueAbility;
    private PMControl m_specialMove;

    public StateManager ActivePlayerSM
    {
        get { return m_activePlayerSM; }
        set { m_activePlayerSM = value; }
    }

    private bool IsFreeToAct
    {
        get { return m_activePlayerSM != null && m_activePlayerSM.IsReadyToFight && m_activePlayerSM.IsReadyToAct; }
    }

    protected override void Awake()
    {
        base.Awake();

        m_lightAttack = transform.Find("light_attack").GetComponent<PMControl>();
        m_heavyAttack = transform.Find("heavy_attack").GetComponent<PMControl>();
        m_block = transform.Find("block").GetComponent<PMControl>();
        m_commonAbility = transform.Find("common_ability").GetComponent<PMControl>();
        m_uniqueAbility = transform.Find("unique_ability").GetComponent<PMControl>();
        m_specialMove = transform.Find("special_move").GetComponent<PMControl>();

        TrackTapAndSwipe.Tap = delegate { RequestMove("lightattack"); };
        TrackTapAndSwipe.Swipe = delegate { RequestMove("heavyattack"); };
        TrackTapAndSwipe.TapAndHold = delegate { RequestMove("block"); };
    }

    protected override void Update()
    {
        base.Update();

        // Every press is read, and so cleared, each frame: a press made while the fighter can't act
        // is dropped, not kept for later.
        bool lightAttack = m_lightAttack.IsPressed;
        bool heavyAttack = m_heavyAttack.IsPressed;
        bool block = m_block.IsPressed || m_block.IsHoldDown;
        bool commonAbility = m_commonAbility.IsPressed;
        bool uniqueAbility = m_uniqueAbility.IsPressed;
        bool specialMove = m_specialMove.IsPressed;

        if (specialMove && ExecuteRevenge())
            return;
        if (commonAbility && ActivateAbility(true))
            return;
        if (uniqueAbility && ActivateAbility(false))
            return;

        if (lightAttack)
            RequestMove("lightattack");
        else if (heavyAttack)
            RequestMove("heavyattack");
        else if (block)
            RequestMove("block");
    }

    private void RequestMove(string stateName)
    {
        // the special move resolves only when its own clip ends
        if (m_activePlayerSM == null || m_activePlayerSM.IsReadyToFight == false || m_activePlayerSM.IsInSpecialMove)
            return;

        if (m_activePlayerSM.IsReadyToAct)
            m_activePlayerSM.SetState(stateName, 0.1f);
        else if (m_activePlayerSM.IsInAction && m_activePlayerSM.IsThisAction(stateName))
            m_activePlayerSM.QueuedStateName = stateName;
    }

    private bool ExecuteRevenge()
    {
        if (!IsFreeToAct || !m_activePlayerSM.RevengeMgr.IsBarFull || !m_activePlayerSM.IsReadyToActivateRevenge)
            return false;

        m_activePlayerSM.ExecuteSpecialMove1();
        return true;
    }

    /// <summary>
    /// The same steps as the AI's activation: the other slot loses its turn, the meter is spent and
    /// the opponent freezes while activateability plays.
    /// </summary>
    private bool ActivateAbility(bool common)
    {
        if (!IsFreeToAct || !m_activePlayerSM.IsReadyToActivateAbility)
            return false;

        RobotAbility ability = common ? m_activePlayerSM.MyInfo.CommonAbility : m_activePlayerSM.MyInfo.UniqueAbility;
        RobotAbility otherAbility = common ? m_activePlayerSM.MyInfo.UniqueAbility : m_activePlayerSM.MyInfo.CommonAbility;
        if (ability.Status != eAbilityStatus.ReadyToActive)
            return false;

        ability.Status = eAbilityStatus.Activating;
        if (otherAbility.Status == eAbilityStatus.ReadyToActive)
            otherAbility.Status = eAbilityStatus.Inactive;

        m_activePlayerSM.AbilityMgr.ReduceAbilityPoints(100f);
        m_activePlayerSM.OpponentSM.Pause(true);
        m_activePlayerSM.SetState("activateability", 0.1f);

        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BTN_ABILITY_ACTIVATION"], Globals.SFXVol, false, "amtag_SFX");

        return true;
    }
}
