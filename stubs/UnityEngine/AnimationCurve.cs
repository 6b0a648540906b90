// Stand-in for the Unity engine: a keyframed curve (only passed as null to AnimationClip.SetCurve)
namespace UnityEngine
{
	public class AnimationCurve
	{
	}
}
