/*
 * Browses other players' online levels. It holds the current query (tag, background type, sort
 * order, name filter) and pages through server results. Any query change goes through SendLevel,
 * which requests from offset 0 and hands the result to InitWidget; InitWidget replaces the list
 * and resets paging. MoreButton requests from currIndex and appends. currIndex counts the levels
 * received and sendCount the pages, and IsOwnMore compares the two against the page size.
 */
using UnityEngine;
using System.Collections.Generic;
using Proto;
using Utility;

public class FindSpaceLevelPanel : LevelSpaceBasic 
{
    /// <summary>
    ///找关卡的类别类型
    /// </summary>
    [HideInInspector]
    public CusLevelSaveInfo.LevelTag levelTag;
    /// <summary>
    ///找关卡的背景类型
    /// </summary>
    [HideInInspector]
    public GlobalConfig.LevelType levelType;
    /// <summary>
    ///筛选数据的类型
    /// </summary>
    [HideInInspector]
    public LevelCusData levelCusData;
    /// <summary>
    ///过滤筛选的字符串
    /// </summary>
    public string filtrateName;
    /// <summary>
    ///本地存贮的关卡信息
    /// </summary>
    private List<CusLevelSaveInfo> levelSaveInfo = new List<CusLevelSaveInfo>();

    public List<UITweener> buttonTweens = new List<UITweener>();
    public ToggleGurop findeSpaceToggel;
    public LevelConditionPanel levelConditionPanel;

    public enum LevelCusData
    {
        Newest=1,
        Hardest,
        Like,
    }

    private System.Action currClick;

    /// <summary>
    /// Resets the query to the same defaults ClickFindSpace requests with, so the query state
    /// matches the list that caller fetched; nothing is sent from here.
    /// </summary>
    public override void ShowSpace()
    {
        levelConditionPanel.AlaterLabel(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007014));
        levelConditionPanel.currLevelCusData = LevelCusData.Like;
        levelCusData = LevelCusData.Like;
        levelType = GlobalConfig.LevelType.Null;
        gameObject.SetActive(true);
        // Tag picks in the tag panel now reach LevelTag, which re-queries.
        tagPanel.callBack = LevelTag;
        tagPanel.SetTag(CusLevelSaveInfo.LevelTag.All,false);
        levelTag = CusLevelSaveInfo.LevelTag.All;

        findeSpaceToggel.SelectTc(6);

        // The button tween plays only once for each opening of the main interface.
        if (isOpenButtonTween)
        {
            isOpenButtonTween = false;
            Singleton<TweenerTools>.Instance.OpenTween(null, buttonTweens, true , true);
        }
    }

    /// <summary>
    /// currIndex is the number of levels received for the current query and is the offset of the
    /// next page; sendCount is the number of pages received.
    /// </summary>
    private int currIndex;
    private int sendCount;
    public void InitWidget(EInternetLevelResponse response)
    {
        // The list object is cleared and reused rather than replaced, so the list panel holding it
        // sees later additions from MoreButton.
        levelSaveInfo.Clear();
        List<ELevelData> infos = response.levelData;

        for (int i = 0; i < infos.Count; i++)
        {
            CusLevelSaveInfo newSaveInfo = new CusLevelSaveInfo();
            newSaveInfo.InitForELevelData(infos[i]);
            levelSaveInfo.Add(newSaveInfo);
        }
        currIndex = infos.Count;
        sendCount = 1;

        // The list panel must receive the list before RefreshScreenLevelWidget, which builds
        // widgets from it.
        maniInterface.ShowOtherLevelListPanel(levelSaveInfo);
        maniInterface.otherLevelListPanel.RefreshScreenLevelWidget();
    }


    private void AddLevelToCusLevelInfo(List<ELevelData> intLevelInfo , List<CusLevelSaveInfo> levelSaveInfo)
    {
        levelSaveInfo.Clear();
        for (int i = 0; i < intLevelInfo.Count; i++)
        {
            CusLevelSaveInfo newInfo = Singleton<CusLevelMgr>.Instance.InitCusLevelSaveInfo(intLevelInfo[i],false);
            newInfo.linkCount = intLevelInfo[i].likeCount;
            newInfo.levelName = intLevelInfo[i].levelName;
            newInfo.playerName = intLevelInfo[i].levelOwner;
            newInfo.playerPassState = (CusLevelSaveInfo.LevelStateType)intLevelInfo[i].playerPassState;
            levelSaveInfo.Add(newInfo);
        }
    }


    public override void CloaseSpace()
    {
        gameObject.SetActive(false);
    }

    public void ClickLevelType(GlobalConfig.LevelType levelType)
    {
        this.levelType = levelType;
        SendLevel();
    }
    public override void LevelTag(CusLevelSaveInfo.LevelTag levelTag)
    {
        this.levelTag = levelTag;
        SendLevel();
    }

    public void LevelCusDataAlater( LevelCusData cusData)
    {
        levelCusData = cusData;
        SendLevel();
    }


    public override void MoreButton()
    {
        // No request is made when the last page came back short.
        if (!IsOwnMore()) return;
        Singleton<NetworkSendManager>.Instance.SendInternetLevel((response) =>
        {
            if (response.resultCode == (int)ResultCode.Succeed)
            {
                List<ELevelData> infos = ((EInternetLevelResponse)response).levelData;
                List<CusLevelSaveInfo> addSaveInfo = new List<CusLevelSaveInfo>();
                for (int i = 0; i < infos.Count; i++)
                {
                    CusLevelSaveInfo newSaveInfo = new CusLevelSaveInfo();
                    newSaveInfo.InitForELevelData(infos[i]);
                    // Each new level goes into the shared list, so later refreshes include it, and
                    // into addSaveInfo, so only the new ones get widgets.
                    levelSaveInfo.Add(newSaveInfo);
                    addSaveInfo.Add(newSaveInfo);
                }
                maniInterface.otherLevelListPanel.AddMoreLevelInfo(addSaveInfo);

                // With a page size of 20, the first load gives currIndex 20 and sendCount 1; a
                // full second page gives 40 and 2. A second page of 15 gives 35 and 2, and
                // IsOwnMore then returns false.
                currIndex += infos.Count;
                sendCount++;
                maniInterface.otherLevelListPanel.SetMoreLabel(IsOwnMore());
            }
        }, 
        levelTag, levelType, levelCusData, filtrateName, currIndex);
    }

    private void SendLevel()
    {

        Debug.Log((int)levelCusData);
        // Every query change restarts at offset 0; on failure the shown list and paging state stay
        // unchanged.
        Singleton<NetworkSendManager>.Instance.SendInternetLevel((response) =>
        {
            if (response.resultCode == (int)ResultCode.Succeed)
            {
                InitWidget((EInternetLevelResponse)response);
            }
        }, 
        levelTag, levelType, levelCusData, filtrateName, 0);
    }

    public override void StartCull(string cullName)
    {
        filtrateName = cullName;
        SendLevel();
    }

    /// <summary>
    /// Returns true while every page so far came back full. With findLevelMaxCount 20 and one page
    /// received, 20 levels give true and 13 give false.
    /// </summary>
    public bool IsOwnMore()
    {
        int count = Singleton<RTDataManager>.Instance.constant.findLevelMaxCount * sendCount;
        return currIndex >= count;
    }

    /// <summary>
    /// Clearing the filter also reloads from the first page.
    /// </summary>
    public override void CloasCull()
    {
        filtrateName = string.Empty;
        SendLevel();
    }
}
