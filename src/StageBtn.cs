/*
 * Keeps a stage button's progress label current. On each ActiveMainScene event it walks the
 * stage's levels, counts those with a Prefect record, and shows that count against the total, for
 * example 3/10. The same pass feeds two rating counters. The listener is added in Awake and
 * removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility;

/// <summary>
/// 挂载到章节按钮上，用于在点击的时候打开章节预览界面
/// </summary>
public class StageBtn : MonoBehaviour
{
    public int stageID;
    public UDPMain main;
    /// <summary>
    /// 显示通关进度
    /// </summary>
    public UILabel passInfo;

    public GameObject stageTip;

    bool lockStage = true;
    private void OnDestroy()
    {
        EventManager.Instance.RemoveEventListener(EventID.ActiveMainScene, OnMainSceneEnable);
    }

    void Awake()
    {
        EventManager.Instance.AddEventListener(EventID.ActiveMainScene, OnMainSceneEnable);
    }
    void OnMainSceneEnable(params object[] obj)
    {
        Excel2Json.StageConfig curConf = RTDataManager.Instance.GD_Stage[stageID];
        List<Excel2Json.LevelConfig> curStageLevels = RTDataManager.Instance.GetLevelsByStageID(stageID);
        //完成当前章节包含了多少关卡
        int passCount = 0;
        // Reset on each event and cleared at the first level whose record is not Lock; after that
        // the first check below is skipped, so stage1PassCount grows by at most one per event, and
        // only if that first unlocked level is Pass or Prefect.
        lockStage = true;
        //判断出每个章节当前总的关卡数，并把完成的章节数放再另一个变量中
        foreach (Excel2Json.LevelConfig lv in curStageLevels)
        {
            //判断u表中答应点的点中是否有该关卡
            if (lockStage && RTDataManager.Instance.UD_Level.ContainsKey(lv.ID))
            {
                ULevel curUL = RTDataManager.Instance.UD_Level[lv.ID];
                //当前关卡信息
                if (curUL.curTrophy != GlobalConfig.TrophyType.Lock)
                {//说明当前关卡不是锁状态,那么章节进行解锁
                    lockStage = false;
                    if (stageID == 1)
                    {
                        if (curUL.curTrophy == GlobalConfig.TrophyType.Pass || curUL.curTrophy == GlobalConfig.TrophyType.Prefect)
                        {
                            RatingEliciting.Instance.stage1PassCount++;
                        }
                    }
                }
            }
            if (RTDataManager.Instance.UD_Level.ContainsKey(lv.ID) && RTDataManager.Instance.UD_Level[lv.ID].curTrophy == GlobalConfig.TrophyType.Prefect)
            {//在关卡表中找出是完美态并且完成的关卡
                passCount++;
                // This counter and stage1PassCount are incremented on each event; this method
                // never resets them.
                RatingEliciting.Instance.totalPerfectPassCount++;
            }
        }
        //UI上显示章节的通关进度
        passInfo.text = passCount + "/" + curStageLevels.Count;
    }


    /// <summary>
    /// 当点击某个章节按钮时
    /// </summary>
    public void OnStageBtnClick()
    {//有谁会在乎你的章节是否是解锁的，只是体现玩家的进度就好了。
        // Opens the chapter view whatever lockStage holds.
        main.OpenChapterChooseFrame(stageID);
    }
}
