using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Loads assets by name from the packed bundles. The manifest (AllPackedAssetsInfo, the file
    /// manifestName + ".json") says which bundle holds which asset. A bundle updated under
    /// persistentDataPath/BundlAsset/ (as AssetUpdateManager writes it) wins over the copy in
    /// StreamingAssets; so does an updated manifest. Tasks run on the next frame.
    /// </summary>
    public class AssetsManagerFor5 : SingletonMonoBehaviour<AssetsManagerFor5>
    {
        public const string updateFolder = "/BundlAsset/";

        /// <summary> 资源清单名，也是服务器上更新资源的目录名 </summary>
        public string manifestName = "Bundles";
        /// <summary> 资源从捆绑包加载 </summary>
        public bool isBundle = true;
        /// <summary> Called once InitAssetsManagerFor5 has read the manifest. </summary>
        public Action OnAssetsManagerReady;

        private Dictionary<string, AssetInfo> assetMap = new Dictionary<string, AssetInfo>();
        private Dictionary<string, string> bundlePathMap = new Dictionary<string, string>();
        private List<LoadResourceTask> waitTasks = new List<LoadResourceTask>();

        public void InitAssetsManagerFor5()
        {
            StartCoroutine(LoadManifest(() =>
            {
                if (OnAssetsManagerReady != null)
                {
                    OnAssetsManagerReady();
                }
            }));
        }

        /// <summary>
        /// Reads the manifest again, e.g. after an asset update.
        /// </summary>
        public void LoadAssetConfig(Action callBack)
        {
            StartCoroutine(LoadManifest(callBack));
        }

        IEnumerator LoadManifest(Action callBack)
        {
            // GameMgr sets OnAssetsManagerReady after InitAssetsManagerFor5 returns.
            yield return null;
            string fileName = manifestName + ".json";
            string updatePath = Application.persistentDataPath + updateFolder + fileName;
            string json;
            if (File.Exists(updatePath))
            {
                json = File.ReadAllText(updatePath);
            }
            else
            {
                WWW www = new WWW(Application.streamingAssetsPath + "/" + fileName);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("资源清单读取失败：" + www.error);
                    yield break;
                }
                json = www.text;
            }
            AllPackedAssetsInfo info = JsonUtility.FromJson<AllPackedAssetsInfo>(json);
            assetMap.Clear();
            bundlePathMap.Clear();
            for (int i = 0; i < info.bundlsList.Count; i++)
            {
                string name = info.bundlsList[i].name;
                string updated = Application.persistentDataPath + updateFolder + name;
                bundlePathMap[name] = Directory.Exists(updated) ? updated : Application.streamingAssetsPath + "/" + name;
            }
            for (int i = 0; i < info.assetsList.Count; i++)
            {
                assetMap[info.assetsList[i].name] = info.assetsList[i];
            }
            if (callBack != null)
            {
                callBack();
            }
        }

        public bool IsExistAsset(string assetName)
        {
            return assetMap.ContainsKey(assetName);
        }

        public AssetInfo GetAssetInfo(string assetName)
        {
            AssetInfo info;
            assetMap.TryGetValue(assetName, out info);
            return info;
        }

        /// <summary>
        /// Loads the asset on the next frame and calls back with it; a prefab comes as an instance
        /// in the scene, anything else as the asset itself. A missing asset calls back with null.
        /// </summary>
        public LoadResourceTask AddAssetTask(string assetName, Action<UnityEngine.Object, object> callBack, object userData = null)
        {
            LoadResourceTask task = new LoadResourceTask();
            task.assetName = assetName;
            AssetInfo info = GetAssetInfo(assetName);
            task.bundleName = info != null ? info.bundle : null;
            task.assetCallBack = callBack;
            task.userData = userData;
            waitTasks.Add(task);
            return task;
        }

        /// <summary>
        /// Loads a whole bundle on the next frame and calls back with it (null if it is missing).
        /// </summary>
        public LoadResourceTask AddBundleTask(string bundleName, Action<AssetBundle> callBack, object userData)
        {
            LoadResourceTask task = new LoadResourceTask();
            task.bundleName = bundleName;
            task.bundleCallBack = callBack;
            task.userData = userData;
            waitTasks.Add(task);
            return task;
        }

        public LoadResourceTaskGroup AddAssetsGroup(Action callBack)
        {
            return new LoadResourceTaskGroup(callBack);
        }

        void Update()
        {
            if (waitTasks.Count == 0)
            {
                return;
            }
            // Tasks added by the callbacks below run on the next frame.
            List<LoadResourceTask> tasks = waitTasks;
            waitTasks = new List<LoadResourceTask>();
            Dictionary<string, GameObject> sharedInstances = new Dictionary<string, GameObject>();
            for (int i = 0; i < tasks.Count; i++)
            {
                // A failing callback (of the task or of its group) must not stop the other tasks.
                try
                {
                    try
                    {
                        RunTask(tasks[i], sharedInstances);
                    }
                    finally
                    {
                        tasks[i].Finish();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("资源加载回调出错：" + tasks[i].assetName + " " + e);
                }
            }
        }

        private void RunTask(LoadResourceTask task, Dictionary<string, GameObject> sharedInstances)
        {
            AssetBundle bundle;
            if (task.bundleCallBack != null)
            {
                bundle = LoadBundle(task.bundleName);
                try
                {
                    task.bundleCallBack(bundle);
                }
                finally
                {
                    if (bundle != null && !task.isNoUnloadBundle)
                    {
                        bundle.Unload(false);
                    }
                }
                return;
            }
            UnityEngine.Object asset = null;
            GameObject shared;
            if (!task.allowMultiPrefabInstances && sharedInstances.TryGetValue(task.assetName, out shared))
            {
                asset = shared;
            }
            else if ((bundle = LoadBundle(task.bundleName)) != null)
            {
                asset = bundle.LoadAsset(task.assetName);
                // Unloaded before the callback, so that the callback can load from this bundle too.
                if (!task.isNoUnloadBundle)
                {
                    bundle.Unload(false);
                }
                if (asset is GameObject)
                {
                    GameObject go = (GameObject)Instantiate(asset);
                    go.name = asset.name;
                    asset = go;
                    if (!task.allowMultiPrefabInstances)
                    {
                        sharedInstances[task.assetName] = go;
                    }
                }
            }
            if (asset == null)
            {
                Debug.LogError("没有这个资源：" + task.assetName);
            }
            if (task.assetCallBack != null)
            {
                task.assetCallBack(asset, task.userData);
            }
        }

        private AssetBundle LoadBundle(string bundleName)
        {
            string path;
            if (bundleName == null || !bundlePathMap.TryGetValue(bundleName, out path))
            {
                return null;
            }
            return AssetBundle.LoadFromFile(path);
        }
    }
}
