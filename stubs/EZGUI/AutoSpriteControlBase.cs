// Stand-in for the EZ GUI kit: AutoSpriteControlBase, the base of the controls (enabled flag, value-changed delegate, Tap)
using UnityEngine;

public class AutoSpriteControlBase : SpriteRoot, IUIObject
{
	protected bool m_controlIsEnabled = true;
	protected bool deleted;
	protected EZValueChangedDelegate changeDelegate;

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	// Nothing hides a control here.
	public bool IsHidden()
	{
		return false;
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public virtual void OnInput(ref POINTER_INFO ptr)
	{
	}

	// What a touch does (the host's "tap"): the finger goes down on the control and comes up on it.
	public void Tap()
	{
		if (!m_controlIsEnabled || !gameObject.activeInHierarchy)
			return;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		OnInput(ref ptr);
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		OnInput(ref ptr);
	}

	protected void CallChangeDelegate()
	{
		if (changeDelegate != null)
			changeDelegate(this);
	}
}
