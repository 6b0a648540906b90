// Stand-in for the Unity engine: the social platform interface (a script imports this namespace but uses none of it)
namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
	}
}
