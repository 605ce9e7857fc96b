// Stands in for Unity's engine (UnityEngine.Application): plain values of the running player; the folder for
// saved data is set by the host (persistentDataPath's setter is the stand-in's own).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataFolder;

        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null)
                    dataFolder = Path.Combine(Path.GetTempPath(), "Hero", "persistent");
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
            set { dataFolder = value; }
        }

        public static string temporaryCachePath
        {
            get
            {
                var path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            // This always reports a Linux player, whatever the host runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static NetworkReachability internetReachability
        {
            // The network is always reported reachable over a local network, whatever the host's
            // connection.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static int targetFrameRate { get; set; } = -1;

        [Obsolete("use SceneManager.LoadScene")]
        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        [Obsolete("use SceneManager")]
        public static bool isLoadingLevel
        {
            get { return SceneManagement.SceneManager.loading > 0; }
        }

        // Set once the game asked to quit (stand-in only: the host ends its frame loop).
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // The address is only logged, where Unity would open it.
            Debug.Log("OpenURL: " + url);
        }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // Raised for each message that Debug logs.
        public static event LogCallback logMessageReceived;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            if (handler != null)
                handler(condition, stackTrace, type);
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }
}
