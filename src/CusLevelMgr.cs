/*
 * Keeps the player's custom levels. The personal list is loaded from a JSON file or built from a
 * server response, the story list is built from game data and asset loads, and a cache holds level
 * records by GUID. Saving writes JSON to a file and its MD5 into PlayerPrefs under a key made from
 * the player GUID. Thumbnails are written as PNGs under a texture folder and uploaded when online,
 * then read back from disk or downloaded. A level-change event replaces matching records in the
 * personal list.
 */
using Proto;
using UnityEngine;
using UnityEngine.Networking;
using Excel2Json;
using System;
using System.Collections.Generic;
using System.IO;
using Utility;

public class CusLevelMgr : Singleton<CusLevelMgr>
{
    
    private string levelMySpacePath;
    private string levelStorySavePath;
    private string levelHistorySavePath;
    private string levelEnshrineSavePath;
    //个人中心
    public CusLocalSaveInfo allMySpaceLevelSaveInfo;
    //剧情关卡信息
    public CusLocalSaveInfo allStoryLevelSaveInfo;
    //历史记录
    public CusLocalSaveInfo allHistoryLevelSaveInfo;
    //收藏
    public CusLocalSaveInfo allEnshrineLevelSaveInfo;
    //本地个人数据
    public CusLevelSaveDataInfo cusLevelSaveData;
    
    /// <summary>
    /// GUID-keyed cache, filled only by InitCusLevelSaveInfo when isNew is false and emptied by
    /// CloasData.
    /// </summary>
    public Map<string, CusLevelSaveInfo> allLevelSaveInfos = new Map<string, CusLevelSaveInfo>();

    /// <summary>
    /// The paths depend on PlayerMgr's current player, so they reflect whoever is set when this
    /// runs; Dispose removes the event listener added here.
    /// </summary>
    public CusLevelMgr()
    {
        InitPath();

        Singleton<EventManager>.Instance.AddEventListener( EventID.CusLevelInfoAlter, CusLevelInfoAlter);
    }

    public override void Dispose()
    {
        base.Dispose();
        Singleton<EventManager>.Instance.RemoveEventListener( EventID.CusLevelInfoAlter, CusLevelInfoAlter);
    }

    /// <summary>
    /// Expects the changed record as the first argument and ignores anything else. Each
    /// personal-list entry with the same GUID is replaced by that very object, so the list then
    /// shares the sender's instance; other lists are left as they are.
    /// </summary>
    private void CusLevelInfoAlter(params object[] data)
    {
        CusLevelSaveInfo levelInfo = data[0] as CusLevelSaveInfo;
        if (levelInfo != null)
        {
            //个人中心
            if (allMySpaceLevelSaveInfo != null)
            {
                for (int i = 0; i < allMySpaceLevelSaveInfo.levelInfos.Count; i++)
                {
                    if (allMySpaceLevelSaveInfo.levelInfos[i].levelGUID.Equals(levelInfo.levelGUID))
                    {
                        allMySpaceLevelSaveInfo.levelInfos[i] = levelInfo;
                    }
                }
            }
        }
    }

    public void LoadOffLineLevelInfo()
    {
    }
    
    /// <summary>
    /// Builds file paths through PlayerMgr.GetFileName for the personal, history and favourite
    /// files. It also creates the thumbnail folder and its Story subfolder if they are missing.
    /// </summary>
    public void InitPath()
    {
        //个人空间
        levelMySpacePath = Singleton<PlayerMgr>.Instance.GetFileName( "CusLocalLevelInf.cl");
        //历史记录
        levelHistorySavePath = Singleton<PlayerMgr>.Instance.GetFileName( "CusHistoryLevelInf.cl");
        //作品收藏
        levelEnshrineSavePath = Singleton<PlayerMgr>.Instance.GetFileName( "CusEnshrineLevelInf.cl");
        
        // Later code appends file names straight onto texture2dPath, relying on the separator it
        // ends with.
        texture2dPath = Singleton<PlayerMgr>.Instance.GetFileName( "/LevelTexture/");
        if (!Directory.Exists(texture2dPath))
        {
            Directory.CreateDirectory(texture2dPath);
        }
        if (!Directory.Exists(texture2dPath + "Story/"))
        {
            Directory.CreateDirectory(texture2dPath + "Story/");
        }
    }

