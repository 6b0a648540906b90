/*
 * Drives the fight scene. Start builds both squads from Globals.PlayerSquad/OpponentSquad, links the
 * two fighters and hands them the HUD bars, ability UI, cameras, the QTE meter and the player's
 * controls. The door then opens, the fighters play their intro and NotificationManager's start signal
 * makes them ready to fight. TIME, ROUND and SURVIVE fights run a timer from Globals.FightTime; at
 * time-up the side that is behind (always the opponent in SURVIVE) is marked isTimeUp, which its
 * StateManager turns into disappointment and the other side's win. When a squad has no fighter left,
 * DeclareResult starts the next round (ROUND: best of three) or records the result, shows the banner
 * and goes back to the garage through the Loading scene, where MenuController opens the result screen.
 */
using UnityEngine;
using System.Collections;

public class InGameMenuController : TorriMexBehaviour
{
    /// <summary>
    /// Rounds a side must win in a ROUND fight.
    /// </summary>
    private const int ROUNDS_TO_WIN = 2;

    /// <summary>
    /// Set once the opening door transition has finished. PauseScreen clears it before it closes the
    /// door to restart or leave.
    /// </summary>
    public static bool DoorOpened = false;

    private SquadManager m_playerSquad;
    private SquadManager m_opponentSquad;
    private NotificationManager m_notiMgr;
    private SpecialCameraNew m_specialCam;
    private SpecialQTE m_specialQTE;
    private InputManager m_inputManager;
    private PauseScreen m_pauseScreen;
    private GameObject m_hud;
    private SpriteText m_timerText;

    private bool m_isTimerOn = false;
    private float m_timeLeft = 0f;
    private int m_playerRoundWins = 0;
    private int m_opponentRoundWins = 0;

    private bool HasTimer
    {
        get
        {
            return Globals.FightTime > 0f && (Globals.FightType == eFightType.TIME ||
                Globals.FightType == eFightType.ROUND || Globals.FightType == eFightType.SURVIVE);
        }
    }

    protected override void Start()
    {
        base.Start();

        DoorOpened = false;

        m_playerSquad = GameObject.Find("PlayerSquad").GetComponent<SquadManager>();
        m_opponentSquad = GameObject.Find("OpponentSqaud").GetComponent<SquadManager>();
        m_notiMgr = GameObject.Find("NotificationManager").GetComponent<NotificationManager>();
        m_specialCam = GameObject.Find("SpecialCamera").GetComponent<SpecialCameraNew>();
        m_inputManager = GameObject.Find("ControlSystem").transform.Find("BC/InputManager").GetComponent<InputManager>();
        m_specialQTE = transform.Find("special_qte").GetComponent<SpecialQTE>();
        m_hud = transform.Find("HUD").gameObject;
        m_timerText = transform.Find("HUD/timer").GetComponent<SpriteText>();
        m_timerText.Text = Mathf.CeilToInt(Globals.FightTime).ToString();
        m_timerText.gameObject.SetActive(HasTimer);

        // build the fighters
        m_playerSquad.opponentSquadMgr = m_opponentSquad;
        m_opponentSquad.opponentSquadMgr = m_playerSquad;
        m_playerSquad.inputManager = m_inputManager;
        m_playerSquad.Init(Globals.PlayerSquad, eUnitType.Player);
        m_opponentSquad.Init(Globals.OpponentSquad, eUnitType.Opponent);
        m_playerSquad.LoadSpecialMoveAnimation();
        m_opponentSquad.LoadSpecialMoveAnimation();

        // only the player's special move has the QTE meter; the AI's uses the fixed bonus
        SetupSquad(m_playerSquad, "player", m_specialQTE);
        SetupSquad(m_opponentSquad, "opponent", null);

        // the fighters use each other in their Start, so they are linked before the next frame
        StateManager player = m_playerSquad.ActiveSquadMember;
        StateManager opponent = m_opponentSquad.ActiveSquadMember;
        player.OpponentSM = opponent;
        opponent.OpponentSM = player;
        m_inputManager.ActivePlayerSM = player;

        GameCamera gameCamera = GameObject.Find("Main Camera").GetComponent<GameCamera>();
        gameCamera.Point1 = player.transform;
        gameCamera.Point2 = opponent.transform;

        StartCoroutine(OpenDoorAndStartFight());

        // the pause screen waits hidden for the HUD's pause button
        m_pauseScreen = GameObject.Find("PauseScreen").GetComponent<PauseScreen>();
        m_pauseScreen.HideScreen(true);
        transform.Find("HUD/pause_button").GetComponent<UIButton>().SetValueChangedDelegate(PauseButtonDelegate);
    }

