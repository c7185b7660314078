// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene handles; LoadScene rebuilds through Engine.SceneBuilder.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        public int handle => m_Handle;
        public string name => Engine.SceneInfo(m_Handle)?.name;
        public string path => name == null ? null : "Assets/Scenes/" + name + ".unity";
        public bool isLoaded => Engine.SceneInfo(m_Handle)?.loaded ?? false;
        public int buildIndex => Engine.SceneInfo(m_Handle)?.buildIndex ?? -1;
        public bool IsValid() => Engine.SceneInfo(m_Handle) != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var l = new List<GameObject>(); GetRootGameObjects(l); return l.ToArray(); }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            foreach (var g in Engine.LiveObjects())
                if (g.m_scene == m_Handle && (object)g.m_transform.m_parent == null) rootGameObjects.Add(g);
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.m_Handle == rhs.m_Handle;
        public static bool operator !=(Scene lhs, Scene rhs) => lhs.m_Handle != rhs.m_Handle;
        public override bool Equals(object other) => other is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public class SceneManager
    {
        /// <summary>
        /// Fixed at 1 in this stub, unlike Unity, where this counts the scenes currently loaded and
        /// grows with additive loads.
        /// </summary>
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => Engine.BuildScenes.Length;
        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
        public static void LoadScene(string sceneName) => Engine.RequestSceneLoad(sceneName);
        /// <summary>
        /// mode is ignored in this stub, so Additive behaves like Single, unlike Unity, where
        /// Additive keeps the scenes already loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestSceneLoad(sceneName);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.BuildScenes.Length)
            {
                Debug.LogError($"Cannot load scene: Invalid scene build index {sceneBuildIndex}");
                return;
            }
            Engine.RequestSceneLoad(Engine.BuildScenes[sceneBuildIndex]);
        }
    }
}
