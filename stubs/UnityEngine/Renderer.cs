// Stand-in for the Unity engine: the base of components that draw (nothing is drawn here)
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool useLightProbes;

		private Material m_material;

		// As in Unity, reading material gives this renderer its own material.
		public Material material
		{
			get
			{
				if (m_material == null)
					m_material = new Material();
				return m_material;
			}
			set { m_material = value; }
		}
	}
}
