using System;
using System.Collections.Generic;
using Proto;

/// <summary>
/// 玩家进度存档（GameSaveManager以JsonUtility写入persistentDataPath）
/// </summary>
[Serializable]
public class GameData
{
    //新手引导进度
    public int guideIndex;
    public bool isGuideHint;
    public List<int> guideHintLevelType = new List<int>();

    //体力
    public int stamina;
    /// <summary>
    /// JsonUtility cannot hold a DateTime, so the last stamina change is kept as ticks.
    /// </summary>
    public long lastStaminaChangeTicks;
    public bool noConfine;
    public long firstConfineTime;
    public long noConfineTime;

    public int gold;
    public int hintCount;
    public bool noAD;
    public int playerSkinID;
    public string userName;
    public bool editorGuideEnd;
    public List<ShopCoolingTime> ShopCoolingTimeList = new List<ShopCoolingTime>();

    //剧情关卡进度
    public List<ULevel> ulevelList = new List<ULevel>();

    public DateTime lastStaminaChangeTime
    {
        get { return new DateTime(lastStaminaChangeTicks); }
        set { lastStaminaChangeTicks = value.Ticks; }
    }
}
