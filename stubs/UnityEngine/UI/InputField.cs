// Stand-in for the Unity engine: a uGUI text entry field
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public string text = "";
	}
}
