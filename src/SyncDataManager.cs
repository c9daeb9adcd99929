/*
 * Queues offline actions in one JSON file. SendBehavior reloads the file, appends an action and
 * writes it back. CloseAllData replaces the queue with an empty one and writes that. LoadSyncData
 * hands out the very object that SaveData later writes.
 */
using System.Collections.Generic;
using System.IO;
using Proto;
using SyncData;
using UnityEngine;
using Utility;

/// <summary>
/// 离线行为同步。离线时的操作记在 persistentDataPath 下的一个文件里（每次改动都写入），
/// 下次登录时随登录请求发给服务器（UDPMain.Tap2Continue），服务器处理后清空。
/// </summary>
public class SyncDataManager : Singleton<SyncDataManager>
{
    private SyncGameData syncGameData;

    private string SavePath
    {
        get { return Application.persistentDataPath + "/SyncGameData.json"; }
    }

    /// <summary>
    /// 从文件读取待同步的行为；SaveData 写回的就是这里返回的对象。
    /// </summary>
    public SyncGameData LoadSyncData()
    {
        if (File.Exists(SavePath))
        {
            syncGameData = JsonUtility.FromJson<SyncGameData>(File.ReadAllText(SavePath));
        }
        else
        {
            syncGameData = new SyncGameData();
        }
        return syncGameData;
    }

    /// <summary>
    /// 记录一个离线行为，参数按顺序转成字符串。
    /// </summary>
    public void SendBehavior(BehaviorType behaviorType, List<object> param)
    {
        SyncDataResponse behavior = new SyncDataResponse();
        behavior.behaviorType = (int)behaviorType;
        for (int i = 0; i < param.Count; i++)
        {
            // Each parameter goes through ToString, so a null entry throws and a bool becomes True
            // or False.
            behavior.param.Add(param[i].ToString());
        }
        // Reloads from disk first, so unsaved changes to an object returned earlier are dropped.
        LoadSyncData().syncBehavior.Add(behavior);
        SaveData();
    }

    public void SaveData()
    {
        // Loads first when nothing is in memory, so a null object is never written.
        if (syncGameData == null)
        {
            LoadSyncData();
        }
        File.WriteAllText(SavePath, JsonUtility.ToJson(syncGameData));
    }

    /// <summary>
    /// 清空所有待同步的行为（已随登录发出，或进度已被替换）。
    /// </summary>
    public void CloseAllData()
    {
        syncGameData = new SyncGameData();
        SaveData();
    }
}
