// Stand-in for the Unity engine: how an animation state behaves when its time reaches the clip's end
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
