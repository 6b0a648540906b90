// Stand-in for the Unity engine: the legacy Animation component, which plays named clips over scaled time
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public AnimationCullingType cullingType;

		// Named states in the order their clips were added, then the queued clones.
		private List<AnimationState> m_states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get { return m_states.Find(s => !s.IsClone && s.m_name == name); }
		}

		public bool isPlaying
		{
			get { return m_states.Exists(s => s.m_enabled); }
		}

		public IEnumerator GetEnumerator()
		{
			return m_states.ToArray().GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state == null)
				m_states.Add(new AnimationState(clip, newName));
			else
				state.clip = clip;
		}

		public bool IsPlaying(string name)
		{
			return m_states.Exists(s => s.m_enabled && s.m_sourceName == name);
		}

		// Plays the default clip, adding it as a state if it was set without AddClip.
		public bool Play()
		{
			if (clip == null)
				return false;
			AnimationState state = m_states.Find(s => !s.IsClone && s.clip == clip);
			if (state == null)
			{
				AddClip(clip, clip.name);
				state = this[clip.name];
			}
			return Play(state.m_name);
		}

		// Stops the other states; a state that is already playing is not rewound.
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null)
				return false;
			StartState(state, 0f);
			return true;
		}

		public void CrossFade(string name, float fadeLength)
		{
			AnimationState state = this[name];
			if (state != null)
				StartState(state, fadeLength);
		}

		// Plays a fresh copy of the state (time 0): now, or once every other state has ended.
		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue)
		{
			AnimationState source = this[name];
			if (source == null)
				return null;
			AnimationState copy = new AnimationState(source.clip, name + " - Queued Clone");
			copy.m_sourceName = name;
			copy.speed = source.speed;
			copy.m_fadeLength = fadeLength;
			bool now = queue == QueueMode.PlayNow || !isPlaying;
			m_states.Add(copy);
			if (now)
				StartState(copy, fadeLength);
			else
				copy.m_waiting = true;
			return copy;
		}

		public AnimationState PlayQueued(string name, QueueMode queue)
		{
			return CrossFadeQueued(name, 0f, queue);
		}

		public void Stop()
		{
			foreach (AnimationState state in m_states.ToArray())
				StopState(state);
		}

		// The others fade out over fadeLength (or stop at once); the state fades in from time 0
		// unless it is already playing.
		private void StartState(AnimationState state, float fadeLength)
		{
			foreach (AnimationState other in m_states.ToArray())
			{
				if (other == state || !other.m_enabled)
					continue;
				if (fadeLength > 0f && other.m_weight > 0f)
					other.m_fadeRate = -other.m_weight / fadeLength;
				else
					StopState(other);
			}
			if (!state.m_enabled)
			{
				state.m_enabled = true;
				state.m_waiting = false;
				state.m_fresh = true;
				state.time = 0f;
				state.m_weight = fadeLength > 0f ? 0f : 1f;
			}
			state.m_fadeRate = fadeLength > 0f ? (1f - state.m_weight) / fadeLength : 0f;
			if (fadeLength <= 0f)
				state.m_weight = 1f;
		}

		private void StopState(AnimationState state)
		{
			state.m_enabled = false;
			state.m_waiting = false;
			state.time = 0f;
			state.m_weight = 0f;
			state.m_fadeRate = 0f;
			if (state.IsClone)
				m_states.Remove(state);
		}

		// Unity advances animations after every Update and before LateUpdate; this runs in the
		// frame loop's LateUpdate pass. Events are collected first and sent once every state has
		// moved, since a receiver may start or stop states.
		private void LateUpdate()
		{
			float dt = Time.deltaTime;
			List<AnimationEvent> fired = new List<AnimationEvent>();
			foreach (AnimationState state in m_states.ToArray())
			{
				if (state.m_enabled)
					Advance(state, dt, fired);
			}
			if (!isPlaying)
			{
				AnimationState next = m_states.Find(s => s.m_waiting);
				if (next != null)
					StartState(next, next.m_fadeLength);
			}
			foreach (AnimationEvent evt in fired)
			{
				if (!string.IsNullOrEmpty(evt.functionName))
					SendMessage(evt.functionName, evt.stringParameter ?? "", SendMessageOptions.DontRequireReceiver);
			}
		}

		private void Advance(AnimationState state, float dt, List<AnimationEvent> fired)
		{
			float length = state.length;
			float prev = state.time;
			float now = prev + dt * state.speed;
			bool fresh = state.m_fresh;
			state.m_fresh = false;
			state.time = now;

			// Nothing here sets a wrap mode, so a state plays its clip once and stops at its end.
			if (now >= length)
			{
				Collect(state.clip, prev, length, fresh, fired);
				StopState(state);
			}
			else
				Collect(state.clip, prev, now, fresh, fired);

			if (state.m_enabled && state.m_fadeRate != 0f)
			{
				state.m_weight += state.m_fadeRate * dt;
				if (state.m_weight >= 1f)
				{
					state.m_weight = 1f;
					state.m_fadeRate = 0f;
				}
				else if (state.m_weight <= 0f)
					StopState(state);
			}
		}

		// Events whose time lies in (from, to], or [from, to] when includeFrom.
		private static void Collect(AnimationClip clip, float from, float to, bool includeFrom, List<AnimationEvent> fired)
		{
			foreach (AnimationEvent evt in clip.m_events)
			{
				if ((evt.time > from || (includeFrom && evt.time == from)) && evt.time <= to)
					fired.Add(evt);
			}
		}
	}
}
