// Stand-in for the Unity engine: a uGUI push button
namespace UnityEngine.UI
{
	public class Button : Selectable
	{
	}
}
