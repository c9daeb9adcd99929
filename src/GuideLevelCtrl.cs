/*
 * Runs a tutorial level. On start it brings the level's controllers online, raises the load events
 * and, depending on guideIndex, either locks block dragging or hides the assist line. On
 * completion it plays an exit animation, advances and saves guideIndex, and either enters the next
 * guide level or returns to the main scene. Building it stops the main title audio.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Utility;

public class GuideLevelCtrl : LevelCtrl
{
    public GuideLevelCtrl(LevelData _data)
        : base(_data)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(AudionClipName.MainTitle.ToString());
    }

    /// <summary>
    /// A guideIndex of 1 locks block dragging and leaves the assist line visible. Any other value
    /// hides the assist line and leaves dragging as it was.
    /// </summary>
    protected override void Excute()
    {
        cubeCtrl.OnLine();
        ItemCtrl.OnLine();
        plaControl.OnLine();
        characterControl.OnLine();
        characterControl.PlayerCol.enabled = true;
        Singleton<EventManager>.Instance.DispatchEvent(EventID.LevelInitComplete);
        Singleton<EventManager>.Instance.DispatchEvent(EventID.CurrentSceneComplete);
        Singleton<EventManager>.Instance.DispatchEvent(EventID.LevelLoadEnd);

        Singleton<LevelMgr>.Instance.curLevelName = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007104);
        folCamera.Offset = 4;
        PlayAudio();
        if (GameSaveManager.Instance.gameData.guideIndex == 1)
        {
            UPDLevel.instance.canNotDragBlock = true;
        }
        else 
        {
            LevelLifeTime.Instance.AssistLine.GetComponent<SpriteRenderer>().enabled = false; //屏蔽辅助线
        }
        LevelStart();
    }

    /// <summary>
    /// The base replay resets the level, and LevelStart is called again as at the end of Excute.
    /// </summary>
    public override void ReplayCurLevel(System.Action<bool> callBack)
    {
        base.ReplayCurLevel(callBack);
        LevelStart();
    }

    /// <summary>
    /// All UI events are ignored while the completion coroutine runs. CompleteProcess turns them
    /// back on after its second wait.
    /// </summary>
    public override void LevelComplete()
    {
        UICamera.ignoreAllEvents = true;
        Singleton<StaticUpdater>.Instance.StartCoroutine(CompleteProcess);
    }
    /// <summary>
    /// The character stands for 1 s, then runs and tweens over 0.5 s to the exit gate effect's x,
    /// keeping its own y and setting z to 0. After a further 1.5 s wait the pause UI is restored
    /// and input is re-enabled, 2.5 s in all.
    /// </summary>
    IEnumerator CompleteProcess()
    {
        folCamera.StartAnim(Player.transform.position);
        characterControl.transform.DOKill(false);
        characterControl.animator.Play("Stand");
        characterControl.pathControl.PauseMove();
        yield return new WaitForSeconds(1);
        characterControl.animator.Play("Run");
        characterControl.DoEndInvisible();
        TweenPosition.Begin(characterControl.gameObject, 0.5f, new Vector3(outGate.effect1.transform.position.x, characterControl.transform.position.y, 0));
        yield return new WaitForSeconds(1.5f);
        Helper.GetGameObjectInChildrenByName(UPDLevel.instance.pnLevel.transform, "pauseAnchors", true).SetActive(true);
        Helper.GetGameObjectInChildrenByName(UPDLevel.instance.pnLevel.transform, "DragCubes", true).transform.position = new Vector3(220, 0, 0);
        characterControl.canNotMove = true;
        UICamera.ignoreAllEvents = false;
        Debug.Log("引导完成");
        // Incremented and saved before EnterGuideLevel, which reads guideIndex to pick
        // the next step.
        GameSaveManager.Instance.gameData.guideIndex++;
        GameSaveManager.Instance.SaveGameData();
        Singleton<LevelMgr>.Instance.FromLevel = true;
        // If no further guide level is entered, the next stage is flagged, the scene switches to
        // Main and the current background music stops.
        if (Singleton<LevelMgr>.Instance.EnterGuideLevel() == false)
        {
            Singleton<LevelMgr>.Instance.isNewStage = true;
            SingletonMonoBehaviour<ChangeSceneController>.Instance.SwitchScene(BaseScene.SceneId.Main);
            SingletonMonoBehaviour<AudioManager>.Instance.StopBGM(SingletonMonoBehaviour<AudioManager>.Instance.currBGM);
        }
    }
    /// <summary>
    /// Sets curLevel to GD_Level entry 1 and curStage to that level's inStage, then enters level 1.
    /// </summary>
    void EnterLevel()
    {
        Singleton<LevelMgr>.Instance.curLevel = Singleton<RTDataManager>.Instance.GD_Level[1];
        Singleton<LevelMgr>.Instance.curStage = Singleton<RTDataManager>.Instance.GD_Stage[Singleton<LevelMgr>.Instance.curLevel.inStage];
        Singleton<LevelMgr>.Instance.EnterLevel(1);
    }
}
