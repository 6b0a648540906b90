/*
 * Wraps the required UIButton. A value-changed delegate fired on press latches a one-shot press
 * flag, while Update polls the button's state each frame to report whether it is held.
 */
using UnityEngine;

	
[RequireComponent(typeof(UIButton))]
public class PMControl : TorriMexBehaviour{
	
	public KeyCode AssignKey;
	public UIButton uiButton;
	bool m_pressed;
	bool m_holdDown;
	
	#region unity function
	protected override void Awake(){
		base.Awake();
		uiButton = GetComponent<UIButton>();
	}
	
	protected override void Start(){
		base.Start();
		
		// Invoking on PRESS makes the delegate, and so IsPressed, trigger as the finger goes down
		// rather than on release.
		uiButton.whenToInvoke = POINTER_INFO.INPUT_EVENT.PRESS;
		uiButton.SetValueChangedDelegate(ValueChangedDelegate);
		
		
		
	}

	protected override void Update(){
		base.Update();
		
		if(uiButton.controlState == UIButton.CONTROL_STATE.ACTIVE){
			m_holdDown = true;
		}else{
			m_holdDown = false;
		}
		
	}
	#endregion
	
	/// <summary>
	/// Determines whether this instance is pressed.
	/// </summary>
	/// <value><c>true</c> if this instance is pressed; otherwise, <c>false</c>.</value>
	public bool IsPressed {
		get {
			// Reading clears the flag, so each press is reported to only one read.
			bool tmp = m_pressed;
			m_pressed = false;
			
			return tmp;
		}
	}
	
	/// <summary>
	/// Determines whether this instance is hold down.
	/// </summary>
	/// <value><c>true</c> if this instance is hold down; otherwise, <c>false</c>.</value>
    public bool IsHoldDown
    {
		get {
			return m_holdDown;
		}
	}
	
	/// <summary>
	/// Determines whether this instance is control enabled.
	/// </summary>
	/// <value><c>true</c> if this instance is control enabled; otherwise, <c>false</c>.</value>
	public bool IsControlEnabled {
		get {
			return uiButton.controlIsEnabled;
		}
		set {
			// The state is reset to NORMAL before the enabled flag changes, so the control is not
			// left in its ACTIVE state.
			uiButton.SetState(UIButton.CONTROL_STATE.NORMAL);
			uiButton.controlIsEnabled = value;
		}
	}
	
	private void ValueChangedDelegate(IUIObject obj){
		m_pressed = true;
	}
}
