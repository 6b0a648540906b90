// Stand-in for the Pigeon Coop trail renderer asset: the trail component (nothing is drawn here)
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class TrailRenderer_Base : MonoBehaviour
	{
		public void LifeDecayEnabled(bool enabled)
		{
		}
	}
}
