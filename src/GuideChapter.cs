/*
 * Runs a chapter-select tutorial once per player, keyed in PlayerPrefs by the player GUID plus
 * "GuideChapter". StartGuide starts the steps at once instead of waiting for GameStart, and it
 * blocks the Android back key. Step1 highlights the chapter area until a tap, then points at the
 * first chapter and tweens it. A one-shot click handler on that chapter restores its position and
 * scale and disables its tweens. When the level list's tween ends, LevelLstCallBack points at the
 * first level. Entering a scene closes everything and saves the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class GuideChapter : GuideBasic {
    UDPMain uDPMain;
    ChooseStage chooseStage;
    /// <summary>
    /// Holds only the level-list finger; Step1 uses its own local finger.
    /// </summary>
    GuideFinger guideFinger;
    public override void StartGuide() {
        int guide = PlayerPrefs.GetInt(PlayerMgr.Instance.playerGUID + "GuideChapter");
        // GetInt returns 0 when the key is missing, so a first run goes ahead.
        if (guide > 0) {
            return;
        }
        AndroidReturnKeyCtrl.Instance.isPause = true;
        guideUIPanel = UIManager.Instance.GetPanelDecorator<GuideUIPanel>(true);

        StartLogic();
    }
    protected override void StartLogic() {
        uDPMain = UIManager.Instance.GetPanelDecorator<UDPMain>(true);
        chooseStage = uDPMain.stage;

        StartCoroutine(Step1());
    }
    protected override void StopLogic() {
        StopAllCoroutines();
        guideUIPanel.CloseGuide();
    }

    IEnumerator Step1() {
        guideUIPanel.SetNGUIObjDepth(chooseStage.chapterObj);
        guideUIPanel.isOnClickBg = false;
        // UI camera input stays off during the first message so only the tap-to-continue works; it
        // is turned back on after that tap.
        UIManager.Instance.CloseUICamareEvent();
        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(3001033), new Vector3(0, 298));
        while (true) {
            if (Input.GetMouseButtonUp(0)) {
                break;
            }
            yield return 0;
        }
        yield return 0;
        guideUIPanel.CloseLasetPanel();
        guideUIPanel.CloasMassge();
        guideUIPanel.SetNGUIObjDepth(chooseStage.chapterOne);
        GuideFinger guideFinger = guideUIPanel.GetFinger();
        guideFinger.MoveToPos(chooseStage.chapterOne.transform.position);
        UIManager.Instance.OpenUICamareEvent();
        List<UITweener> tweens = TweenerTools.Instance.GetTweenersWithGroup(3, chooseStage.chapterOne.transform);
        TweenerTools.Instance.OpenTween(null, tweens);
        // Saved before tweening so the click handler can put the chapter back.
        Vector3 pos = chooseStage.chapterOne.transform.localPosition;

        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(3001034), new Vector3(0, 298));
        // Declared before assignment so the lambda can unsubscribe itself.
        UIEventListener.VoidDelegate callBack = null;
        uDPMain.levelLst.tweenEndCallBack = LevelLstCallBack;
        callBack = (go) => {
            guideUIPanel.CloseLasetPanel();
            chooseStage.chapterOne.transform.localPosition = pos;
            UIEventListener.Get(chooseStage.chapterOne).onClick -= callBack;
            guideUIPanel.RecycleFinger(guideFinger);
            guideUIPanel.CloasMassge();
            for (int i = 0; i < tweens.Count; i++) {
                tweens[i].enabled = false;
            }
            chooseStage.chapterOne.transform.localScale = Vector3.one;
        };
        UIEventListener.Get(chooseStage.chapterOne).onClick += callBack;

    }
    void LevelLstCallBack() {
        guideUIPanel.SetNGUIObjDepth(uDPMain.levelLst.oneLevelObj);
        SpringPosition position = uDPMain.levelLst.oneLevelObj.GetComponent<SpringPosition>();
        if (position != null) {
            // SpringPosition is an NGUI component that moves its object; removing it leaves the
            // item where it is while the finger points at it.
            Destroy(position);
        }
        guideFinger = guideUIPanel.GetFinger();
        guideFinger.MoveToPos(uDPMain.levelLst.oneLevelObj.transform.position);
        // The guide finishes on the next scene entry; EnterScene unregisters itself on its first
        // call.
        EventManager.Instance.AddEventListener(EventID.EnterScene, EnterScene);
    }
    void EnterScene(params object[] data) {
        EventManager.Instance.RemoveEventListener(EventID.EnterScene, EnterScene);
        guideUIPanel.CloseLasetPanel();
        guideUIPanel.RecycleFinger(guideFinger);
        guideUIPanel.CloasMassge();
        guideUIPanel.CloseGuide();
        End();
    }
    void End() {
        // Writing 1 makes the check in StartGuide skip every later run.
        PlayerPrefs.SetInt(PlayerMgr.Instance.playerGUID + "GuideChapter", 1);
        // Gives the Android back key its normal handling again.
        AndroidReturnKeyCtrl.Instance.isPause = false;
        StopGuide();
    }

}
