// Stand-in for the Unity engine: the base of the uGUI controls that can be interacted with
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		// A click on the control (the host's tap); what it does is the control's own.
		public virtual void OnPointerClick()
		{
		}
	}
}
