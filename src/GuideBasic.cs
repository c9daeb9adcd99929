/*
 * Base class for tutorial scripts. StartGuide waits for the GameStart event, and CameraAnimEnd
 * then fetches the guide panel, clears isStop and calls the subclass StartLogic. ShowHintGuide
 * opens the panel and calls StartHint instead. StopGuide stops the coroutines on this object,
 * closes the panel, clears the level's guide reference and calls StopLogic so subclasses can drop
 * their listeners; isStop guards it against running twice. Protected helpers show fingers, wait
 * for the player to reach a spot, and run a zoom, message and tap sequence.
 */
using System.Collections;
using UnityEngine;
using Utility;

public abstract class GuideBasic : MonoBehaviour {
    protected GuideUIPanel guideUIPanel;
    protected abstract void StartLogic();
    protected abstract void StopLogic();

    /// <summary>
    /// Starts true, so a StopGuide before any start only removes the GameStart listener.
    /// </summary>
    bool isStop = true;
    public virtual void StartGuide() {
        EventManager.Instance.AddEventListener(EventID.GameStart, CameraAnimEnd);
    }

    private void CameraAnimEnd(params object[] data) {
        isStop = false;
        guideUIPanel = UIManager.Instance.GetPanelDecorator<GuideUIPanel>(true);
        EventManager.Instance.RemoveEventListener(EventID.GameStart, CameraAnimEnd);
        StartLogic();
    }
    /// <summary>
    /// 不用打开引导页手动开始
    /// </summary>
    public void ManualStart() {
        StartLogic();
    }
    public void StopGuide() {
        // Done before the isStop check, so a guide stopped before GameStart still drops its
        // pending listener.
        EventManager.Instance.RemoveEventListener(EventID.GameStart, CameraAnimEnd);
        if (isStop) {
            return;
        }
        isStop = true;
        // Stops every coroutine on this MonoBehaviour, including steps still waiting for a tap.
        StopAllCoroutines();
        if (guideUIPanel != null) {
            guideUIPanel.CloseGuide();
        }
        if (LevelLifeTime.Instance != null) {
            LevelLifeTime.Instance.levelCtrl.guidanceCtrl.guideBaisc = null;
        }
        // Runs last, after the panel is closed and the level reference is cleared.
        StopLogic();
    }
    public void ShowHintGuide() {
        GuideUIPanel.OpenGuidePanel(() => {
            guideUIPanel = UIManager.Instance.GetPanelDecorator<GuideUIPanel>(true);
            isStop = false;
            StartHint();
        });
    }

    public virtual void StartHint() {
    }


    protected GuideFinger ShowFinger(Transform trans) {
        GuideFinger finger = guideUIPanel.GetFinger();
        finger.MoveToPos(trans);
        return finger;
    }

    /// <summary>
    /// Waits until the player's x is within 0.5 of endX; y is ignored.
    /// </summary>
    protected IEnumerator AwaitPlayerMoveToTargetPos(float endX) {
        Transform playerTrans = LevelLifeTime.Instance.levelCtrl.characterControl.transform;
        while (Mathf.Abs(playerTrans.position.x - endX) > 0.5f) {
            yield return 0;
        }
    }
    protected IEnumerator AwaitPlayerMoveToTargetPos(Vector2 pos) {
        Transform playerTrans = LevelLifeTime.Instance.levelCtrl.characterControl.transform;
        // The Vector3 position is converted to Vector2, so z plays no part in the distance.
        while (Vector2.Distance(playerTrans.position, pos) > 0.5f) {
            yield return 0;
        }
    }

    public bool CanReach(Platform plat1, Platform plat2) {
        return LevelLifeTime.Instance.levelCtrl.characterControl.pathFinding.IsReachToTarget(plat1, plat2);
    }
    /// <summary>
    /// Pauses the game and saves the camera size and position, then zooms to target at size 3.5.
    /// After the zoom it calls ztCallBack and shows message messageID, formatted with data.
    /// CmaraStep then waits for a tap, calls dianjiCallBack, zooms back and finally calls callBack.
    /// </summary>
    public void StartSF(GameObject target, Vector3 pos, System.Action callBack, System.Action ztCallBack, System.Action dianjiCallBack, int messageID = 1006043, params string[] data) {
        LevelLifeTime.Instance.pauseGame = true;
        float lasetSize = FollowCamera.Instance.mainCamera.orthographicSize;
        Vector3 lasetPos = FollowCamera.Instance.mainCamera.transform.position;
        FollowCamera.Instance.FocalToTarget(target.transform, 3.5f, () => {
            // The zoom ends later; if the guide stopped meanwhile, nothing is shown and the game
            // goes on.
            if (isStop) {
                LevelLifeTime.Instance.pauseGame = false;
                return;
            }
            if (ztCallBack != null) {
                ztCallBack();
            }
            guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(messageID, data), pos);
            StartCoroutine(CmaraStep(lasetSize, lasetPos, callBack, dianjiCallBack));
        });
    }
    public IEnumerator CmaraStep(float lasetSize, Vector3 lasetPos, System.Action callBack, System.Action dianjiCallBack) {
        // Skips the starting frame, so a release in that frame is not counted as the tap.
        yield return 0;
        while (true) {
            if (Input.GetMouseButtonUp(0)) {
                break;
            }
            yield return 0;
        }
        if (dianjiCallBack != null) {
            dianjiCallBack();
        }
        FollowCamera.Instance.FocalToTarget(lasetPos, lasetSize, () => {
            LevelLifeTime.Instance.pauseGame = false;
            // Unlike the other two callbacks, callBack is called without a null check, so it must
            // be supplied.
            callBack();
        });
    }
}
