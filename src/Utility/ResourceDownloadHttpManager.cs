using System;
using System.Collections;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Downloads files from the asset server (GameConfigManager.assetServer + "/" + urlPath).
    /// </summary>
    public class ResourceDownloadHttpManager : Singleton<ResourceDownloadHttpManager>
    {
        /// <summary>
        /// One download in progress.
        /// </summary>
        public class DownloadDataBuffer
        {
            public WWW www;

            /// <summary> 进度 0~1 </summary>
            public float schedule
            {
                get { return www == null ? 0 : www.progress; }
            }
        }

        /// <summary>
        /// Calls back with the downloaded bytes, or with null when the download fails.
        /// </summary>
        public DownloadDataBuffer DownloadData(string urlPath, Action<byte[]> callBack)
        {
            DownloadDataBuffer buffer = new DownloadDataBuffer();
            Singleton<StaticUpdater>.Instance.StartCoroutine(Download(Singleton<GameConfigManager>.Instance.assetServer + "/" + urlPath, buffer, callBack));
            return buffer;
        }

        IEnumerator Download(string url, DownloadDataBuffer buffer, Action<byte[]> callBack)
        {
            buffer.www = new WWW(url);
            yield return buffer.www;
            if (!string.IsNullOrEmpty(buffer.www.error))
            {
                Debug.LogError("下载失败：" + url + " " + buffer.www.error);
                callBack(null);
                yield break;
            }
            callBack(buffer.www.bytes);
        }
    }
}
