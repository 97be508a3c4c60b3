// Stand-in for Unity's UnityEngine.SceneManagement (Scene, SceneManager),
// written for this project from its callers, not Unity's source.
// Loads happen at the end of the frame (see EngineHost): objects not kept by DontDestroyOnLoad are destroyed,
// the registered builder of the new scene runs, then OnLevelWasLoaded is sent to the active objects.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name { get { return _name ?? ""; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(EngineHost.ActiveSceneName);
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestLoad(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineHost.RequestLoad(sceneName, op);
            return op;
        }
    }
}
