// Stand-in for the EZ GUI kit: UIStateToggleBtn, a button that steps through named states when tapped
using System;

public class UIStateToggleBtn : AutoSpriteControlBase
{
	// State names as a scene sets them; the last one is the disabled look and is skipped when tapping.
	public string[] states = { "Unnamed", "Disabled" };
	int m_curState;

	public void SetState(int stateIndex)
	{
		m_curState = stateIndex;
	}

	// Does nothing when no state has that name.
	public void SetToggleState(string stateName)
	{
		int i = Array.IndexOf(states, stateName);
		if (i >= 0)
			m_curState = i;
	}

	// The kit applies the starting state when the control starts, and that reports a change to the delegate.
	void Start()
	{
		CallChangeDelegate();
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted || !m_controlIsEnabled || IsHidden())
			return;
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			m_curState = (m_curState + 1) % (states.Length - 1);
			CallChangeDelegate();
		}
	}
}
