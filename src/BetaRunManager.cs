using UnityEngine;
using Utility;

/// <summary>
/// Plays the level being edited inside the editor scene (test, pass and challenge runs). StartRun
/// hides the editor's camera and background and hands the level data to a LevelLifeTime of the
/// run, which plays it under a camera of its own; ExitRun takes that level, its objects and its
/// HUD down again.
/// </summary>
public class BetaRunManager : MonoBehaviour
{
    LevelLifeTime levelLifeTime;
    Camera runCamera;

    public void StartRun(LevelData levelData)
    {
        CustomEditorLevelManager manager = CustomEditorLevelManager.instance;
        manager.followCamera.gameObject.SetActive(false);
        manager.backGround.gameObject.SetActive(false);
        levelLifeTime = new GameObject("LevelLifeTime").AddComponent<LevelLifeTime>();
        // Taken by LevelLifeTime before its first frame, instead of LevelMgr's current level.
        levelLifeTime.levelData = levelData;
        // With the editor's camera hidden, LevelLifeTime has made the level's own.
        runCamera = Camera.main;
    }

    public void ExitRun()
    {
        if (levelLifeTime == null)
        {
            return;
        }
        LevelCtrl levelCtrl = levelLifeTime.levelCtrl;
        // Destroyed first, so the controller goes off line while the level's objects are still there.
        Destroy(levelLifeTime.gameObject);
        levelLifeTime = null;
        if (runCamera != null)
        {
            Destroy(runCamera.gameObject);
        }
        if (levelCtrl != null)
        {
            for (int i = 0; i < levelCtrl.objList.Count; i++)
            {
                if (levelCtrl.objList[i] != null)
                {
                    Destroy(levelCtrl.objList[i].gameObject);
                }
            }
            if (levelCtrl.Player != null)
            {
                Destroy(levelCtrl.Player);
            }
        }
        SingletonMonoBehaviour<UIManager>.Instance.HidePanel(SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<UPDLevel>(), PanelHideType.Destroy);
    }
}
