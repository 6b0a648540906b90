// Stand-in for the Unity engine: a downloaded bundle of assets (none can be downloaded here, so it holds none)
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public Object LoadAsset(string name)
		{
			return null;
		}

		public Object LoadAsset(string name, Type type)
		{
			return null;
		}
	}
}
