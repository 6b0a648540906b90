// Stand-in for the Unity engine: ScriptableObject, a data asset made of serialized fields
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
