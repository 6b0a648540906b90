/*
 * Plays the fight's full-screen announcements and per-fighter pop-ups. Start caches every
 * animation, fade and damage number effect by child path, so the prefab must contain each named
 * child. Each announcement Show method stores its callback in a field of its own and starts a
 * coroutine. That coroutine plays a sound from UISFXHelper's dictionary when it has entries, plays
 * an animation, waits the clip length, then runs and clears the callback. The combo, ability name
 * and damage number methods pick the player or opponent copy by unit type.
 */
using UnityEngine;
using Blue.Core;
using System.Collections;

public class NotificationManager : PopupBase 
{
    /// <summary>
    /// Selects which damage number style ShowDamageNumber uses.
    /// </summary>
    public enum eAttackType
    {
        Light,
        Heavy,
        Special
    }

    public Camera guiCamera;

    private GameNotificationEffect m_fadeOutNE;
    private GameNotificationEffect m_fadeInNE;

    private Animation m_round1Anim;
    private Animation m_round2Anim;
    private Animation m_round3Anim;
    private Animation m_readyAnim;
    private Animation m_fightAnim;
    private Animation m_timeUpAnim;
    private Animation m_knockoutAnim;
    private Animation m_youWinAnim;
    private Animation m_youLoseAnim;

    private Animation m_playerQuickCombo;
    private Animation m_opponentQuickCombo;
    private Animation m_playerHeavyCombo;
    private Animation m_opponentHeavyCombo;

    private Animation m_defaultFight;
    private Animation m_timeLimitFight;
    private Animation m_survivalFight;
    private Animation m_roundFight;

    private GameNotificationEffect m_playerAbility;
    private GameNotificationEffect m_opponentAbility;

    /// <summary>
    /// Each field is read only when its coroutine finishes. A second Show call before then replaces
    /// the stored callback, so the first coroutine to finish runs the newer one and clears it.
    /// </summary>
    private System.Action m_fightStartCallback;
    private System.Action m_nextRoundCallback;
    private System.Action m_knockoutCallback;
    private System.Action m_timeUpCallback;
    private System.Action m_winCallback;
    private System.Action m_loseCallback;

    /// <summary>
    /// Damage number effects for light, heavy and special attacks, one set per side.
    /// </summary>
    private DamageNumberEffect m_playerDNE_LD;
    private DamageNumberEffect m_playerDNE_HD;
    private DamageNumberEffect m_playerDNE_SD;
    private DamageNumberEffect m_opponentDNE_LD;
    private DamageNumberEffect m_opponentDNE_HD;
    private DamageNumberEffect m_opponentDNE_SD;



    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();

        // Transform.Find returns null for a missing child, so each lookup throws if the prefab
        // lacks that path.
        m_fadeOutNE = transform.Find("fadeout").gameObject.GetComponent<GameNotificationEffect>();
        m_fadeInNE = transform.Find("fadein").gameObject.GetComponent<GameNotificationEffect>();

        m_round1Anim = transform.Find("round1").gameObject.GetComponent<Animation>();
        m_round2Anim = transform.Find("round2").gameObject.GetComponent<Animation>();
        m_round3Anim = transform.Find("round3").gameObject.GetComponent<Animation>();
        m_readyAnim = transform.Find("ready").gameObject.GetComponent<Animation>();
        m_fightAnim = transform.Find("fight").gameObject.GetComponent<Animation>();
        m_timeUpAnim = transform.Find("timeup").gameObject.GetComponent<Animation>();
        m_knockoutAnim = transform.Find("knockout").gameObject.GetComponent<Animation>();
        m_youWinAnim = transform.Find("youwin").gameObject.GetComponent<Animation>();
        m_youLoseAnim = transform.Find("youlose").gameObject.GetComponent<Animation>();

        m_playerQuickCombo = transform.Find("player/quick_combo").gameObject.GetComponent<Animation>();
        m_opponentQuickCombo = transform.Find("opponent/quick_combo").gameObject.GetComponent<Animation>();
        m_playerHeavyCombo = transform.Find("player/heavy_combo").gameObject.GetComponent<Animation>();
        m_opponentHeavyCombo = transform.Find("opponent/heavy_combo").gameObject.GetComponent<Animation>();

