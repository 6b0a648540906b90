// Stand-in for the Unity engine: a mesh, kept as its vertex positions
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];

		// Normals only matter for lighting, which is not done here.
		public void RecalculateNormals()
		{
		}
	}
}
