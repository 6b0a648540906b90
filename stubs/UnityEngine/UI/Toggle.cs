// Stand-in for the Unity engine: a uGUI on/off toggle
namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		public bool isOn = true;

		public override void OnPointerClick()
		{
			if (interactable) isOn = !isOn;
		}
	}
}
