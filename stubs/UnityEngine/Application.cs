// Stand-in for Unity's Application: paths (persistentDataPath is set by the host or a test), platform values, OpenURL recorded.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32 }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Spanish = 34, Portuguese = 28, Russian = 30, Chinese = 6, Japanese = 22, Korean = 23, Italian = 21, Polish = 27, Turkish = 37, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string persistentPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        public static string persistentDataPath { get => persistentPath; set { persistentPath = value; Directory.CreateDirectory(value); } }
        public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
        public static string streamingAssetsPath => Path.Combine(persistentDataPath, "StreamingAssets");
        public static string dataPath => AppContext.BaseDirectory;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static bool isMobilePlatform => false;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "";
        public static string unityVersion => "stand-in";
        /// <summary>
        /// These return fixed values here, while Unity reads them from the running device.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        /// <summary>The last URL the game asked to open (nothing is opened).</summary>
        public static string LastOpenedUrl { get; private set; }
        public static bool QuitRequested { get; private set; }
        public static event Action quitting;
        public static void OpenURL(string url) => LastOpenedUrl = url;
        /// <summary>
        /// The process keeps running: this only sets the flag and raises quitting, and Quit(int)
        /// drops the exit code.
        /// </summary>
        public static void Quit() { QuitRequested = true; quitting?.Invoke(); }
        public static void Quit(int exitCode) => Quit();
    }
}
