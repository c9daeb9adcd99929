// Stand-in of the Unity engine: Application; the paths have public setters for the host and the tests.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static string s_streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        static string s_persistent = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        public static string streamingAssetsPath { get { return s_streaming; } set { s_streaming = value; } }
        public static string persistentDataPath { get { return s_persistent; } set { s_persistent = value; PlayerPrefs.Drop(); } }
        /// <summary>The game runs as on the Android device that the Android bridge stands in for.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; }

        /// <summary>Stand-in: nothing is opened; the URL is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        /// <summary>Stand-in: set when the game asks to quit; the host ends its loop on it.</summary>
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; Engine.SendToAll("OnApplicationQuit", null, false); }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, string stack, LogType type) { if (logMessageReceived != null) logMessageReceived(text, stack, type); }
    }
}
