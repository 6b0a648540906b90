/*
 * Plays sounds on a pool of AudioSource objects (ObjectRecycler) kept under this object, which
 * lives across scenes. Each playing copy is tagged with the tag it was played with, so sounds can
 * be stopped or have their volume set by tag or by clip name. A copy goes back to the pool when its
 * clip has finished. The background music is looped under "amtag_music" and faded in.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
	private const string BgMusicPath = "sfx/music/bg_music";
	private const int PoolSizeAtStart = 10;

	private static AudioManager m_instance;

	private ObjectRecycler m_pool;

	// The background music clip, set when PlayBgMusic starts it.
	public static AudioClip acBGMusic;

	public static AudioManager Instance
	{
		get
		{
			if(m_instance == null)
				new GameObject("AudioManager").AddComponent<AudioManager>();

			return m_instance;
		}
	}

	void Awake()
	{
		if(m_instance != null && m_instance != this)
		{
			Destroy(gameObject);
			return;
		}

		m_instance = this;
		DontDestroyOnLoad(gameObject);

		GameObject source = new GameObject("AudioSource");
		source.AddComponent<AudioSource>().playOnAwake = false;
		source.transform.parent = transform;
		source.SetActive(false);
		m_pool = new ObjectRecycler(source, PoolSizeAtStart, transform);
	}

	void Update()
	{
		m_pool.AutoReleaseAll();
	}

	// checkDuplicate: do not start the clip when it is already playing.
	public static void PlayClip(AudioClip clip, float volume, bool checkDuplicate, string tag)
	{
		Play(clip, volume, checkDuplicate, tag, false);
	}

	public static void PlayClip(AudioClip clip, float volume)
	{
		Play(clip, volume, false, "amtag_SFX", false);
	}

	public static void PlayClipLoopInfinite(AudioClip clip, float volume, bool checkDuplicate, string tag)
	{
		Play(clip, volume, checkDuplicate, tag, true);
	}

	public static void PlayClipDelayed(AudioClip clip, float delay, float volume, string tag)
	{
		Instance.StartCoroutine(PlayAfter(clip, delay, volume, tag));
	}

	// Plays the clip at full volume until fade seconds into it, then fades it out to its end.
	public static IEnumerator PlayClipFadeStop(AudioClip clip, float fade, float volume, bool checkDuplicate, string tag)
	{
		AudioSource source = Play(clip, volume, checkDuplicate, tag, false);
		if(source == null)
			yield break;

		float time = 0f;
		while(source.isPlaying && source.clip == clip)
		{
			time += Time.deltaTime;
			if(time > fade)
				source.volume = volume * Mathf.Clamp01(1f - (time - fade) / System.Math.Max(clip.length - fade, 0.01f));
			yield return null;
		}
	}

	public static void StopAllInstancesWithClip(string clipName)
	{
		Instance.m_pool.freeSimilarInstances(clipName);
	}

	public static void StopAllInstancesWithTag(string tag)
	{
		Instance.m_pool.freeWithTag(tag);
	}

	public static void UpdateVolumeForTag(string tag, float volume)
	{
		Instance.m_pool.ChangeVolumeForRunningInstancesWithTag(tag, volume);
	}

	public static IEnumerator StopByFaddingOut(string clipName, float duration)
	{
		yield return UpdateVolumeSmoothlyForClip(clipName, 0f, duration);
		StopAllInstancesWithClip(clipName);
	}

	public static IEnumerator UpdateVolumeSmoothlyForClip(string clipName, float volume, float duration)
	{
		GameObject playing = Instance.m_pool.getRunningInstanceByClipName(clipName);
		if(playing == null)
			yield break;

		AudioSource source = playing.GetComponent<AudioSource>();
		AudioClip clip = source.clip;
		float startVolume = source.volume;
		float written = startVolume;
		float time = 0f;
		// A volume set meanwhile (UpdateVolumeForTag, when a setting changes) ends the fade there.
		while(time < duration && source.clip == clip && source.volume == written)
		{
			time += Time.deltaTime;
			written = source.volume = startVolume + (volume - startVolume) * Mathf.Clamp01(time / duration);
			yield return null;
		}
	}

	// delay: the time until the door has opened.
	public IEnumerator PlayBgMusic(float fadeInDuration, float delay)
	{
		yield return new WaitForSeconds(delay);

		acBGMusic = Resources.Load(BgMusicPath, typeof(AudioClip)) as AudioClip;
		// Music still playing (a fade-out whose screen has gone) is faded in where it stands.
		Play(acBGMusic, 0f, true, "amtag_music", true);
		yield return UpdateVolumeSmoothlyForClip(acBGMusic.name, Globals.MusicVol, fadeInDuration);
	}

	private static IEnumerator PlayAfter(AudioClip clip, float delay, float volume, string tag)
	{
		yield return new WaitForSeconds(delay);
		PlayClip(clip, volume, false, tag);
	}

	private static AudioSource Play(AudioClip clip, float volume, bool checkDuplicate, string tag, bool loop)
	{
		ObjectRecycler pool = Instance.m_pool;
		if(checkDuplicate && pool.isObjectInUse(clip.name))
			return null;

		GameObject playing = pool.nextFree;
		playing.tag = tag;

		AudioSource source = playing.GetComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play();
		return source;
	}
}
