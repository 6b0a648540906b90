// Stand-in for the Unity engine: a 3D text component (only declared as a field type by the scripts)
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
	}
}
