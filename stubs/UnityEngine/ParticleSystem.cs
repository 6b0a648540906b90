// Stand-in for the Unity engine: a particle effect (visual only: nothing is emitted here)
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public float emissionRate = 10f;

		public void Play()
		{
		}

		public void Emit(int count)
		{
		}
	}
}
