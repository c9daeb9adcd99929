using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Utility;

/// <summary>
/// 存档：本机设置（SettingData.sav）与游戏进度（GameData.sav），以JsonUtility写在persistentDataPath下，
/// 启动时由RTDataManager读回。
/// </summary>
public class GameSaveManager : Singleton<GameSaveManager>
{
    /// <summary>
    /// Null until RTDataManager.InitData reads the progress (and again after RTDataManager.Dispose).
    /// </summary>
    public GameData gameData;
    public LocalSettingData localSettingData;

    string SettingPath
    {
        get { return Application.persistentDataPath + "/SettingData.sav"; }
    }

    string GameDataPath
    {
        get { return Application.persistentDataPath + "/GameData.sav"; }
    }

    /// <summary>
    /// 读取设置；没有存档时为默认设置
    /// </summary>
    public void ReadSetting()
    {
        localSettingData = File.Exists(SettingPath) ? JsonUtility.FromJson<LocalSettingData>(File.ReadAllText(SettingPath)) : new LocalSettingData();
    }

    /// <summary>
    /// 读取进度；没有存档时为新的进度
    /// </summary>
    public void Read()
    {
        gameData = IsSaveExist() ? JsonUtility.FromJson<GameData>(File.ReadAllText(GameDataPath)) : new GameData();
    }

    public void SaveSetting()
    {
        File.WriteAllText(SettingPath, JsonUtility.ToJson(localSettingData));
    }

    /// <summary>
    /// Writes the settings, and the progress once it is loaded: stamina, gold and the story level
    /// records are taken from the run-time managers first.
    /// </summary>
    public void SaveGameData()
    {
        SaveSetting();
        if (gameData == null)
        {
            return;
        }
        StaminaMgr staminaMgr = Singleton<PlayerMgr>.Instance.StaminaMgr;
        gameData.stamina = staminaMgr.Stamina;
        gameData.lastStaminaChangeTime = staminaMgr.lastChangeTime;
        gameData.noConfine = staminaMgr.noConfine;
        gameData.gold = Singleton<PlayerMgr>.Instance.GoldMgr.GetGoldCount();
        gameData.ulevelList = new List<ULevel>(Singleton<RTDataManager>.Instance.UD_Level.Values);
        File.WriteAllText(GameDataPath, JsonUtility.ToJson(gameData));
    }

    public bool IsSaveExist()
    {
        return File.Exists(GameDataPath);
    }

    /// <summary>
    /// 删除进度存档（设置保留）
    /// </summary>
    public void DeleteSave()
    {
        if (IsSaveExist())
        {
            File.Delete(GameDataPath);
        }
        gameData = null;
    }
}
