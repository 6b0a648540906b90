// Stand-in for the Unity engine: a renderer that draws its object's mesh
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