    /// <summary>
    /// Copies one player's personal level file to another. It reads lastPlayerGUID's file, which
    /// gives an empty set if absent, then saves it under currPlayer's file name and PlayerPrefs
    /// key. Both paths are built from persistentDataPath directly rather than through PlayerMgr.
    /// </summary>
    public void ReplaceMyLevel(string currPlayer, string lastPlayerGUID)
    {
        CusLocalSaveInfo lastCusLevel = new CusLocalSaveInfo();
        string lastSaveLevel= Application.persistentDataPath +"/"+lastPlayerGUID+ "CusLocalLevelInf.cl";
        //读取
        string keyGet = "CusLocalLevelInf"+lastPlayerGUID;
        string md5 = PlayerPrefs.GetString(keyGet);
        LoadSaveLevel(lastSaveLevel, ref lastCusLevel, md5);
        
        string currSaveLevel= Application.persistentDataPath +"/"+currPlayer + "CusLocalLevelInf.cl";
        string keySave = "CusLocalLevelInf"+currPlayer;
        SaveLevel(currSaveLevel, lastCusLevel,keySave);
    }

    /// <summary>
    /// 清理关卡数据
    /// </summary>
    private void CloasData()
    {
        // Only the GUID cache and the personal list are reset; the story, history and favourite
        // lists keep their contents.
        allLevelSaveInfos.Clear();
        allMySpaceLevelSaveInfo = null;
    }
    /// <summary>
    /// 初始化个人关卡数据
    /// </summary>
    public void InitLevel()
    {
        // Offline start: the personal list is rebuilt from the saved file, then the local
        // per-player data is reloaded.
        CloasData();
        //个人空间
        string key = "CusLocalLevelInf"+Singleton<PlayerMgr>.Instance.playerGUID;
        // The hash stored at the last save is read here and passed on, and LoadSaveLevel only
        // writes it to the log.
        string md5 = PlayerPrefs.GetString(key);
        LoadSaveLevel(levelMySpacePath, ref allMySpaceLevelSaveInfo, md5);

        ///本地数据
        cusLevelSaveData = new CusLevelSaveDataInfo();
        cusLevelSaveData.LoadData();
        
    }
    
    /// <summary>
    /// 初始化个人关卡数据
    /// </summary>
    public void InitLevel(EMySpaceResponse mySpaceResp)
    {
        // Online start: the server's list replaces the personal list and is written to disk at
        // once, so a later offline InitLevel reads this copy.
        CloasData();
        //个人空间
        allMySpaceLevelSaveInfo = InitCusLocalSaveInfo(mySpaceResp.myLevel,true);

        SaveLevelData();
        ///本地数据
        cusLevelSaveData = new CusLevelSaveDataInfo();
        cusLevelSaveData.LoadData();
    }

    //服务器数据转换
    private CusLocalSaveInfo InitCusLocalSaveInfo(List<ELevelData> elevelData,bool isMySpace = false)
    {
        CusLocalSaveInfo localSaveInfo = new CusLocalSaveInfo();
        for (int i = 0; i < elevelData.Count; i++)
        {
            localSaveInfo.AddLevelInfo(InitCusLevelSaveInfo(elevelData[i],isMySpace), false);
        }

        return localSaveInfo;
    }
    //服务器数据转换
    public CusLevelSaveInfo InitCusLevelSaveInfo(ELevelData elevelData, bool isNew=false)
    {
        // With isNew false, a cached record for the GUID is returned unchanged, so server data for
        // a known GUID does not refresh it; otherwise a fresh record is built and cached. With
        // isNew true the record is always fresh and never cached.
        CusLevelSaveInfo levelSaveInfo = null;
        if (!isNew)
        {
            levelSaveInfo = GetCusLevelSaveInfoForGUID(elevelData.levelGUID);
        }
        if (levelSaveInfo != null)
        {
            return levelSaveInfo;
        }

        levelSaveInfo = new CusLevelSaveInfo();
        levelSaveInfo.InitForELevelData(elevelData);
        if (!isNew)
        {
            allLevelSaveInfos.Add(elevelData.levelGUID, levelSaveInfo);
        }
        return levelSaveInfo;
    }
    
    //读取本地存储的关卡信息
    void LoadSaveLevel(string path, ref CusLocalSaveInfo levelInfo, string key)
    {
        // A missing file gives an empty set rather than null, so callers can use the result at
        // once.
        if (File.Exists(path ))
        {
            //读取存储的数据
            string levelJson = File.ReadAllText( path ); 
            if (key != null && key != string.Empty)
            {
                Debug.Log(key);
            }
            // JsonUtility builds a new object, replacing whatever the ref argument held, and
            // LoadData then runs on that object.
            levelInfo = JsonUtility.FromJson<CusLocalSaveInfo>(levelJson);
            levelInfo.LoadData();
        }
        else
        {
            levelInfo = new CusLocalSaveInfo();
        }
    }

