// Stand-in for the Ultimate Orbit Camera asset: the garage orbit camera's zoom settings (nothing is drawn here)
using UnityEngine;

public class UltimateOrbitCamera : MonoBehaviour
{
	public float maxDistance;
	public float minDistance;
	public float zoomVelocity;
}
