// Stand-in for the Unity engine: a box collision shape
namespace UnityEngine
{
	public sealed class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}
}
