/*
 * Tags out automatically for the SquadManager on the same object. When the active member's health
 * fraction falls below a threshold, a coroutine waits until that member is idle, switches, and
 * points the camera's Point2 at the new member. It then sets the next threshold to half the
 * squad's best health fraction. A threshold of 0 stops all further switching.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SquadManager))]

public class TagTeamAI : MonoBehaviour
{

	public GameCamera gameCamera;


	private float m_healthSwitchPercentage = 0.5f;

	private SquadManager m_squadManager;
	/// <summary>
	/// Keeps Update from starting a second coroutine while one is pending.
	/// </summary>
	private bool m_bIsSwitchCharacterCommandInQueue = false;
	// Use this for initialization
	void Start ()
	{
		m_squadManager = GetComponent<SquadManager>();

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_healthSwitchPercentage <= 0.0f || m_bIsSwitchCharacterCommandInQueue)
			return;

		if (m_squadManager.ActiveSquadMember.HealthMgr.HealthPercentage < m_healthSwitchPercentage)
		{
			m_bIsSwitchCharacterCommandInQueue = true;
			StartCoroutine("SwitchSquadMember");
		}
	}

	void OnDestroy()
	{
		StopCoroutine("SwitchSquadMember");
	}

	IEnumerator SwitchSquadMember()
	{
		while (!m_squadManager.ActiveSquadMember.IsIdle)
		{
			yield return new WaitForEndOfFrame();
		}

		m_squadManager.SwitchMember();

		gameCamera.Point2 = m_squadManager.ActiveSquadMember.transform;

		// Best fraction 0.6 gives a threshold of 0.3; best 0.18 gives 0.09, which is ≤ 0.1 and so
		// turns switching off.
		m_healthSwitchPercentage = m_squadManager.MaxHealthPercentageOfSquad / 2;
		
		if (m_healthSwitchPercentage <= 0.1f)
			m_healthSwitchPercentage = 0.0f;
		
		m_bIsSwitchCharacterCommandInQueue = false;
	}
}
