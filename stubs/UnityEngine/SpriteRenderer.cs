// Stand-in for the Unity engine: a renderer that draws a sprite
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
	}
}
