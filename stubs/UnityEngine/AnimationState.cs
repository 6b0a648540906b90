// Stand-in for the Unity engine: one playing (or stopped) clip of an Animation, with its time and speed
namespace UnityEngine
{
	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public float time { get; internal set; }
		public float speed = 1f;
		public float length { get { return clip.length; } }

		internal string m_name;
		// The state's own name, or for a queued clone the name of the state it was cloned from.
		internal string m_sourceName;
		internal bool m_enabled;
		// A CompleteOthers clone waiting for the other states to end.
		internal bool m_waiting;
		// Just started: events at time 0 still fire.
		internal bool m_fresh;
		internal float m_weight;
		// Weight change per second while fading in (+) or out (-).
		internal float m_fadeRate;
		internal float m_fadeLength;

		internal bool IsClone { get { return m_sourceName != m_name; } }

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			m_name = name;
			m_sourceName = name;
		}
	}
}
