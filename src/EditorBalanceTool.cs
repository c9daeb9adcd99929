/*
 * On each level type change, turns the top and bottom borders on only for Balance levels, places
 * them around the grid and binds them to the follow camera. It also hides its whole object from
 * the start of a beta run until that run exits.
 */
using UnityEngine;
using Utility;
using DG.Tweening;

public class EditorBalanceTool : MonoBehaviour {
    public BalanceBorder upBB;
    public BalanceBorder downBB;
	void Awake () {
        EventManager.Instance.AddEventListener(EventID.LevelTypeAlter, AlaterEditorLevelType);
        EventManager.Instance.AddEventListener(EventID.StartBetaRun, StartBetaRun);
        EventManager.Instance.AddEventListener(EventID.ExitBetaRun, ExitBetaRun);
    }
    public void OnDestroy()
    {
        EventManager.Instance.RemoveEventListener(EventID.LevelTypeAlter, AlaterEditorLevelType);
        EventManager.Instance.RemoveEventListener(EventID.StartBetaRun, StartBetaRun);
        EventManager.Instance.RemoveEventListener(EventID.ExitBetaRun,ExitBetaRun);
    }
    public void AlaterEditorLevelType(params object[] data)
    {
        int wide = CustomEditorLevelManager.instance.wide;
        if (CustomEditorLevelManager.instance.LevelType == GlobalConfig.LevelType.Balance)
        {
            upBB.gameObject.SetActive(true);
            downBB.gameObject.SetActive(true);            
            // wide / 2 is integer division, so wide 9 gives an x offset of 3.5; the borders sit
            // 4.7 above and below.
            upBB.SetOffSet((wide / 2)- 0.5f, 4.7f);
            downBB.SetOffSet((wide/ 2) - 0.5f, -4.7f);
            upBB.Begin(CustomEditorLevelManager.instance.followCamera.transform);
            downBB.Begin(CustomEditorLevelManager.instance.followCamera.transform);
        }
        else
        {
            upBB.gameObject.SetActive(false);
            downBB.gameObject.SetActive(false);
        }
    }
    void StartBetaRun(params object[] data)
    {
        gameObject.SetActive(false);
    }
    public void ExitBetaRun(params object[] data)
    {
        gameObject.SetActive(true);
    }
}
