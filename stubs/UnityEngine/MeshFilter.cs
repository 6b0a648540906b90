// Stand-in for the Unity engine: the component that holds an object's mesh
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		private Mesh m_mesh;

		public Mesh mesh
		{
			get
			{
				if (m_mesh == null)
					m_mesh = new Mesh();
				return m_mesh;
			}
		}
	}
}
