// Stand-in for the Unity engine: the pixel format of a Texture2D
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3
	}
}
