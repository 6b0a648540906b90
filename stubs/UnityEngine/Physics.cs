// Stand-in for the Unity engine: physics queries; there is no collision world here, so nothing is hit
namespace UnityEngine
{
	public static class Physics
	{
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
