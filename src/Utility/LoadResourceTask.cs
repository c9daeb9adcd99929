using System;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// One queued load of AssetsManagerFor5: an asset by name, or a whole bundle. It runs on a
    /// later frame, so the flags below may be set after the task is added.
    /// </summary>
    public class LoadResourceTask
    {
        public string assetName;
        public string bundleName;
        public object userData;
        /// <summary>
        /// A prefab gives each such task its own instance; without it, tasks of the same prefab
        /// that load together share one instance.
        /// </summary>
        public bool allowMultiPrefabInstances;
        /// <summary>
        /// The bundle is left loaded after the callback; its new owner unloads it.
        /// </summary>
        public bool isNoUnloadBundle;

        internal Action<UnityEngine.Object, object> assetCallBack;
        internal Action<AssetBundle> bundleCallBack;
        internal Action onDone;

        public bool isDone { get; private set; }

        internal void Finish()
        {
            isDone = true;
            if (onDone != null)
            {
                onDone();
            }
        }
    }
}
