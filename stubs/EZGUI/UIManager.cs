// Stand-in for the EZ GUI kit: UIManager, the scene's input dispatcher (ray mode and touch settings as values)
using UnityEngine;

[KitComponent]
public class UIManager : MonoBehaviour
{
	public enum RAY_ACTIVE_STATE
	{
		Inactive,
		Momentary,
		Constant
	}

	static UIManager s_instance;
	public bool disableMultiTouch;

	public RAY_ACTIVE_STATE RayActive { get; set; }

	// The scene's UIManager; a placeholder one when no scene holds it.
	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
				s_instance = FindObjectOfType<UIManager>();
			if (s_instance == null)
			{
				GameObject go = new GameObject("UIManager");
				go.IsPlaceholder = true;
				s_instance = go.AddComponent<UIManager>();
			}
			return s_instance;
		}
	}
}
