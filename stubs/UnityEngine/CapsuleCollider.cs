// Stand-in for the Unity engine: a capsule collision shape
namespace UnityEngine
{
	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
	}
}
