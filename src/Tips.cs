/*
 * Shows a random loading tip on start, replacing it with a fight-tutorial line while early
 * tutorial stages are unfinished.
 */
using UnityEngine;
using System;

public class Tips : TorriMexBehaviour
{
	private const int m_iTotalTipsCount = 20;
	AsyncOperation ao;
	SpriteText m_tips; 
	
	void Awake()
	{
		m_tips = GameObject.Find("tips").GetComponent<SpriteText>();
	}
	
	void Start()
	{
		// Integer Random.Range excludes its upper bound, so this picks 1 to 19.
		int random_tip = UnityEngine.Random.Range(1, m_iTotalTipsCount);
		m_tips.Text = MenuBaseScreen.GetTextByTextID("game_tips_" + random_tip);
		if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE < eFTUE_STAGE.INTRO_HIT_LIST)
		{
			m_tips.Text = MenuBaseScreen.GetTextByTextID("npc_learn_fight_taunt");
		}
	}
}
