/*
 * Shows in-level text tips driven by an integer step. GameStart starts step 1, places the cube
 * hint and tip above x 12, and finds the cubes at x 9 and x 15. A drag that makes those cubes'
 * platforms reachable moves to step 2, and a drag that breaks the path at step 2 goes back to step
 * 1. A dead block at step 2 moves to step 3, and eating a coin sets step 4. Update swaps the tip
 * once gravity is up at step 4.
 */
using UnityEngine;
using Utility;

public class GuideFive_1 : MonoBehaviour {
    public TextMeshLanguage tip1;
    public Transform cube;
    int step;
    Cube left;
    Cube right;
    void Start() {
        EventManager.Instance.AddEventListener(EventID.GameStart, OnStart);
        EventManager.Instance.AddEventListener(EventID.DragRelease, DragBlock);
        EventManager.Instance.AddEventListener(EventID.BlockDead, BlockUse);
        EventManager.Instance.AddEventListener(EventID.CoinEaten, CheckCoin);
    }

    /// <summary>
    /// Sets step 4 whatever the current step is.
    /// </summary>
    private void CheckCoin(object[] obj) {
        tip1.languageID = 1006028;
        step = 4;
    }

    private void BlockUse(object[] obj) {
        if (step == 2) {
            tip1.languageID = 1006027;
            step = 3;
        }
    }

    private void DragBlock(object[] obj) {
        if (step == 1 && CanReach(left.onwerPlatform, right.onwerPlatform)) {
            step = 2;
            // Hides the cube hint over 0.3 seconds.
            Helper.SetActive(cube.gameObject, false, 0.3f);
            tip1.languageID = 1006026;
        }
        // Both checks use the same CanReach call, so a drag that has just reached step 2 cannot
        // fall back in the same call.
        if (step == 2 && !CanReach(left.onwerPlatform, right.onwerPlatform)) {
            Step1();
        }
    }

    private void OnStart(object[] obj) {
        EventManager.Instance.RemoveEventListener(EventID.GameStart, OnStart);
        Step1();
        foreach (var item in LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList) {
            // Exact float equality: only cubes placed exactly at x 9 and x 15 are picked.
            if (item.transform.position.x == 9) {
                left = item;
            }
            if (item.transform.position.x == 15) {
                right = item;
            }
        }
    }
    void Step1() {

        cube.position = new Vector3(12, 5, 0f);
        Helper.SetActive(cube.gameObject, true, 0.3f);
        tip1.languageID = 1006011;
        tip1.transform.position = new Vector3(12, 7.5f, 0f);
        Helper.SetActive(tip1.gameObject, true, 0.3f);
        step = 1;
    }

    void Update() {
        if (step == 4 && LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravity == GlobalConfig.Gravity.Up) {
            tip1.languageID = 1006005;
            tip1.transform.position = new Vector3(16.5f, 7.5f, 0f);
            // Step 5 has no further handler, so the tip stays as it is.
            step=5;
        }
    }
    public bool CanReach(Platform plat1, Platform plat2) {
        return LevelLifeTime.Instance.levelCtrl.characterControl.pathFinding.IsReachToTarget(plat1, plat2);
    }
    /// <summary>
    /// Unregisters all four listeners.
    /// </summary>
    private void OnDestroy() {
        EventManager.Instance.RemoveEventListener(EventID.GameStart, OnStart);
        EventManager.Instance.RemoveEventListener(EventID.DragRelease, DragBlock);
        EventManager.Instance.RemoveEventListener(EventID.BlockDead, BlockUse);
        EventManager.Instance.RemoveEventListener(EventID.CoinEaten, CheckCoin);
    }
}
