// Stand-in for the EZ GUI kit: UIRadioBtn, a button whose group is the radio buttons under the same parent
using UnityEngine;

public class UIRadioBtn : AutoSpriteControlBase
{
	bool m_value;

	public bool Value
	{
		get { return m_value; }
		set
		{
			bool prev = m_value;
			m_value = value;
			if (value && transform.parent != null)
			{
				foreach (UIRadioBtn other in transform.parent.GetComponentsInChildren<UIRadioBtn>(true))
					if (other != this && other.transform.parent == transform.parent)
						other.Value = false;
			}
			if (prev != value)
				CallChangeDelegate();
		}
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted || !m_controlIsEnabled || IsHidden())
			return;
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			Value = true;
	}
}
