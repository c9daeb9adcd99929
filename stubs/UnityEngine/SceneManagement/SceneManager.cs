// Stand-in of the Unity engine: SceneManager and Scene. Scenes hold nothing of their own here:
// loading one destroys what is not kept and fires sceneLoaded; the host adds what the scene holds.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_name;
        internal int m_index;
        public string name { get { return m_name; } }
        public static bool operator ==(Scene a, Scene b) { return a.m_name == b.m_name && a.m_index == b.m_index; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object o) { return o is Scene && this == (Scene)o; }
        public override int GetHashCode() { return m_index; }
    }

    public static class SceneManager
    {
        static Scene s_active = new Scene { m_name = "", m_index = 0 };

        /// <summary>Scene names by build index (the stand-in's addition: the host may fill it).</summary>
        public static readonly List<string> buildScenes = new List<string>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_active; }

        internal static void Reset() { s_active = new Scene { m_name = "", m_index = 0 }; sceneLoaded = null; s_pending.Clear(); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        /// <summary>As in Unity, the load happens at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(() =>
            {
                Scene scene = new Scene { m_name = sceneName, m_index = buildScenes.IndexOf(sceneName) };
                if (mode == LoadSceneMode.Single)
                {
                    Engine.DestroySceneObjects();
                    s_active = scene;
                }
                if (sceneLoaded != null) sceneLoaded(scene, mode);
                op.Finish();
            });
            return op;
        }

        static readonly List<System.Action> s_pending = new List<System.Action>();
        internal static void RunPendingLoads()
        {
            while (s_pending.Count > 0)
            {
                System.Action a = s_pending[0];
                s_pending.RemoveAt(0);
                a();
            }
        }
        static string NameOf(int index) { return index >= 0 && index < buildScenes.Count ? buildScenes[index] : index.ToString(); }
    }
}
