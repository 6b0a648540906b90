// Stand-in for the Unity engine: when an Animation may skip animating (no rendering here, so inert)
namespace UnityEngine
{
	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1
	}
}
