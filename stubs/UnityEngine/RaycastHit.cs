// Stand-in for the Unity engine: what a physics query hit (the scripts read none of it)
namespace UnityEngine
{
	public struct RaycastHit
	{
	}
}
