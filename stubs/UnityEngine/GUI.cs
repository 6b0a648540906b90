// Stand-in for the Unity engine: the immediate-mode GUI; OnGUI's buttons are kept by label, the host presses one by its label
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		// the labels drawn in this frame's OnGUI pass; the label pressed in it, and the one the host presses in the next
		internal static List<string> s_drawn = new List<string>();
		internal static string s_pressed, s_pressNext;

		internal static void BeginPass()
		{
			s_drawn = new List<string>();
			s_pressed = s_pressNext;
			s_pressNext = null;
		}

		public static bool Button(Rect position, string text)
		{
			s_drawn.Add(text);
			return text == s_pressed;
		}
	}
}
