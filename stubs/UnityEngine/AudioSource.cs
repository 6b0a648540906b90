// Stand-in for the Unity engine: a sound player; playback is kept as state and ends after the clip's length
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		private float m_time;

		private bool m_playing;

		public bool isPlaying
		{
			get { return m_playing; }
		}

		public void Play()
		{
			m_playing = clip != null;
			m_time = 0f;
		}

		public void Stop()
		{
			m_playing = false;
			m_time = 0f;
		}

		private void OnEnable()
		{
			if (playOnAwake)
				Play();
		}

		// Sound plays on in real time (time scale does not slow it); a looping clip starts over.
		private void Update()
		{
			if (m_playing)
			{
				m_time += Time.unscaledDeltaTime;
				if (clip == null)
					Stop();
				else if (m_time >= clip.length)
				{
					if (loop)
						m_time -= clip.length;
					else
						Stop();
				}
			}
		}
	}
}
