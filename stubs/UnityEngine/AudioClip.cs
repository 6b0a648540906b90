// Stand-in for the Unity engine: a sound asset (no samples here; a placeholder lasts one second)
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; } = 1f;
	}
}
