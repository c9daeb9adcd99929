/*
 * One recent-level slot in the editor entry panel. ShowWidget fills its labels, type sprite and
 * thumbnail from a recently played record. A click builds a CusLevelSaveInfo, either from JSON
 * pulled from the server or from a story level asset. That info goes to the owning panel's
 * ClickNewLevel.
 */
using UnityEngine;
using DG.Tweening;
using Excel2Json;
using Utility;
using static GlobalConfig;

/// <summary>
/// 新关卡打开组件
/// </summary>
public class NewLevelWidget : MonoBehaviour
{
    public UILabel levelName;
    public UILabel playerName;
    public UITexture icon;
    public UISprite levelType;
    public NewLevelPanel levelPanel;

    private Proto.RecentlyPlayedInfo info;
    private LevelConfig levelConfig;

    public void Awake()
    {
        UIEventListener.Get(gameObject).onClick = (go) => {

            // Type 2 pulls the level JSON from the server; any other type loads the asset named by
            // the stored level config.
            if (info.recentlyType == 2)
            {
                Singleton<NetworkSendManager>.Instance.SendEPullLevelJson(info.levelID, protoResponse => {
                    // A failed pull does nothing, so the click has no effect.
                    if (protoResponse.resultCode == (int)Proto.ResultCode.Succeed)
                    {
                        Proto.EPullLevelJsonResponse response = (Proto.EPullLevelJsonResponse)protoResponse;

                        CusLevelSaveInfo cusLevelInfo = new CusLevelSaveInfo();
                        cusLevelInfo.levelName = info.levelName;
                        cusLevelInfo.playerName = Singleton<PlayerMgr>.Instance.playerName;
                        cusLevelInfo.levelDataJson = response.levelJsonData;
                        // levelDataJson must be set before Deserialization builds the level data
                        // from it.
                        cusLevelInfo.Deserialization();

                        ClickWidget(cusLevelInfo);
                    }
                });
            }
            else
            {
                SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(levelConfig.levelData + ".asset", (obj, userData) =>
                {
                    CusLevelSaveInfo levelInfo = new CusLevelSaveInfo();
                    levelInfo.playerName = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007109);
                    levelInfo.levelName = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007055);
                    // A story level's GUID is its config ID as a string.
                    levelInfo.levelGUID = levelConfig.ID.ToString();
                    levelInfo.levelData = obj as LevelData;

                    ClickWidget(levelInfo);
                }, null);
            }


        };
    }

    void ClickWidget(CusLevelSaveInfo levelInfo)
    {
        levelPanel.ClickNewLevel(levelInfo);
    }

    public void ShowWidget(Proto.RecentlyPlayedInfo info)
    {
     
        gameObject.SetActive(true);
        this.info = info;

        if (info.recentlyType == (int)searchType.Level)//代表是剧情关卡
        {
            // For story levels, levelID is parsed as an int config ID; the title comes from the
            // config's language text.
            levelConfig = Singleton<ConfigDataManager>.Instance.GetConfigData<LevelConfig>(int.Parse(info.levelID));
            levelName.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(levelConfig.levelDescription);
            playerName.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007109);
        }
        else
        {
            levelName.text = info.levelName;
            playerName.text = info.playerName;
        }

        levelType.spriteName = ConvertArtName.EditorSpceLevelType( (LevelType) info.levelType);
        // MakePixelPerfect resizes the sprite to the native size of the sprite just chosen.
        levelType.MakePixelPerfect();

        LoadTextrue();
        
    }

    /// <summary>
    /// A story thumbnail is read from "Story/Story" plus the ID, for example "Story/Story42". Other
    /// levels use the ID plus "Small".
    /// </summary>
    protected virtual void LoadTextrue()
    {
        string fileName = string.Empty;
        if (info.recentlyType == (int)searchType.Level)//代表是剧情关卡
        {
            fileName = string.Format("Story/Story{0}", info.levelID);
        }
        else//代表的是其他类型关卡
        {
            fileName = info.levelID + CusLevelMgr.TextureType.Small.ToString();
        }

        Singleton<CusLevelMgr>.Instance.GetLocalText2d(fileName, (t2d) =>
        {
            icon.mainTexture = t2d;
        });
    }
}
