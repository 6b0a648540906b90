// Stand-in for the EZ GUI kit: IUIObject, what a control hands to its value-changed delegate
using UnityEngine;

public interface IUIObject
{
	Transform transform { get; }
	GameObject gameObject { get; }
	string name { get; }
}
