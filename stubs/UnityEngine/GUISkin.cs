// Stand-in for the Unity engine: a style set for the immediate-mode GUI (unused by the scripts' empty OnGUI)
namespace UnityEngine
{
	public sealed class GUISkin : ScriptableObject
	{
	}
}
