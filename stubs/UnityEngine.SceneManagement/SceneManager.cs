// Stand-in for the Unity engine (UnityEngine.SceneManagement): scene loads by name.
// The scenes are the builders the host registers with EngineHost.RegisterScene; the load itself is
// carried out by EngineHost at the end of the next frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame, destroying the objects not kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string sceneName)
        {
            int index = EngineHost.SceneIndex(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            EngineHost.RequestLoad(index);
        }
    }
}
