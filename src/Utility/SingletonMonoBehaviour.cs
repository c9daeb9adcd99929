using UnityEngine;

namespace Utility
{
    /// <summary>
    /// MonoBehaviour singleton. Instance is the live component of type T in the scene; if there is
    /// none, a GameObject named after T is made for it and kept across scene loads (listed in
    /// UtilTools.allDontDestroyOnLoad, so a game reset clears it).
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
    {
        private static T instance;

        /// <summary>
        /// Whether the instance is alive, asked without making one (for instance while objects are
        /// destroyed at a scene change).
        /// </summary>
        public static bool isInit
        {
            get { return instance != null; }
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        UtilTools.SetDontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Subclasses release their own state and then call base.Dispose, which destroys the
        /// object; the next Instance is a fresh one.
        /// </summary>
        public virtual void Dispose()
        {
            if (instance == this)
            {
                instance = null;
            }
            Destroy(gameObject);
        }
    }
}
