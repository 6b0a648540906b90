// Stand-in for the EZ GUI kit: UIButton, a button that is ACTIVE while pressed and calls its delegate on whenToInvoke
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		ACTIVE
	}

	protected CONTROL_STATE m_ctrlState;
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public bool repeat;

	public CONTROL_STATE controlState
	{
		get { return m_ctrlState; }
	}

	public void SetState(CONTROL_STATE s)
	{
		m_ctrlState = s;
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted || !m_controlIsEnabled || IsHidden())
			return;
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			m_ctrlState = CONTROL_STATE.ACTIVE;
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			m_ctrlState = CONTROL_STATE.NORMAL;
		// A repeating button invokes while it is held; any other on its chosen event.
		if (repeat ? m_ctrlState == CONTROL_STATE.ACTIVE : ptr.evt == whenToInvoke)
			CallChangeDelegate();
	}
}