        m_defaultFight = transform.Find("komode").gameObject.GetComponent<Animation>();
        m_timeLimitFight = transform.Find("timemode").gameObject.GetComponent<Animation>();
        m_survivalFight = transform.Find("survivalmode").gameObject.GetComponent<Animation>();
        m_roundFight = transform.Find("roundmode").gameObject.GetComponent<Animation>();

		m_playerAbility = transform.Find("player/ability").gameObject.GetComponent<GameNotificationEffect>();
		m_opponentAbility = transform.Find("opponent/ability").gameObject.GetComponent<GameNotificationEffect>();

        m_playerDNE_LD = transform.Find("player/damage_LD").gameObject.GetComponent<DamageNumberEffect>();
        m_opponentDNE_LD = transform.Find("opponent/damage_LD").gameObject.GetComponent<DamageNumberEffect>();
        m_playerDNE_HD = transform.Find("player/damage_HD").gameObject.GetComponent<DamageNumberEffect>();
        m_opponentDNE_HD = transform.Find("opponent/damage_HD").gameObject.GetComponent<DamageNumberEffect>();
        m_playerDNE_SD = transform.Find("player/damage_SD").gameObject.GetComponent<DamageNumberEffect>();
        m_opponentDNE_SD = transform.Find("opponent/damage_SD").gameObject.GetComponent<DamageNumberEffect>();
    }
    protected override void Update()
    {
        base.Update();
    }

    private IEnumerator _showFightType()
    {
        // KO and TIME go straight to the ready-fight sequence, while SURVIVE first plays its
        // banner and waits for its clip length. ROUND never reaches here, because ShowFightStart
        // sends it to the round sequence.
        switch(Globals.FightType)
        {
            case eFightType.KO:
                StartCoroutine(_showReadyFight());
                break;

            case eFightType.TIME:
                StartCoroutine(_showReadyFight());
                break;

            case eFightType.SURVIVE:
                m_survivalFight.Play();

                // WaitForSeconds uses scaled time, so a zero timeScale holds every sequence at its
                // wait.
                float t = m_survivalFight.clip.length;

                yield return new WaitForSeconds(t);

                StartCoroutine(_showReadyFight());
                break;
        }
    }

    private IEnumerator _showReadyFight()
    {
        // Sound plays only once the UI sound dictionary has entries. A filled dictionary lacking
        // this key makes the lookup throw.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FIGHT"], Globals.SFXVol, false, "amtag_SFX");
        }
		m_fightAnim.Play();

		float t = m_fightAnim.clip.length;

		yield return new WaitForSeconds(t);

		// Cleared after use so the callback fires once.
		if (m_fightStartCallback != null)
		{
			m_fightStartCallback();
			m_fightStartCallback = null;
		}
	}
    /// <summary>
    /// For rounds 0 to 2, plays the numbered round banner, then the fight banner, then whichever
    /// fight-start or next-round callbacks are set. Any other round number skips straight to the
    /// fight banner; ShowNextRound(3, cb) plays only the fight banner before cb.
    /// </summary>
    private IEnumerator _showRoundFight(int round)
    {
        float t;

        switch (round)
        {
            case 0:
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROUND1"], Globals.SFXVol, false, "amtag_SFX");
                }
				m_round1Anim.Play();

				t = m_round1Anim.clip.length;

				yield return new WaitForSeconds(t);
				break;

			case 1:
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROUND2"], Globals.SFXVol, false, "amtag_SFX");
                }
				m_round2Anim.Play();

                t = m_round2Anim.clip.length;

				yield return new WaitForSeconds(t);
				break;

			case 2:
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROUND3"], Globals.SFXVol, false, "amtag_SFX");
                }
				m_round3Anim.Play();

                t = m_round3Anim.clip.length;

				yield return new WaitForSeconds(t);
				break;
        }

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FIGHT"], Globals.SFXVol, false, "amtag_SFX");
        }
		m_fightAnim.Play();

		t = m_fightAnim.clip.length;

		yield return new WaitForSeconds(t);

		// Both callbacks are checked, so this one coroutine ends either the first round started by
		// ShowFightStart or a later round started by ShowNextRound.
		if (m_fightStartCallback != null)
		{
			m_fightStartCallback();
			m_fightStartCallback = null;
		}

		if (m_nextRoundCallback != null)
		{
			m_nextRoundCallback();
			m_nextRoundCallback = null;
		}


    }
    private IEnumerator _showTimeUp()
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NO_TIME_LEFT"], Globals.SFXVol, false, "amtag_SFX");
        }

		m_timeUpAnim.Play();

		float t = m_timeUpAnim.clip.length;

		yield return new WaitForSeconds(t);

		if (m_timeUpCallback != null)
		{
			m_timeUpCallback();
			m_timeUpCallback = null;
		}
    }
    private IEnumerator _showKnockout()
    {
        // A short pause comes before the music fade and the knockout banner.
        yield return new WaitForSeconds(0.25f);

        // Background music fades out over the duration set for leaving the fight scene, in a
        // coroutine that runs alongside this one.
        if (AudioManager.acBGMusic != null)
        {
			StartCoroutine(
				AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromFightScene));
        }

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_KNOCK_DOWN"], Globals.SFXVol, false, "amtag_SFX");
        }

		m_knockoutAnim.Play();

		float t = m_knockoutAnim.clip.length;

		yield return new WaitForSeconds(t);

		if (m_knockoutCallback != null)
		{
			m_knockoutCallback();
			m_knockoutCallback = null;
		}
	}
    private IEnumerator _showWin()
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BATTLE_WON"], Globals.SFXVol, false, "amtag_SFX");
        }
		m_youWinAnim.Play();

		float t = m_youWinAnim.clip.length;

		yield return new WaitForSeconds(t);

		if (m_winCallback != null)
		{
			m_winCallback();
			m_winCallback = null;
		}
    }
    private IEnumerator _showLose()
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BATTLE_LOST"], Globals.SFXVol, false, "amtag_SFX");
        }
		m_youLoseAnim.Play();

		float t = m_youLoseAnim.clip.length;

		yield return new WaitForSeconds(t);

		if (m_loseCallback != null)
		{
			m_loseCallback();
			m_loseCallback = null;
		}
    }

    /// <summary>
    /// Both fades hand the callback to their effect objects; no field here holds it.
    /// </summary>
    public void FadeOut(bool disableOnComplete, System.Action callback)
    {
        m_fadeOutNE.Activate(disableOnComplete, callback);
    }
    public void FadeIn(bool disableOnComplete, System.Action callback)
    {
        m_fadeInNE.Activate(disableOnComplete, callback);
    }

    /// <summary>
    /// Stores the callback, then picks the sequence by fight type; a type not listed starts
    /// nothing, and the callback stays pending.
    /// </summary>
    public void ShowFightStart(System.Action callback)
    {
        m_fightStartCallback = callback;

        switch (Globals.FightType)
        {
            case eFightType.KO:
				StartCoroutine(_showFightType());
				break;

            case eFightType.TIME:
				StartCoroutine(_showFightType());
				break;

            case eFightType.SURVIVE:
				StartCoroutine(_showFightType());
				break;

            case eFightType.ROUND:
                StartCoroutine(_showRoundFight(0));
                break;
        }
    }
    public void ShowNextRound(int round, System.Action callback)
    {
        m_nextRoundCallback = callback;

        StartCoroutine(_showRoundFight(round));
    }
    public void ShowTimeUp(System.Action callback)
    {
        m_timeUpCallback = callback;

		StartCoroutine(_showTimeUp());
	}
    public void ShowKnockout(System.Action callback)
    {
        this.m_knockoutCallback = callback;
        this.StartCoroutine(this._showKnockout());
    }
    public void ShowWin(System.Action callback)
    {
        m_winCallback = callback;

		StartCoroutine(_showWin());
	}
    public void ShowLose(System.Action callback)
    {
        m_loseCallback = callback;

		StartCoroutine(_showLose());
	}

    /// <summary>
    /// The banner object is activated before playing, so an earlier HideCombos does not leave it
    /// hidden.
    /// </summary>
    public void ShowQuickCombo(eUnitType unitType)
    {
        if (unitType == eUnitType.Player)
        {
            m_playerQuickCombo.gameObject.SetActive(true);
            m_playerQuickCombo.Play();
        }
        if (unitType == eUnitType.Opponent)
        {
            m_opponentQuickCombo.gameObject.SetActive(true);
            m_opponentQuickCombo.Play();
        }
    }
    public void ShowHeavyCombo(eUnitType unitType)
    {
        if (unitType == eUnitType.Player)
        {
            m_playerHeavyCombo.gameObject.SetActive(true);
            m_playerHeavyCombo.Play();
        }
        if (unitType == eUnitType.Opponent)
        {
            m_opponentHeavyCombo.gameObject.SetActive(true);
            m_opponentHeavyCombo.Play();
        }
    }
    /// <summary>
    /// Hides all four combo banners regardless of side.
    /// </summary>
    public void HideCombos()
    {
        m_playerQuickCombo.gameObject.SetActive(false);
        m_opponentQuickCombo.gameObject.SetActive(false);
        m_playerHeavyCombo.gameObject.SetActive(false);
        m_opponentHeavyCombo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Looks up the display text by the ability's enum name, lower-cased, plus a _name suffix, then
    /// upper-cases the result; AutoRepair looks up autorepair_name.
    /// </summary>
    public void ShowAbilityName(eUnitType unitType, eRobotAbility ability)
    {
        if (unitType == eUnitType.Player)
        {
    		m_playerAbility.STText.Text = GetTextById(ability.ToString().ToLower()+"_name").ToUpper();
			m_playerAbility.Activate(false, null);
        }
        if (unitType == eUnitType.Opponent)
        {
        	m_opponentAbility.STText.Text = GetTextById(ability.ToString().ToLower()+"_name").ToUpper();
			m_opponentAbility.Activate(false, null);
        }
    }
    /// <summary>
    /// Deactivates the object directly, while the show path goes through the effect's Activate.
    /// </summary>
    public void HideAbilityName(eUnitType unitType)
    {
        if (unitType == eUnitType.Player)
        {
            m_playerAbility.gameObject.SetActive(false);
        }
        if (unitType == eUnitType.Opponent)
        {
            m_opponentAbility.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Damage below 1 shows nothing. The world position becomes guiCamera viewport coordinates, z
    /// is set to this object's depth, and the number moves 2 units up and 2 left for the player or
    /// 2 right for the opponent. A player hit at viewport (0.5, 0.4) shows at (-1.5, 2.4).
    /// </summary>
    public void ShowDamageNumber(eUnitType unitType, Vector3 pos, float damage, eAttackType type)
    {
        if (damage < 1f)
            return;

        pos = guiCamera.WorldToViewportPoint(pos);
        pos.z = transform.position.z;

        if (unitType == eUnitType.Player)
        {
            pos += new Vector3(-2f, 2f, 0f);

            switch (type)
            {
                case eAttackType.Light:
                    m_playerDNE_LD.ShowNumber(pos, damage);
                    break;

                case eAttackType.Heavy:
                    m_playerDNE_HD.ShowNumber(pos, damage);
                    break;

                case eAttackType.Special:
                    m_playerDNE_SD.ShowNumber(pos, damage);
                    break;
            }
        }
        if (unitType == eUnitType.Opponent)
        {
            pos += new Vector3(2f, 2f, 0f);

            switch (type)
            {
                case eAttackType.Light:
                    m_opponentDNE_LD.ShowNumber(pos, damage);
                    break;

                case eAttackType.Heavy:
                    m_opponentDNE_HD.ShowNumber(pos, damage);
                    break;

                case eAttackType.Special:
                    m_opponentDNE_SD.ShowNumber(pos, damage);
                    break;
            }
        }
    }
}
