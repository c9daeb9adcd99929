/*
 * Base run state for the editor's play modes; subclasses override StartRun, EndRun and the
 * level-load hooks and call into these defaults. StartRun switches the editor to Bate mode and
 * hands the level data to the beta runner. EndRun undoes it: it resets time scale and timer pause,
 * returns to Brush mode, and re-shows parts, camera and background. StartBetaRun and ExitBetaRun
 * events bracket the run. All manager access goes through the CustomEditorLevelManager singleton.
 */
using UnityEngine;
using Utility;

public class CusRunTypeStateBasic
{
    /// <summary>
    /// Read from the singleton on each access rather than cached, so it always reflects the current
    /// manager instance.
    /// </summary>
    public CustomEditorLevelManager cusLevelManager
    {
        get
        {
            return CustomEditorLevelManager.instance;
        }
    }

    public virtual void StartRun(CusLevelSaveInfo levelSaveInfo)
    {
        cusLevelManager.AlaterMode(CustomEditorLevelManager.ModeType.Bate);
        // PrepareLevelData reads cusLevelManager.cusLevelInfo, so subclasses that use a new level
        // assign it before calling here.
        PrepareLevelData(levelSaveInfo.levelData);

    }
    public virtual void LevelComplete(EditorLevelCtrl elc)
    {
    }
    public virtual void EndRun()
    {
        // Resets any pause or slow-motion left by the run so the editor runs at normal speed.
        Time.timeScale = 1f;
        Singleton<TimerManager>.Instance.IsPause = false;
        CustomEditorLevelManager.instance.AlaterMode(CustomEditorLevelManager.ModeType.Brush);
        cusLevelManager.betaRun.ExitRun();
        cusLevelManager.partCtl.ShowAllPart();
        cusLevelManager.followCamera.gameObject.SetActive(true);
        cusLevelManager.backGround.gameObject.SetActive(true);
        Singleton<EventManager>.Instance.DispatchEvent(EventID.ExitBetaRun);
    }

    protected void PrepareLevelData (LevelData leveldata)
    {
        Singleton<LevelMgr>.Instance.curCusLevelInfo = cusLevelManager.cusLevelInfo.GetLevelConfig();
        // Marked as an editor level before betaRun.StartRun receives the data.
        leveldata.levelCtr = LevelCtrType.EditorLevel;
        cusLevelManager.betaRun.StartRun(leveldata);
        // Editor parts are hidden while the level plays and shown again by ShowAllPart in EndRun.
        cusLevelManager.partCtl.CloaseAllPart();
        Singleton<EventManager>.Instance.DispatchEvent(EventID.StartBetaRun);
    }

    public virtual void LevelCtrlEnter()
    {
        var ppl = SingletonMonoBehaviour<Utility.UIManager>.Instance.GetPanelDecorator<UPDLevel>();
        Debug.Log(ppl.name);
        // Hides the level panel's left button and tip button; subclasses that skip the base keep
        // them.
        ppl.pnLevel.twLftBut.gameObject.SetActive(false);
        ppl.pnLevel.tipBtn.SetActive(false);
    }

    public virtual void LevelLoadStart()
    {
        SingletonMonoBehaviour<Utility.UIManager>.Instance.loadingLevelPanel.ShowLoading();
        
    }
    public virtual void LevelLoadEnd()
    {
        LevelLifeTime.Instance.levelCtrl.folCamera.CamareMoveEnd();
        // The camera move is finished before LevelStart, so the level begins from the camera's
        // final position.
        LevelLifeTime.Instance.levelCtrl.LevelStart();
        
    }
}
