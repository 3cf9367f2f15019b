// Stand-in for the Unity engine, written for this project: not the engine.
// Scene loading: the scene's own content is engine data and is not loaded; only the name changes.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeScene = "";

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        /// <summary>At the end of the frame every object not kept by DontDestroyOnLoad is destroyed and the scene becomes active.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
