// Stand-in for the Unity engine: an animation clip asset (no keys here: a length and events)
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		// A placeholder clip (no art) lasts one second; a clip's JSON data asset may give another.
		[JsonProperty]
		public float length { get; internal set; } = 1f;

		// Kept in time order, as Unity keeps them.
		internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt)
		{
			int i = m_events.Count;
			while (i > 0 && m_events[i - 1].time > evt.time)
				i--;
			m_events.Insert(i, evt);
		}

		// Curves move bones; there are no bones to move here.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
		}
	}
}
