/*
 * Keeps one file per player that maps level GUIDs to level data. LoadData fills the list from that
 * file, AddDataInfo adds or replaces an entry and rewrites the whole file, and GetLevelData reads
 * memory only. LoadData must run before AddDataInfo; otherwise the write replaces the file with
 * just the entries added since.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Utility;

/// <summary>
/// 本地个人数据：玩家自己关卡的完整关卡数据（按关卡GUID），存在"玩家GUID + CusLevelData.cl"
/// </summary>
[Serializable]
public class CusLevelSaveDataInfo
{
    [Serializable]
    public class LevelDataInfo
    {
        public string levelGUID;
        public string levelData;
    }

    public List<LevelDataInfo> dataInfos = new List<LevelDataInfo>();

    string SavePath
    {
        get { return Singleton<PlayerMgr>.Instance.GetFileName("CusLevelData.cl"); }
    }

    public void LoadData()
    {
        if (File.Exists(SavePath))
        {
            // Fills this instance in place. With no file, the list keeps whatever it already
            // holds.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(SavePath), this);
        }
    }

    /// <summary>
    /// Adds or replaces the level's data and writes the file.
    /// </summary>
    public void AddDataInfo(string levelGUID, string levelData)
    {
        LevelDataInfo info = dataInfos.Find(d => d.levelGUID == levelGUID);
        if (info == null)
        {
            info = new LevelDataInfo();
            info.levelGUID = levelGUID;
            dataInfos.Add(info);
        }
        info.levelData = levelData;
        File.WriteAllText(SavePath, JsonUtility.ToJson(this));
    }

    /// <summary>
    /// Null when the level has no local data.
    /// </summary>
    public string GetLevelData(string levelGUID)
    {
        LevelDataInfo info = dataInfos.Find(d => d.levelGUID == levelGUID);
        return info == null ? null : info.levelData;
    }
}
