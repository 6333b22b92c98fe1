// Stand-in for the Unity engine (UnityEngine.SceneManagement): scene loads by name.
// The scenes are the builders the host registers with EngineHost.RegisterScene; the load itself is
// carried out by EngineHost at the end of the next frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(EngineHost.ActiveScene, EngineHost.SceneName(EngineHost.ActiveScene)); }

        /// <summary>Loads the scene at the end of the frame; Single mode destroys the objects not kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = EngineHost.SceneIndex(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            EngineHost.RequestLoad(index, mode == LoadSceneMode.Additive);
        }
    }
}
