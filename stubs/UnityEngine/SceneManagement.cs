// Stand-in for Unity's UnityEngine.SceneManagement (Scene, SceneManager),
// written for this project from its callers, not Unity's source.
// Loads happen at the end of the frame (see EngineHost): objects not kept by DontDestroyOnLoad are destroyed,
// the registered builder of the new scene runs, then OnLevelWasLoaded is sent to the active objects.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;
        private readonly int _buildIndex;

        internal Scene(string name, int buildIndex)
        {
            _name = name;
            _buildIndex = buildIndex;
        }

        public string name { get { return _name ?? ""; } }

        /// <summary>The scene's registration order in EngineHost.RegisterScene, -1 if not registered.</summary>
        public int buildIndex { get { return _buildIndex; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(EngineHost.ActiveSceneName, EngineHost.ActiveSceneIndex);
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestLoad(sceneName, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            var name = EngineHost.SceneName(sceneBuildIndex);
            if (name == null)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not registered.");
                return;
            }
            EngineHost.RequestLoad(name, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineHost.RequestLoad(sceneName, op);
            return op;
        }
    }
}
