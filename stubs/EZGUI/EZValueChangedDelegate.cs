// Stand-in for the EZ GUI kit: EZValueChangedDelegate, called when a control is used
public delegate void EZValueChangedDelegate(IUIObject obj);
