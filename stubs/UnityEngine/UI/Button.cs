// Stand-in for the Unity engine: a uGUI push button
namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		// the scene's On Click () list
		public System.Action onClick;

		public override void OnPointerClick()
		{
			if (interactable && onClick != null) onClick();
		}
	}
}
