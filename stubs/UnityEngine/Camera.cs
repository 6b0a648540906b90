// Stand-in for the Unity engine: a camera (its view values and projection maths; nothing is drawn)
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public RenderTexture targetTexture { get; set; }

		// The first enabled, active camera tagged MainCamera, else the first enabled, active one.
		public static Camera main
		{
			get
			{
				Camera[] live = Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled);
				return Array.Find(live, c => c.tag == "MainCamera") ?? (live.Length > 0 ? live[0] : null);
			}
		}

		public void Render()
		{
		}

		// A perspective projection: x and y in 0..1 across the view, z the distance in front.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 v = position - transform.position;
			// Rotate into camera space by the inverse (conjugate) rotation.
			float x = -r.x, y = -r.y, z = -r.z, w = r.w;
			float tx = 2f * (y * v.z - z * v.y);
			float ty = 2f * (z * v.x - x * v.z);
			float tz = 2f * (x * v.y - y * v.x);
			Vector3 p = new Vector3(v.x + w * tx + (y * tz - z * ty),
			                        v.y + w * ty + (z * tx - x * tz),
			                        v.z + w * tz + (x * ty - y * tx));
			float halfHeight = p.z * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3(0.5f + 0.5f * p.x / (halfHeight * aspect), 0.5f + 0.5f * p.y / halfHeight, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}
}
