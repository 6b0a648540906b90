// Stand-in for the Unity engine: the immediate-mode GUI; nothing is drawn here and no button is ever pressed
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			return false;
		}
	}
}
