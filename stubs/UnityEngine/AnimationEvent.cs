// Stand-in for the Unity engine: a named call that a clip sends to its object at a given time
namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
		public float time;
	}
}
