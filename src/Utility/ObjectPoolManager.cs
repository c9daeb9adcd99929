using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Pools of reusable instances, one per prefab name. A pool's prefab is either the template
    /// GameObject that Acquire is given, or loaded by name ("name.prefab") through
    /// AssetsManagerFor5. Acquire hands out a free instance (or a new copy) switched on; Recycle
    /// switches it off and frees it for the next Acquire.
    /// </summary>
    public class ObjectPoolManager : Singleton<ObjectPoolManager>
    {
        private class Pool
        {
            public string name;
            public GameObject prefab;
            /// <summary> The prefab was loaded by the pool, which destroys it on close. </summary>
            public bool ownsPrefab;
            public LoadResourceTask loading;
            public Action<Pool> waiting;
            public List<IPoolObject> objects = new List<IPoolObject>();
        }

        private Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

        /// <summary>
        /// True when the named pool has its prefab, so Acquire by name answers at once.
        /// </summary>
        public bool Contains(string prefabName)
        {
            Pool pool;
            return pools.TryGetValue(prefabName, out pool) && pool.prefab != null;
        }

        /// <summary>
        /// Loads the named prefab into its pool ahead of use, and with createInstance also makes
        /// one dormant instance. Returns the load task, or null if the prefab is already there.
        /// </summary>
        public LoadResourceTask PreCreate(string prefabName, bool createInstance)
        {
            return LoadPrefab(prefabName, pool =>
            {
                if (createInstance && FindFree(pool) == null)
                {
                    Recycle(Take(pool, null));
                }
            });
        }

        /// <summary>
        /// Hands an instance of the named prefab to callBack, at once if the pool has its prefab,
        /// else once it is loaded (the load task is returned, null when there was no load).
        /// </summary>
        public LoadResourceTask Acquire(string prefabName, Action<IPoolObject> callBack, Transform parent = null)
        {
            return LoadPrefab(prefabName, pool =>
            {
                IPoolObject obj = Take(pool, parent);
                if (callBack != null && obj != null)
                {
                    callBack(obj);
                }
            });
        }

        /// <summary>
        /// An instance of the template, from the pool named after it; null if the template has no
        /// IPoolObject component.
        /// </summary>
        public IPoolObject Acquire(GameObject prefab, Transform parent)
        {
            Pool pool = GetPool(prefab.name);
            if (pool.prefab != prefab)
            {
                pool.prefab = prefab;
                pool.ownsPrefab = false;
            }
            return Take(pool, parent);
        }

        /// <summary>
        /// Switches the instance off and frees it; one already free is left alone.
        /// </summary>
        public void Recycle(IPoolObject obj)
        {
            if (obj == null || !obj.isUse)
            {
                return;
            }
            obj.isUse = false;
            obj.ResetData();
            obj.DormancyObj();
            Component component = obj as Component;
            if (component != null)
            {
                component.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Recycles the instance of the named pool whose GameObject has this hash code.
        /// </summary>
        public void Recycle(string prefabName, int hashCode)
        {
            Pool pool;
            if (!pools.TryGetValue(prefabName, out pool))
            {
                return;
            }
            for (int i = 0; i < pool.objects.Count; i++)
            {
                Component component = pool.objects[i] as Component;
                if (component != null && component.gameObject.GetHashCode() == hashCode)
                {
                    Recycle(pool.objects[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Recycles every instance of the named pool.
        /// </summary>
        public void DormantPool(string prefabName)
        {
            Pool pool;
            if (!pools.TryGetValue(prefabName, out pool))
            {
                return;
            }
            IPoolObject[] objects = pool.objects.ToArray();
            for (int i = 0; i < objects.Length; i++)
            {
                if (!IsDead(objects[i]))
                {
                    Recycle(objects[i]);
                }
            }
        }

        /// <summary>
        /// Destroys every instance of the named pool (and the prefab if the pool loaded it) and
        /// drops the pool.
        /// </summary>
        public void ClosePool(string prefabName)
        {
            Pool pool;
            if (!pools.TryGetValue(prefabName, out pool))
            {
                return;
            }
            pools.Remove(prefabName);
            IPoolObject[] objects = pool.objects.ToArray();
            pool.objects.Clear();
            for (int i = 0; i < objects.Length; i++)
            {
                if (IsDead(objects[i]))
                {
                    continue;
                }
                objects[i].DestroyObj();
                UnityEngine.Object.Destroy(((Component)objects[i]).gameObject);
            }
            if (pool.ownsPrefab && pool.prefab != null)
            {
                UnityEngine.Object.Destroy(pool.prefab);
            }
        }

        /// <summary>
        /// Forgets an instance that is being destroyed.
        /// </summary>
        public void RomoveObj(IPoolObject obj)
        {
            foreach (Pool pool in pools.Values)
            {
                if (pool.objects.Remove(obj))
                {
                    return;
                }
            }
        }

        private Pool GetPool(string prefabName)
        {
            Pool pool;
            if (!pools.TryGetValue(prefabName, out pool))
            {
                pool = new Pool();
                pool.name = prefabName;
                pools.Add(prefabName, pool);
            }
            return pool;
        }

        private LoadResourceTask LoadPrefab(string prefabName, Action<Pool> onReady)
        {
            Pool pool = GetPool(prefabName);
            if (pool.prefab != null)
            {
                onReady(pool);
                return null;
            }
            pool.waiting += onReady;
            if (pool.loading == null)
            {
                pool.loading = SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(prefabName + ".prefab", (obj, userData) =>
                {
                    pool.loading = null;
                    Action<Pool> waiting = pool.waiting;
                    pool.waiting = null;
                    GameObject go = obj as GameObject;
                    if (go == null)
                    {
                        Debug.LogError("对象池没有加载到预制体：" + prefabName);
                        return;
                    }
                    // The loaded instance stays switched off as the pool's template.
                    go.SetActive(false);
                    pool.prefab = go;
                    pool.ownsPrefab = true;
                    if (waiting != null)
                    {
                        waiting(pool);
                    }
                });
            }
            return pool.loading;
        }

        private IPoolObject FindFree(Pool pool)
        {
            pool.objects.RemoveAll(IsDead);
            for (int i = 0; i < pool.objects.Count; i++)
            {
                if (!pool.objects[i].isUse)
                {
                    return pool.objects[i];
                }
            }
            return null;
        }

        private IPoolObject Take(Pool pool, Transform parent)
        {
            IPoolObject obj = FindFree(pool);
            GameObject go;
            if (obj == null)
            {
                go = UnityEngine.Object.Instantiate(pool.prefab, parent, false);
                go.name = pool.name;
                obj = go.GetComponent<IPoolObject>();
                if (obj == null)
                {
                    UnityEngine.Object.Destroy(go);
                    return null;
                }
                obj.poolObjName = pool.name;
                obj.PrefabHash = pool.prefab.GetHashCode();
                pool.objects.Add(obj);
            }
            else
            {
                go = ((Component)obj).gameObject;
                if (parent != null)
                {
                    go.transform.SetParent(parent, false);
                }
            }
            obj.isUse = true;
            go.SetActive(true);
            obj.ActiveObj();
            return obj;
        }

        private static bool IsDead(IPoolObject obj)
        {
            return (obj as Component) == null;
        }
    }
}
