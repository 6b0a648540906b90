// Stand-in for the EZ GUI kit: UIRadioBtn, a button that turns off the others of its group (its parent's, or a numbered one)
using System.Collections.Generic;
using UnityEngine;

public class UIRadioBtn : AutoSpriteControlBase
{
	static readonly List<UIRadioBtn> s_buttons = new List<UIRadioBtn>();
	public bool useParentForGrouping = true;
	public int radioGroup;
	bool m_value;

	// The group: the parent's, or the number when useParentForGrouping is off (a scene's value).
	object Group
	{
		get { return useParentForGrouping && transform.parent != null ? (object)transform.parent : radioGroup; }
	}

	void Awake()
	{
		s_buttons.RemoveAll(b => b == null);
		s_buttons.Add(this);
	}

	public bool Value
	{
		get { return m_value; }
		set
		{
			bool prev = m_value;
			m_value = value;
			if (value)
			{
				foreach (UIRadioBtn other in s_buttons.ToArray())
					if (other != null && other != this && Equals(other.Group, Group))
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
