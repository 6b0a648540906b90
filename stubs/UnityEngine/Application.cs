// Stand-in for the Unity engine: Application, scene loading, the save folder and the device's state (offline unless GAME_ONLINE=1)
using System;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_loadedLevelName = "";

        // Destroys what DontDestroyOnLoad did not keep and has the host build the scene, at the end of the frame.
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevel(name); }

        public static string loadedLevelName { get { return s_loadedLevelName; } }

        public static string persistentDataPath { get { return Engine.SaveFolder; } }

        // No network here; GAME_ONLINE=1 reports a connection (as on a phone on Wi-Fi), though every WWW still fails.
        public static NetworkReachability internetReachability
        {
            get { return Environment.GetEnvironmentVariable("GAME_ONLINE") == "1" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        // The player on a device, not the editor.
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; }

        // This build is not the published one, so it is not genuine.
        public static bool genuineCheckAvailable { get { return true; } }
        public static bool genuine { get { return false; } }

        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit", false, null);
            Engine.QuitRequested = true;
        }
    }
}
