// Stand-in for the Unity engine: a web download, answered with the file at the URL's path under GAME_SERVER_DIR; else it ends in an error, as with no network
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private readonly int m_startFrame;
		private readonly string m_file;

		public WWW(string url)
		{
			m_startFrame = Time.frameCount;
			string folder = Environment.GetEnvironmentVariable("GAME_SERVER_DIR");
			Uri uri;
			if (!string.IsNullOrEmpty(folder) && Uri.TryCreate(url, UriKind.Absolute, out uri))
				m_file = Path.Combine(folder, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		// The request ends on the frame after it was made (coroutines wait on isDone).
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
			get { return !isDone ? null : m_file == null ? "Cannot resolve destination host: no network" : File.Exists(m_file) ? null : "404 Not Found"; }
		}

		public string text
		{
			get { return isDone && error == null ? File.ReadAllText(m_file) : ""; }
		}

		public Texture2D texture
		{
			get { return new Texture2D(); }
		}

		public AssetBundle assetBundle
		{
			get { return null; }
		}

		public void Dispose()
		{
		}
	}
}
