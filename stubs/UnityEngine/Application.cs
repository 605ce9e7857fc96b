// Stands in for Unity's engine (UnityEngine.Application): plain values of the running player; the folder for
// saved data is set by the host (persistentDataPath's setter is the stand-in's own).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataFolder;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        internal static void Logged(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null)
                logMessageReceived(condition, stackTrace, type);
            if (logMessageReceivedThreaded != null)
                logMessageReceivedThreaded(condition, stackTrace, type);
        }

        [Obsolete("use logMessageReceived")]
        public static void RegisterLogCallback(LogCallback handler)
        {
            logMessageReceived += handler;
        }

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

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isFocused
        {
            get { return true; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string unityVersion
        {
            get { return "5.6.0f3"; }
        }

        public static string identifier
        {
            get { return "com.alsanor.hero"; }
        }

        public static string bundleIdentifier
        {
            get { return identifier; }
        }

        public static string productName
        {
            get { return "Hero"; }
        }

        public static string companyName
        {
            get { return "Alsanor"; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static ThreadPriority backgroundLoadingPriority { get; set; }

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

        public static void Quit()
        {
            quitRequested = true;
        }

        // Set once the game asked to quit (stand-in only: the host ends its frame loop).
        public static bool quitRequested { get; private set; }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }
}
