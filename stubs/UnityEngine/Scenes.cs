// Stand-in for the Unity engine: scenes (built by host-registered builders), Application and
// Resources (host-registered prefabs).
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;
        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { m_Name = Engine.sceneName, m_Index = Engine.sceneIndex }; }
        // At the end of the current frame (at once between frames).
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count) Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
            else Engine.RequestScene(Engine.scenes[sceneBuildIndex].Key);
        }
    }
}

namespace UnityEngine
{
    public static class Application
    {
        public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Resources
    {
        /// <summary>
        /// Finds only host-registered GameObject prefabs, where Unity loads any asset type from a
        /// Resources folder; an unknown path gives null in both.
        /// </summary>
        public static Object Load(string path)
        {
            Engine.prefabs.TryGetValue(path, out GameObject go);
            return go;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}
