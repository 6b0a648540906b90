// Stand-in for the Thinksquirrel Camera Shake asset: the camera shake component (nothing is drawn here)
using UnityEngine;

namespace Thinksquirrel.Utilities
{
	public class CameraShake : MonoBehaviour
	{
		public enum ShakeType
		{
			CameraMatrix
		}

		public void Shake(ShakeType shakeType, int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float uiShakeModifier, bool multiplyByTimeScale)
		{
		}
	}
}
