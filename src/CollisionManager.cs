/*
 * Decides how this fighter reacts when an opponent's action reaches it. Start loads a table from a
 * Resources text file that maps each action name to a hit reaction and a block reaction.
 * CollisionDetection then picks one entry based on blocking and the abilities active on both
 * fighters, sets that state on the StateManager, and reports whether the hit got through.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(StateManager))]
public class CollisionManager : TorriMexBehaviour
{
	private StateManager m_mySM = null;
	private Dictionary<string, ReactionStates> m_reactionOfAction = new Dictionary<string, ReactionStates>();
	
	private struct ReactionStates
	{
		public string HitReaction;
		public string BlockReaction;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		
		m_mySM = GetComponent<StateManager>();
		
		LoadReactionOfActionData();
	}

	protected override void Update()
	{	
		base.Update();
	}
	
	/// <summary>
	/// Returns true only when a reaction other than blockreaction is set; special moves,
	/// activateability and death all return false early.
	/// </summary>
	public bool CollisionDetection(string opponentAction)
	{
		bool stop = false;
		
		if( opponentAction.Contains("specialmove"))
		{
			m_mySM.ChangeVisualProperty (true);
			return stop;	
		}
		
		if(m_mySM.StateName == "activateability")
		{
			return stop;	
		}
		
		if(m_mySM.StateName == "death")
        {
            return stop;
        }
		
		string reactionState = "";
		
		if(m_mySM.IsInBlock)
		{
			// An opponentAction missing from the table throws KeyNotFoundException here and in the
			// lookups below.
			reactionState = m_reactionOfAction[opponentAction].BlockReaction;
			
			if(m_mySM.OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && m_mySM.OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.OverPower)
			{
				reactionState = m_reactionOfAction[opponentAction].HitReaction;
			}
			if(m_mySM.OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && m_mySM.OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.OverPower)
			{
				reactionState = m_reactionOfAction[opponentAction].HitReaction;
			}
		}
		else
		{
			reactionState = m_reactionOfAction[opponentAction].HitReaction;
		}
		
		// An opponent's active OverPower forces the hit reaction whether or not this fighter
		// blocks, overriding a block choice.
		if(m_mySM.OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && m_mySM.OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.OverPower)
		{
			reactionState = m_reactionOfAction[opponentAction].HitReaction;
		}
		if(m_mySM.OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && m_mySM.OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.OverPower)
		{
			reactionState = m_reactionOfAction[opponentAction].HitReaction;
		}
		
		// Evade on this fighter is checked last, so it wins over both block and OverPower.
		if(m_mySM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && m_mySM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Evade)
		{
			reactionState = "evade";
		}
		if(m_mySM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && m_mySM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Evade)
		{
			reactionState = "evade";
		}
		
		if(reactionState == "blockreaction")
		{
			m_mySM.SetState(reactionState, 0f);
		}
		else
		{
			m_mySM.SetState(reactionState, 0.1f);
		}
		
		return (reactionState != "blockreaction");
	}

	private void LoadReactionOfActionData()
    {
        // Each non-empty line not starting with # is action,hitReaction,blockReaction; a line with
        // fewer than three fields throws IndexOutOfRangeException, and a repeated action throws
        // ArgumentException from Add.
        TextAsset ira = (TextAsset)Resources.Load("data/reactions_config", typeof(TextAsset));
        string[] record_strings = ira.text.Split('\n');
        foreach (string record in record_strings)
        {
            if (!string.IsNullOrEmpty(record) && !record.StartsWith("#"))
            {
                string[] data = record.Split(',');
				
				ReactionStates reactionState = new ReactionStates();
				
				reactionState.HitReaction = data[1];
				reactionState.BlockReaction = data[2];
				
                m_reactionOfAction.Add(data[0], reactionState);
            }
        }
    }
}
