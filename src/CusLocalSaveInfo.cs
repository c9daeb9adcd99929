using System;
using System.Collections.Generic;

/// <summary>
/// 一组玩家关卡（我的空间、历史、收藏、剧情），CusLevelMgr以JsonUtility存取
/// </summary>
[Serializable]
public class CusLocalSaveInfo
{
    public List<CusLevelSaveInfo> levelInfos = new List<CusLevelSaveInfo>();

    /// <summary>
    /// A level already in the list (same object or GUID) is replaced where it stands; a new one
    /// goes first when atFront, else last.
    /// </summary>
    public void AddLevelInfo(CusLevelSaveInfo levelInfo, bool atFront)
    {
        for (int i = 0; i < levelInfos.Count; i++)
        {
            if (levelInfos[i] == levelInfo || levelInfos[i].levelGUID == levelInfo.levelGUID)
            {
                levelInfos[i] = levelInfo;
                return;
            }
        }
        if (atFront)
        {
            levelInfos.Insert(0, levelInfo);
        }
        else
        {
            levelInfos.Add(levelInfo);
        }
    }

    public void RemoveLevelInfo(CusLevelSaveInfo levelInfo)
    {
        levelInfos.RemoveAll(info => info == levelInfo || info.levelGUID == levelInfo.levelGUID);
    }

    /// <summary>
    /// 存储前把每个关卡数据写入levelDataJson
    /// </summary>
    public void SaveData()
    {
        for (int i = 0; i < levelInfos.Count; i++)
        {
            levelInfos[i].SerializeLeveLevelData();
        }
    }

    /// <summary>
    /// 读取后由levelDataJson重建每个关卡数据
    /// </summary>
    public void LoadData()
    {
        for (int i = 0; i < levelInfos.Count; i++)
        {
            levelInfos[i].Deserialization();
        }
    }
}
