// Stand-in for the Unity engine: a web download; there is no network here, so every request ends in an error
namespace UnityEngine
{
	public class WWW
	{
		private readonly int m_startFrame;

		public WWW(string url)
		{
			m_startFrame = Time.frameCount;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		// The request fails on the frame after it was made (coroutines wait on isDone).
		public bool isDone
		{
			get { return Time.frameCount > m_startFrame; }
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		public string error
		{
			get { return isDone ? "Cannot resolve destination host: no network" : null; }
		}

		public string text
		{
			get { return ""; }
		}

		public Texture2D texture
		{
			get { return new Texture2D(); }
		}

		public AssetBundle assetBundle
		{
			get { return null; }
		}
	}
}