    public void SaveLevelData()
    {
        // Same key form that InitLevel reads: the prefix followed by the current player GUID.
        string   key = "CusLocalLevelInf"+Singleton<PlayerMgr>.Instance.playerGUID;
        SaveLevel(levelMySpacePath, allMySpaceLevelSaveInfo,key);
    }

    public CusLevelSaveInfo GetCusLevelSaveInfoForGUID(string guid)
    {
        if (allLevelSaveInfos.ContainsKey(guid))
        {
            return allLevelSaveInfos[guid];
        }

        return null;
    }

    /// <summary>
    /// A null list is skipped. SaveData runs before serialising, and the MD5 is taken from the
    /// exact JSON text that is written, so the stored hash matches the file.
    /// </summary>
    private void SaveLevel(string path, CusLocalSaveInfo levelInfo,string key)
    {
        if (levelInfo == null)
        {
            return;
        }

        levelInfo.SaveData();
        string json = JsonUtility.ToJson( levelInfo );
        string md5 = Utility.UtilTools.GetMD5(json);
        PlayerPrefs.SetString(key, md5);
        File.WriteAllText(path, json);
    }

    /// <summary>
    /// Thumbnail folder set by InitPath; every PNG name is joined onto it.
    /// </summary>
    private string texture2dPath;
    
    //缩略图存储
    public void SaveTexture2D(CusLevelSaveInfo levelInfo,Texture2D bigTexture,Texture2D smallTexture,Action callBack)
    {
        // The caller's callback runs once, after both pictures are done.
        int left = 2;
        // Each inner save calls done once, so the counter goes 2, 1, 0 and only the second
        // completion reaches callBack, whichever save finishes first.
        Action done = () => { if (--left == 0) callBack.Invoke(); };
        // File names are the GUID followed by the enum name; for example, GUID abc gives abcBig
        // and abcSmall.
        SaveTexture2D(bigTexture,levelInfo.levelGUID+TextureType.Big.ToString(),done);
        SaveTexture2D(smallTexture,levelInfo.levelGUID+TextureType.Small.ToString(),done);
    }
    private void SaveTexture2D(Texture2D texture2d,string fileName,Action callBack)
    {
        // The PNG is written locally first. Offline, the callback runs straight away; online, the
        // callback is handed to the upload manager with the bytes.
        byte[] fileByte = texture2d.EncodeToPNG();
        SaveLoaclTexture(texture2d,fileName);
        if (!Singleton<PlayerMgr>.Instance.isInternet) {
            callBack.Invoke();
            return;
        }
        Singleton<ResourceUploadingHttpManager>.Instance.UploadingData(fileByte, fileName, callBack);
    }
    private void SaveLoaclTexture(Texture2D texture2d,string fileName)
    {
        // Write failures are logged and swallowed, so a failed local copy stops neither the upload
        // nor the callback.
        try
        {
            byte[] fileByte = texture2d.EncodeToPNG();
            string path = texture2dPath + fileName+ ".png";
            File.WriteAllBytes(path,fileByte);
        }
        catch (Exception e)
        {
            Debug.LogError("文件错误"+e);
        }
    }

    /// <summary>
    /// Member names form part of thumbnail file names, so renaming one changes which files are
    /// written and found.
    /// </summary>
    public enum TextureType
    {
        Big = 0,
        Small
    }

    ///获取关卡截图Url
    public string GetLevelTexUrl(string fileName)
    {
        // Uses the same server folder as the download path in GetLocalText2d.
        return Singleton<GameConfigManager>.Instance.assetServer +  "/LevelTextrue/" + fileName
                     +".png";
    }

