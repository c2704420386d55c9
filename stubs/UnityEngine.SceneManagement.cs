// Stands in for Unity's UnityEngine.SceneManagement API (not Unity).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        public string name => m_Name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { m_Name = EngineHost.s_ActiveScene };
        public static void LoadScene(string sceneName) => EngineHost.s_PendingScene = sceneName;
    }
}
