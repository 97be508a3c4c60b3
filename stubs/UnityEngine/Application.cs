// Stand-in for Unity's UnityEngine.Application, RuntimePlatform and Debug,
// written for this project from its callers, not Unity's source.
// The host sets what Application reports through EngineHost (Platform, PersistentDataPath) and reads what it
// recorded (QuitRequested, OpenedUrls). Debug writes to EngineHost.Log (and Console.Out).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        XboxOne,
        WSAPlayerX86,
        WSAPlayerX64,
        WSAPlayerARM,
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }

        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }

        public static bool isPlaying { get { return true; } }

        public static bool isConsolePlatform { get { return false; } }

        public static string loadedLevelName { get { return EngineHost.ActiveSceneName; } }

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        /// <summary>Records the request in EngineHost.QuitRequested; the host decides when to stop.</summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        /// <summary>Records the url in EngineHost.OpenedUrls.</summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.WriteLog("Log", Text(message));
        }

        public static void LogWarning(object message)
        {
            EngineHost.WriteLog("Warning", Text(message));
        }

        public static void LogError(object message)
        {
            EngineHost.WriteLog("Error", Text(message));
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