    public void GetLocalText2d(string fileName, Action<Texture2D> callBack)
    {
        // Offline, the local file is read directly, with no existence check and no download.
        if(!Singleton<PlayerMgr>.Instance.isInternet){
            callBack(UtilTools.GetTexture(texture2dPath + fileName + ".png"));
            return;
        }
        
        string path = texture2dPath + fileName + ".png";
        // Online, a file already on disk is used first; only a missing file leads to a download.
        if (File.Exists(path))
        {
            callBack(UtilTools.GetTexture(texture2dPath + fileName + ".png"));
        }
        else
        {
            //从服务器下载
            Singleton<ResourceDownloadHttpManager>.Instance.DownloadData("LevelTextrue/" + fileName
                                                                         + ".png", 
                (data) =>
                {
                    // On success, the image is decoded, cached to disk so the next call is served
                    // locally, and returned; if the data is null, the callback gets null.
                    if (data!=null)
                    {
                        // LoadImage resizes the texture to the image's own size, so the 512x512
                        // start size does not limit it.
                        Texture2D texture2d = new Texture2D(512,512);
                        texture2d.LoadImage(data);
                        texture2d.Apply();
                        SaveLoaclTexture(texture2d,fileName);
                        callBack(texture2d);
                    }
                    else
                    {
                        callBack(null);
                    }
                });
        }
    }
    
    /// <summary>
    /// 获取指定类型的关卡名称
    /// </summary>
    /// <param name="levelTyep"></param>
    /// <returns></returns>
    public string GetLevelTypeName(GlobalConfig.LevelType levelTyep)
    {
        // Appends _J to the enum member's name; for example, a member named Story gives Story_J.
        return levelTyep + "_J";
    }

    #region 获取剧情关卡数据

    //获取剧情数据
    public void LoadStory(Action callBack)
    {
        // callBack is handed to the asset group, and the tasks queued below start only when
        // StartUpdate is called.
        LoadResourceTaskGroup group = SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetsGroup(callBack);
        List<ULevel> ulevelList = GameSaveManager.Instance.gameData.ulevelList;

        if (allStoryLevelSaveInfo == null)
        {
            allStoryLevelSaveInfo = new CusLocalSaveInfo();
        }

        // A snapshot of the story records that existed before this call, used for matching.
        CusLevelSaveInfo[] localSaveInfos = allStoryLevelSaveInfo.levelInfos.ToArray();
        
        for (int i = 0; i < ulevelList.Count; i++)
        {
            bool isNew = true;
            #region 判断是否已经安装本地数据中
            for (int j = 0; j < localSaveInfos.Length; j++)
            {
                // Story records use the level id as their GUID. A match only refreshes the player
                // and level texts to the current language and skips loading.
                if (localSaveInfos[j].levelGUID.Equals(ulevelList[i].id.ToString()))
                {
                    isNew = false;
                    var levelConfig = Singleton<ConfigDataManager>.Instance.GetConfigData<LevelConfig>(ulevelList[i].id);
                    localSaveInfos[j].playerName = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007109);
                    localSaveInfos[j].levelName = Singleton<RTDataManager>.Instance.GetLanguageTxtById(levelConfig.levelDescription);
                    break;
                }
            }
            #endregion

            #region 判断是否需要加载
            if (!isNew)
            {
                continue;
            }

            #endregion
            
            ULevel ulevel = ulevelList[i];
            LevelConfig level = Singleton<ConfigDataManager>.Instance.GetConfigData<LevelConfig>(ulevel.id);
            // For a level not yet present, the asset callback builds the record from config and
            // trophy state and appends it to the story list.
            var task = SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(level.levelData + ".asset",
                (UnityEngine.Object obj, object userData) =>
                {
                    CusLevelSaveInfo cusLevelSaveInfo = new CusLevelSaveInfo();
                    cusLevelSaveInfo.playerName = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007109);
                    cusLevelSaveInfo.levelName = Singleton<RTDataManager>.Instance.GetLanguageTxtById(level.levelDescription);
                    cusLevelSaveInfo.levelGUID = level.ID.ToString();
                    cusLevelSaveInfo.levelData = (LevelData) obj;
                    // A Pass trophy maps to Pass and Prefect maps to Issue; any other trophy
                    // leaves the default state.
                    if (ulevel.curTrophy == GlobalConfig.TrophyType.Pass)
                    {
                        //属性赋值
                        cusLevelSaveInfo.playerPassState = CusLevelSaveInfo.LevelStateType.Pass;
                    }
                    else if (ulevel.curTrophy == GlobalConfig.TrophyType.Prefect)
                    {
                        //属性赋值
                        cusLevelSaveInfo.playerPassState = CusLevelSaveInfo.LevelStateType.Issue;
                    }

                    allStoryLevelSaveInfo.AddLevelInfo(cusLevelSaveInfo, true);
                }, null);
            group.AddTask(task);
        }

        group.StartUpdate();
        // This saves only the personal list, right after the tasks start; the story list is not
        // written by this method.
        Singleton<CusLevelMgr>.Instance.SaveLevelData();
    }
    #endregion
}