    protected override void Update()
    {
        base.Update();

        if (m_isTimerOn == false)
            return;

        m_timeLeft -= Time.deltaTime;
        if (m_timeLeft <= 0f)
        {
            m_timeLeft = 0f;
            TimeUp();
        }

        m_timerText.Text = Mathf.CeilToInt(m_timeLeft).ToString();
    }

    /// <summary>
    /// Places each member on its squad's spot and gives it the side's HUD bars, the cameras and the
    /// QTE; the active member also gets the side's two ability displays.
    /// </summary>
    private void SetupSquad(SquadManager squad, string side, SpecialQTE qte)
    {
        Transform hud = transform.Find("HUD/" + side);

        for (int i = 0; i < squad.SquadMemebers.Count; i++)
        {
            StateManager sm = squad.SquadMemebers[i].sm;
            sm.transform.localPosition = Vector3.zero;
            sm.transform.localRotation = Quaternion.identity;
            sm.SpecialCam = m_specialCam;
            sm.SPQTE = qte;
            // HealthManager.Start may run before StateManager.Start, which also sets the side
            sm.HealthMgr.UnitType = sm.UnitType;
            sm.HealthMgr.HealthBar = hud.Find("health_bar").GetComponent<UIProgressBar>();
            sm.HealthMgr.LowHealthBar = hud.Find("low_health_bar").GetComponent<UIProgressBar>();
            sm.AbilityMgr.AbilityBar = hud.Find("ability_bar").GetComponent<UIProgressBar>();
            sm.RevengeMgr.RevengeBar = hud.Find("revenge_bar").GetComponent<UIProgressBar>();
        }

        StateManager active = squad.ActiveSquadMember;
        SetupAbilityUI(hud.Find("common_ability").GetComponent<AbilityUIController>(), active, active.MyInfo.CommonAbility);
        SetupAbilityUI(hud.Find("unique_ability").GetComponent<AbilityUIController>(), active, active.MyInfo.UniqueAbility);
    }

    private void SetupAbilityUI(AbilityUIController abilityUI, StateManager sm, RobotAbility ability)
    {
        abilityUI.RobotSM = sm;
        abilityUI.Ability = ability;

        // Activate would make an unusable ability usable
        if (ability.Status != eAbilityStatus.UNUSEABLE)
            abilityUI.Activate();
    }

