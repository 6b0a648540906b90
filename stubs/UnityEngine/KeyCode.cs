// Stand-in for the Unity engine: KeyCode (the keys the scripts read)
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }
}
