// Stand-in for the Unity engine: a light (its values only; nothing is lit)
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public float intensity = 1f;
	}
}