    private IEnumerator OpenDoorAndStartFight()
    {
        // the fighters load their move tables in their own Start first
        yield return null;

        float doorTime = 0f;
        if (DoorSlider.Instance != null)
            doorTime = DoorSlider.Instance.OpenTheDoor();

        StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_FightScene, doorTime));

        yield return new WaitForSeconds(doorTime);
        DoorOpened = true;

        m_playerSquad.ActiveSquadMember.SetState("intro", 0.1f);
        m_opponentSquad.ActiveSquadMember.SetState("intro", 0.1f);
        m_notiMgr.ShowFightStart(StartFight);
    }

    /// <summary>
    /// The start signal of the fight and of every next round.
    /// </summary>
    private void StartFight()
    {
        m_playerSquad.ActiveSquadMember.IsReadyToFight = true;
        m_opponentSquad.ActiveSquadMember.IsReadyToFight = true;

        m_timeLeft = Globals.FightTime;
        m_isTimerOn = HasTimer;
    }

    private void TimeUp()
    {
        DisableTime();

        StateManager player = m_playerSquad.ActiveSquadMember;
        StateManager opponent = m_opponentSquad.ActiveSquadMember;
        player.IsReadyToFight = false;
        opponent.IsReadyToFight = false;

        // Surviving wins a SURVIVE fight; otherwise the squad with less health left loses, the
        // player on a tie. Only the loser is marked: it turns to disappointment and the opponent wins.
        StateManager loser = opponent;
        if (Globals.FightType != eFightType.SURVIVE &&
            m_playerSquad.MaxHealthPercentageOfSquad <= m_opponentSquad.MaxHealthPercentageOfSquad)
        {
            loser = player;
        }

        loser.isTimeUp = true;
        loser.SetState("stance", 0.1f);
        m_notiMgr.ShowTimeUp(null);
    }

    public void DisableTime()
    {
        m_isTimerOn = false;
    }

    public void HideHUD()
    {
        m_hud.SetActive(false);
    }

    public void ShowHUD()
    {
        m_hud.SetActive(true);
    }

    /// <summary>
    /// A knockout ends the exchange also when a special move dealt it, which leaves the fighters
    /// ready to fight.
    /// </summary>
    public void Knockout()
    {
        DisableTime();
        m_playerSquad.ActiveSquadMember.IsReadyToFight = false;
        m_opponentSquad.ActiveSquadMember.IsReadyToFight = false;

        m_notiMgr.ShowKnockout(null);
    }

    /// <summary>
    /// Called by the losing squad once it has no fighter left.
    /// </summary>
    public void DeclareResult()
    {
        bool playerWon = false;
        for (int i = 0; i < m_playerSquad.SquadMemebers.Count; i++)
        {
            if (m_playerSquad.SquadMemebers[i].IsDead == false)
                playerWon = true;
        }

        if (Globals.FightType == eFightType.ROUND)
        {
            if (playerWon)
                m_playerRoundWins++;
            else
                m_opponentRoundWins++;

            if (m_playerRoundWins < ROUNDS_TO_WIN && m_opponentRoundWins < ROUNDS_TO_WIN)
            {
                NextRound();
                return;
            }
        }

        if (playerWon)
        {
            Globals.FightResult = eFightResult.WIN;
            Globals.WinStarCount = m_playerSquad.ActiveSquadMember.HealthMgr.StarCount;
            m_notiMgr.ShowWin(LeaveFight);
        }
        else
        {
            Globals.FightResult = eFightResult.LOOSE;
            Globals.WinStarCount = 0;
            m_notiMgr.ShowLose(LeaveFight);
        }
    }

    private void NextRound()
    {
        ResetSquad(m_playerSquad);
        ResetSquad(m_opponentSquad);
        ShowHUD();

        m_notiMgr.ShowNextRound(m_playerRoundWins + m_opponentRoundWins, StartFight);
    }

    private void ResetSquad(SquadManager squad)
    {
        for (int i = 0; i < squad.SquadMemebers.Count; i++)
        {
            squad.SquadMemebers[i].IsDead = false;
            squad.SquadMemebers[i].sm.isTimeUp = false;
        }

        squad.Reset();
    }

    private void LeaveFight()
    {
        // the first tutorial fight hands over to the hit-list introduction on the map
        if (Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT &&
            FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.START_STAGE)
        {
            FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRO_HIT_LIST;
            FTUE.Instance.SaveCurrentFTUEStage();
        }

        // the fight used up its equipped boosts, as quitting it from the pause does
        BuffManager.Instance.ResetAllBuffs();

        float timer = 0f;
        if (DoorSlider.Instance != null)
        {
            DoorOpened = false;
            timer = DoorSlider.Instance.CloseTheDoor();
        }

        m_notiMgr.FadeIn(false, null);
        Invoke("LoadNextLevel", timer);
    }

    private void LoadNextLevel()
    {
        if (AudioManager.acBGMusic != null)
            AudioManager.StopAllInstancesWithClip(AudioManager.acBGMusic.name);

        LoadLevel.NextLevel = "grade1_garage";
        Application.LoadLevel("Loading");
    }

    private void PauseButtonDelegate(IUIObject obj)
    {
        m_pauseScreen.ShowScreen();
    }
}
