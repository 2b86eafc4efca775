// Stand-in for Unity's Application (UnityEngine): an Android player whose data folder the host
// chooses; OpenURL records the address and opens nothing; Quit asks the host's loop to end.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_PersistentDataPath = "./userdata";
        internal static NetworkReachability s_InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static string s_BundleIdentifier = "com.example.roadgame";
        internal static string s_ProductName = "Road Game";
        internal static readonly List<string> s_OpenedUrls = new List<string>();

        public static string persistentDataPath {
            get {
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }

        /// <summary>
        /// These are fixed values in this stub. Unity reports the platform the player really runs
        /// on, and isEditor is true inside the editor.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static NetworkReachability internetReachability { get { return s_InternetReachability; } }

        public static string bundleIdentifier { get { return s_BundleIdentifier; } }

        public static string productName { get { return s_ProductName; } }

        public static void OpenURL(string url) { s_OpenedUrls.Add(url); }

        public static void Quit() { Engine.quitRequested = true; }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
