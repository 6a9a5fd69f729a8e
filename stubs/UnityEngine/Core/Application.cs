// Stand-in for Unity's Application, Screen, SystemInfo, QualitySettings and SleepTimeout: plain values from settings.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum ThreadPriority
    {
        Normal = 2
    }

    public static class Application
    {
        /// <summary>UNITY_PLATFORM (a RuntimePlatform name) or LinuxPlayer.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform value;
                var setting = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                return !string.IsNullOrEmpty(setting) && Enum.TryParse(setting, true, out value) ? value : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>UNITY_PERSISTENT_DATA_PATH, or a folder under the system temp folder; created when asked for.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = PersistentRoot;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static string PersistentRoot
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "unity-game", "persistent") : Path.GetFullPath(path);
            }
        }

        /// <summary>UNITY_DATA_PATH, or a folder under the system temp folder (never the checkout: editor tools write there).</summary>
        public static string dataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "unity-game", "data") : Path.GetFullPath(path);
            }
        }

        /// <summary>UNITY_APP_VERSION, or 1.0.</summary>
        public static string version { get { return Setting("UNITY_APP_VERSION", "1.0"); } }

        /// <summary>UNITY_PRODUCT_NAME, or CityGirl.</summary>
        public static string productName { get { return Setting("UNITY_PRODUCT_NAME", "CityGirl"); } }

        /// <summary>UNITY_APP_IDENTIFIER, or com.example.citygirl.</summary>
        public static string identifier { get { return Setting("UNITY_APP_IDENTIFIER", "com.example.citygirl"); } }

        private static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }

        public static void Quit() { EngineLoop.QuitRequested = true; }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void LoadLevel(string name) { SceneManager.LoadScene(name, LoadSceneMode.Single); }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get { return 2048; } }

        public static int graphicsMemorySize { get { return 1024; } }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
    }
}
