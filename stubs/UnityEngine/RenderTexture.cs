// Stand-in for the Unity engine: a texture that cameras render into (left blank here)
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture()
		{
		}

		public RenderTexture(int width, int height, int depth)
		{
		}
	}
}
