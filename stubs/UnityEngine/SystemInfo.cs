// Stand-in for the Unity engine: SystemInfo, facts about the device
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceName { get { return "Player"; } }
    }
}
