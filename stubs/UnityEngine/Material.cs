// Stand-in for the Unity engine: a material (its main texture; no shader reads the other values here)
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture { get; set; }

		public void SetTexture(string name, Texture value)
		{
		}

		public void SetFloat(string name, float value)
		{
		}
	}
}
