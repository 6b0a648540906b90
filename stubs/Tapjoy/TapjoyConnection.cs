// Stand-in for the Tapjoy SDK: the hidden object that connects on its first frame, then goes away
using UnityEngine;

namespace TapjoyUnity
{
	internal class TapjoyConnection : MonoBehaviour
	{
		private void Update()
		{
			Tapjoy.Connect();
			Destroy(gameObject);
		}
	}
}
