/*
 * Runs a scripted tutorial for an early level as a step machine driven by Update, event callbacks
 * and timers, all sharing the integer step. GameStart locates three cubes by x position. Update
 * then moves the pointer hint as the player walks right. A coroutine pans the camera and enables
 * block dragging. DragRelease events check with pathfinding whether the left and middle platforms
 * are joined. After three BlockDead events with no path from middle to right, a dark fade runs and
 * the level is rebuilt back to step 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class GuideBeforeLevel : MonoBehaviour {

    public GameObject handfx;
    public GameObject dragfx;
    public GameObject tip;
    public GameObject cube;
    public GameObject txt;
    public TextMeshLanguage ingate;

    private GameObject _dragfx;
    /// <summary>
    /// Update uses 0–6 as stages and -1 while DelayBtnOut is running; ReleaseBlock toggles between
    /// 3 and 4.
    /// </summary>
    private int step;
    private int blockUse;
    private GameObject darkMask;
    private SpriteRenderer sprite;
    /// <summary>
    /// Tick counter for ResetGame's 80-call fade.
    /// </summary>
    private int count;
    /// <summary>
    /// Tick counter for CameraMove's 60-call pan.
    /// </summary>
    private int hitcount;
    private Cube left;
    private Cube middle;
    private Cube right;

    void Start() {
        EventManager.Instance.AddEventListener(EventID.BlockDead, BlockUse);
        EventManager.Instance.AddEventListener(EventID.DragRelease, ReleaseBlock);
		EventManager.Instance.AddEventListener(EventID.GameStart, OnStart);
    }
	private void OnStart(params object[] obj) {
		// Matches exact x positions, so a cube placed anywhere else is never assigned and its
		// field stays null.
		foreach(Cube cube in LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList) {
			if(cube.transform.position.x == 24){
				left = cube;
			}
			if(cube.transform.position.x == 28){
				middle = cube;
			}
			if(cube.transform.position.x == 34){
				right = cube;
			}
		}

		handfx.transform.position = new Vector3(14f, 4f, 0);
		Helper.SetActive(handfx, true);
		// Unsubscribes so the lookup and hand placement run on the first GameStart only.
		EventManager.Instance.RemoveEventListener(EventID.GameStart, OnStart);
	}

    void BlockUse(params object[] obj){
        blockUse++;
        if (step == 4 && !txt.activeSelf) {
            txt.GetComponent<TextMeshLanguage>().languageID = 1006025;
            txt.transform.position = new Vector3(26, 4.95f, 0f);
            Helper.SetActive(txt, true);
            cube.SetActive(false);
        }
        // blockUse only counts up here; ResetGame sets it back to 0 on its last tick.
        if (blockUse >= 3) { 
			if(!CanReach(middle.onwerPlatform, right.onwerPlatform)){
                // The mask is created once and reused for every later reset.
                if (darkMask == null) {
                    darkMask = Instantiate(LevelLifeTime.Instance.tips.gameObject);
                    darkMask.transform.position = new Vector3(39f, 3f, 0);
                    sprite = darkMask.GetComponent<SpriteRenderer>();
                    sprite.sortingOrder = 100;
                }
                Color c = Color.black;
                c.a = 0f;
                sprite.color = c;
                count = 0;
                Helper.SetActive(darkMask, true);
                sprite.enabled = true;
                // Schedules ResetGame for 80 calls; count was zeroed just above so the fade starts
                // transparent.
                Utility.Timer timer = new Utility.Timer(1, ResetGame, Utility.Timer.TimerType.Suspendable, 80);
                TimerManager.Instance.AddTimer(timer);
            }
        }
    }

    void ResetGame() {
        Color c = sprite.color;
        // Alpha grows by about 1/30 for count 0..40, reaching about 1.37, then shrinks for count
        // 41..79 to about 0.07 before the sprite is hidden.
        if (count <= 40)
            c.a += 0.0333333351f;
        else
            c.a -= 0.0333333351f;
        sprite.color = c;

        // The rebuild happens at the darkest point of the fade, while the screen is covered.
        if(count == 40){
            for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.BlockList.Count; i++) {
                GameObject block = LevelLifeTime.Instance.levelCtrl.BlockList[i].gameObject;
                if (LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList.Contains(block.GetComponent<Cube>())) {
                    LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList.Remove(block.GetComponent<Cube>());
                }
                LevelLifeTime.Instance.levelCtrl.gridInfo.RemoveObj(block.GetComponent<ConfigurableObject>());
                // Blocks are moved far off-screen after leaving the cube list and grid, and
                // BlockList is cleared afterwards.
                block.transform.position = new Vector3(1000, 1000);
            }
            tip.SetActive(false);
            ingate.gameObject.SetActive(false);
            LevelLifeTime.Instance.levelCtrl.BlockList.Clear();
            // Platform links are rebuilt because the removed blocks may have joined platforms.
            LevelLifeTime.Instance.levelCtrl.plaControl.FindPlatformLink();
            LevelLifeTime.Instance.levelCtrl.characterControl.Reset();
            LevelLifeTime.Instance.levelCtrl.Player.transform.position = new Vector3(24, 3);

            left.onwerPlatform.root = null;
            middle.onwerPlatform.root = null;
            right.onwerPlatform.root = null;


            handfx.SetActive(false);
            // Restarts the guide at the block-placing hint.
            step = 2;
		}

		count ++;
        // UI camera input is off from tick 15 to 65, around the rebuild.
        if(count == 15)
            UICamera.currentCamera.enabled = false;
        if (count == 65)
            UICamera.currentCamera.enabled = true;
        if (count == 80) {
            blockUse = 0;
            sprite.enabled = false;
        }
    }

    void Update() {
        if (step == 0) {
            // Each stage waits for the player's x to pass a threshold: 14, 22, 28 and then 31.
            if (LevelLifeTime.Instance.levelCtrl.Player.transform.position.x >= 14) {
                handfx.transform.position = new Vector3(23, 4, 0);
                step++;
            }
        }
		if(step == 1){
			if(LevelLifeTime.Instance.levelCtrl.Player.transform.position.x >= 22){
				StartCoroutine(DelayBtnOut());
				// -1 matches no branch, so Update stays idle until DelayBtnOut sets step to 2.
				step = -1;
			}
		}
        if (step == 2) {
            cube.transform.position = new Vector3(26, 2, 0);
            Helper.SetActive(cube, true);
            txt.GetComponent<TextMeshLanguage>().languageID = 1006011;
            txt.transform.position = new Vector3(26, 4f, 0);
            Helper.SetActive(txt, true);
            // Moves to step 3, which waits for a DragRelease that connects left and middle.
            step++;
        }
        if (step == 4) {
            if (LevelLifeTime.Instance.levelCtrl.Player.transform.position.x >= 28) {
                Helper.SetActive(handfx, false);
                tip.transform.position = new Vector3(31, 3, 0);
                Helper.SetActive(tip, true);
                ingate.languageID = 1006005;
                ingate.transform.position = new Vector3(34.5f, 5.5f, 0);
                Helper.SetActive(ingate.gameObject, true);
                step++;
            }
        }
        if (step == 5) {
            if (LevelLifeTime.Instance.levelCtrl.Player.transform.position.x >= 31) {
                Helper.SetActive(tip, false);
                step++;
            }
        }
    }

	void CameraMove(){
		hitcount ++;
		// t = hitcount/60, so the 60th call gives t = 1 and the camera lands exactly on
		// (29,4,-10).
		CurrMainCamera.mainCamera.transform.position = Vector3.Lerp(CurrMainCamera.mainCamera.transform.position, new Vector3(29,4,-10), hitcount/60f);
	}

    IEnumerator DelayBtnOut(){
		// Movement is locked during the 0.3s delay and the 1s camera pan.
		LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = true;
        yield return new WaitForSeconds(0.3f);
		Helper.SetActive (handfx, false);

		Timer timer = new Timer(0.02f, CameraMove, Timer.TimerType.Suspendable, 60);
		TimerManager.Instance.AddTimer (timer);
		Helper.GetGameObjectInChildrenByName(UPDLevel.instance.pnLevel.transform, "pauseAnchors", true).SetActive(false);
		yield return new WaitForSeconds(1f);

		LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = false;
		LevelLifeTime.Instance.levelCtrl.folCamera.Offset = 10;
		Helper.GetGameObjectInChildrenByName(UPDLevel.instance.pnLevel.transform, "DragCubes", true).GetComponent<TweenPosition>().enabled = true;
		step = 2;
    }

	public bool CanReach(Platform plat1, Platform plat2) {
		// Clears root on the three tracked platforms before asking pathFinding whether plat1
		// reaches plat2.
		left.onwerPlatform.root = null;
		middle.onwerPlatform.root = null;
		right.onwerPlatform.root = null;
		return LevelLifeTime.Instance.levelCtrl.characterControl.pathFinding.IsReachToTarget(plat1 , plat2);
	}

	void OnDestroy() {
		EventManager.Instance.RemoveEventListener(EventID.BlockDead, BlockUse);
		EventManager.Instance.RemoveEventListener(EventID.DragRelease, ReleaseBlock);
		EventManager.Instance.RemoveEventListener(EventID.GameStart, OnStart);
	}

	private void ReleaseBlock(params object[] obj){
		// Falling back from step 4 to step 3 reshows the placement text when a release breaks the
		// link.
		if(step == 4 && CanReach(left.onwerPlatform, middle.onwerPlatform) == false){
			txt.GetComponent<TextMeshLanguage>().languageID = 1006011;
			txt.transform.position = new Vector3(26, 4, 0);
			Helper.SetActive(txt, true);
			handfx.SetActive(false);
			step = 3;
		}
		
		// Runs right after the first check, so a release that restores the link moves on to step 4
		// in the same call.
		if(step == 3 && CanReach(left.onwerPlatform, middle.onwerPlatform) == true){
			txt.SetActive(false);
			
			handfx.transform.position = new Vector3(28, 4, 0);
			Helper.SetActive(handfx, true);
			step ++;
		}
	}



}
