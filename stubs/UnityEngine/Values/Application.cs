// Stand-in for Unity's UnityEngine.Application (engine not available here): data folders under a root the host sets,
// log event raised by Debug, Quit/OpenURL recorded for the host.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string dataRoot = Path.Combine(Path.GetTempPath(), "unity-standin");
        static string streamingPath;

        // Host: the folder under which persistentDataPath ("<root>/persistent") and, unless set apart,
        // streamingAssetsPath ("<root>/StreamingAssets") lie.
        public static void SetDataRoot(string root)
        {
            dataRoot = Path.GetFullPath(root);
            PlayerPrefs.Reset();
            SystemInfo.Reset();
        }

        // Host: points streamingAssetsPath at a folder of its own (e.g. data shipped with the project).
        public static void SetStreamingAssetsPath(string path) { streamingPath = path == null ? null : Path.GetFullPath(path); }

        public static string persistentDataPath => EnsureDir(Path.Combine(dataRoot, "persistent"));
        public static string streamingAssetsPath => streamingPath ?? Path.Combine(dataRoot, "StreamingAssets");

        static string EnsureDir(string dir) { Directory.CreateDirectory(dir); return dir; }

        // The device's external storage (Android's Environment.getExternalStorageDirectory) lies here too.
        internal static string externalStoragePath => EnsureDir(Path.Combine(dataRoot, "external"));

        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        public static int targetFrameRate { get; set; } = -1;

        // The app's version string (Unity: the player settings' bundle version); the host may set it.
        public static string version { get; set; } = "1.0.0";

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // Host: raised by OpenURL with the URL the game asked to open.
        public static event Action<string> urlOpened;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[Application] OpenURL: " + url);
            urlOpened?.Invoke(url);
        }

        // Host: true once the game called Quit; `quitting` is raised then (the host decides to stop).
        public static bool quitRequested { get; private set; }
        public static event Action quitting;

        public static void Quit()
        {
            Console.WriteLine("[Application] Quit requested");
            quitRequested = true;
            quitting?.Invoke();
        }

        // Writes a blank PNG of the screen's size; a relative name lands under persistentDataPath, as on devices.
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, PngCodec.Encode(Screen.width, Screen.height, new Color32[Screen.width * Screen.height]));
            Console.WriteLine("[Application] Screenshot written: " + path);
        }

        [Obsolete("Use SceneManager.LoadSceneAsync")]
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(levelName, SceneManagement.LoadSceneMode.Additive);
        }
    }
}
