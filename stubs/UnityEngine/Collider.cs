// Stand-in for the Unity engine: the base of collision shapes (their values; no physics runs here)
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}
}
