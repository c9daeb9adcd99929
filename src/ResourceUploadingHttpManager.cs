/*
 * UploadingData starts the Uploading coroutine on StaticUpdater. The coroutine posts the raw bytes
 * to the asset server, then calls the callback whether the upload worked or not.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Utility;

/// <summary>
/// 上传关卡截图到资源服务器：assetServer + "/LevelTextrue/" + 文件名 + ".png"，
/// 与 CusLevelMgr.GetLevelTexUrl 和下载的路径相同。
/// </summary>
public class ResourceUploadingHttpManager : Singleton<ResourceUploadingHttpManager>
{
    /// <summary>
    /// callBack 在上传结束后调用，失败只记录日志。
    /// </summary>
    public void UploadingData(byte[] data, string fileName, Action callBack = null)
    {
        Singleton<StaticUpdater>.Instance.StartCoroutine(Uploading(data, fileName, callBack));
    }

    private IEnumerator Uploading(byte[] data, string fileName, Action callBack)
    {
        // .png is appended here, so callers pass the name without an extension; e.g. a GUID
        // followed by Small uploads as that name plus .png.
        string url = Singleton<GameConfigManager>.Instance.assetServer + "/LevelTextrue/" + fileName + ".png";
        UnityWebRequest www = new UnityWebRequest(url, "POST");
        // The bytes go as they are; no Content-Type header is set.
        www.uploadHandler = new UploadHandlerRaw(data);
        www.downloadHandler = new DownloadHandlerBuffer();
        yield return www.Send();
        if (www.isError || www.responseCode != (long)System.Net.HttpStatusCode.OK)
        {
            Debug.LogError("上传失败 " + url + " " + www.error);
        }
        if (callBack != null)
        {
            callBack();
        }
    }
}
