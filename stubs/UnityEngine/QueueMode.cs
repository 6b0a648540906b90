// Stand-in for the Unity engine: when a queued animation starts (after the others, or at once)
namespace UnityEngine
{
	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}
}
