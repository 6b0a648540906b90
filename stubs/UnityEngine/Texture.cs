// Stand-in for the Unity engine: the base of image assets (no pixels here)
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
