/*
 * Holds one custom level's summary beside its LevelData. Only levelDataJson is serialized, so
 * after loading from JSON, Deserialization must run to rebuild levelData. SerializeLeveLevelData
 * must run before saving or sending, or edits to levelData are not in the JSON. InitForELevelData
 * fills everything from a server record and then overrides three values in the rebuilt data. The
 * thumbnail is cached in memory only.
 */
using System;
using System.Text;
using Proto;
using UnityEngine;
using Utility;

/// <summary>
/// 一个玩家关卡的信息。存成JSON时关卡数据以levelDataJson保存，levelData由Deserialization重建。
/// </summary>
[Serializable]
public class CusLevelSaveInfo
{
    /// <summary>
    /// 关卡状态（我的关卡）或玩家的通关状态
    /// </summary>
    public enum LevelStateType
    {
        All = -1,
        NoPass,
        Pass,
        Complete,
        Issue,
    }

    public enum LevelTag
    {
        All,
        Leisure,
        Brain,
        Scenery,
        Other,
    }

    /// <summary>
    /// "[Local]..." until the server gives the level its GUID.
    /// </summary>
    public string levelGUID;
    public string levelName;
    public string levelStory;
    public string playerName;
    public string playerGUID;
    public string alterTime;
    public LevelTag levelTag;
    public LevelStateType levelStateType;
    public LevelStateType playerPassState;
    //点赞数
    public int linkCount;
    public int passCount;
    public int challengeCount;
    public bool isSave;
    public string levelDataJson;

    [NonSerialized]
    public LevelData levelData;
    //小缩略图
    [NonSerialized]
    private Texture2D texture;

    /// <summary>
    /// 服务器数据转换；cubeCount是关卡的目标方块数
    /// </summary>
    public void InitForELevelData(ELevelData data)
    {
        levelGUID = data.levelGUID;
        levelName = data.levelName;
        levelStory = data.levelStory;
        playerName = data.levelOwner;
        playerGUID = data.playerGUID;
        // updateTime counts milliseconds since the Unix epoch in UTC. It is shown in the device's
        // local time to the minute, with seconds dropped.
        alterTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(data.updateTime).ToLocalTime().ToString("yyyy-MM-dd HH:mm");
        // These casts keep the server's numbers as they are. A number with no matching member
        // still casts without error.
        levelTag = (LevelTag)data.levelTag;
        levelStateType = (LevelStateType)data.levelStatus;
        playerPassState = (LevelStateType)data.playerPassState;
        linkCount = data.likeCount;
        passCount = data.passCount;
        challengeCount = data.challengeCount;
        isSave = true;
        levelDataJson = data.levelDataJson;
        // Must come before the next three lines, which write into the levelData that this call
        // creates.
        Deserialization();
        levelData.LevelType = (GlobalConfig.LevelType)data.levelType;
        levelData.GoldNum = data.cubeCount;
        levelData.bgSkinID = data.bgSkinId;
    }

    public void SerializeLeveLevelData()
    {
        // With no levelData, the old levelDataJson stays as it was.
        if (levelData != null)
        {
            levelDataJson = JsonUtility.ToJson(levelData);
        }
    }

    /// <summary>
    /// Rebuilds levelData from levelDataJson. Level data kept for sync or in CusLevelSaveDataInfo is
    /// gzipped and Base64 encoded; it is unpacked to plain JSON first.
    /// </summary>
    public void Deserialization()
    {
        // A new object on every call, so unsaved edits to the previous levelData are dropped. An
        // empty JSON leaves only default values.
        levelData = ScriptableObject.CreateInstance<LevelData>();
        if (string.IsNullOrEmpty(levelDataJson))
        {
            return;
        }
        // Plain JSON starts with a brace. Otherwise the decoded text replaces levelDataJson, so a
        // later call parses it directly without unpacking again.
        if (!levelDataJson.StartsWith("{"))
        {
            byte[] bytes = Singleton<ZipTool>.Instance.UnZipData(Convert.FromBase64String(levelDataJson));
            levelDataJson = Encoding.UTF8.GetString(bytes);
        }
        JsonUtility.FromJsonOverwrite(levelDataJson, levelData);
    }

    /// <summary>
    /// The copy has its own levelData.
    /// </summary>
    public CusLevelSaveInfo Copy()
    {
        // This is a shallow copy, so the cached thumbnail texture is shared with the original.
        CusLevelSaveInfo copy = (CusLevelSaveInfo)MemberwiseClone();
        if (levelData != null)
        {
            copy.levelData = levelData.Copy();
        }
        return copy;
    }

    public CustomLevelInfo GetLevelConfig()
    {
        CustomLevelInfo info = new CustomLevelInfo();
        info.levelName = levelName;
        info.levelStory = levelStory;
        // Needs levelData to be set; with none this line throws.
        info.levelTyp = levelData.LevelType;
        return info;
    }

    public void SetTexture(Texture2D texture)
    {
        this.texture = texture;
    }

    /// <summary>
    /// The small thumbnail set by SetTexture, else the file "GUID + type" (local or from the server).
    /// </summary>
    public void GetTexture(CusLevelMgr.TextureType type, Action<Texture2D> callBack)
    {
        if (type == CusLevelMgr.TextureType.Small && texture != null)
        {
            callBack(texture);
            return;
        }
        // Enum concatenation uses the member name, e.g. GUID abc and type Small give the file name
        // abcSmall.
        GetTexture(levelGUID + type, callBack);
    }

    public void GetTexture(string fileName, Action<Texture2D> callBack)
    {
        Singleton<CusLevelMgr>.Instance.GetLocalText2d(fileName, callBack);
    }
}
