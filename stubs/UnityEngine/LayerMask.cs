// Stand-in for the Unity engine: layer names and masks (the project's layer table)
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the user layers the scripts name, from 8.
		private static readonly string[] s_layers =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"GUI", "HideGUI", "CharacterCapsule", "Ring", "RobotShop", "MyRobotInfo", "OpponentInfo", "DynamicRobot"
		};

		public int value { get; set; }

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_layers, layerName);
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}
	}
}
