/*
 * Guides a balance level. After the upper and lower borders are highlighted, the player drags a
 * BlockBalance to the right half, walks to one tap point, drags the block back to the left half,
 * and walks to a second tap point. middleX splits the level into halves, and DragRelease,
 * DragRelease2 and the tread check use it together with blockObj to pick the next step.
 * SlidingScene runs on every drag release for the component's whole life. When the balance shifts,
 * it moves the guide targets by the same amount and flashes two arrows showing the direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Utility;

public class Guide4_1 : GuideBasic {

	public Transform tuodong1;
	public Transform tuodong2;
	public Transform dianji1;
	public Transform dianji2;

	public Transform ljt;
	public Transform rjt;

	public Transform[] uiPos;

	float middleX;

	UPDLevel updLevel;

	GuideFinger guideFinger;

	BlockBalance blockObj;

	/// <summary>
	/// Timer that hides the arrows; kept so a new release or the guide's end can cancel it.
	/// </summary>
	Timer awateClose;
	EventManager.OnEventCallBack blockTreadCheck;

	protected override void StartLogic ()
	{
		middleX = (LevelLifeTime.Instance.levelCtrl.LevelData.Line / 2)-0.5f;
		updLevel = UIManager.Instance.GetPanelDecorator<UPDLevel> (true);

		StartCoroutine (Step1 ());
		// Registered apart from the step listeners and removed only in OnDestroy, so the arrows
		// keep appearing after StopGuide.
		EventManager.Instance.AddEventListener (EventID.DragRelease, SlidingScene);

		ljt.gameObject.SetActive (false);
		rjt.gameObject.SetActive (false);
	}

	public void OnDestroy()
	{
		TimerManager.Instance.RemoveTimer (awateClose);
		EventManager.Instance.RemoveEventListener (EventID.DragRelease, SlidingScene);
	}

	void SlidingScene(params object[] data)
	{
		BlockBalance bb = (BlockBalance)data [0];

		if (bb != null) {
			
			// end is the balance shift read from BalanceCtrl; 0 means nothing moved, and the
			// targets and arrows stay as they are.
			int end = LevelLifeTime.Instance.levelCtrl.BalanceCtrl.end;
			if (end == 0)
			{
				return;
			}

			// The drag targets and dianji1 move up by end while dianji2 moves down, so later
			// finger hints follow the shift. With end 1, tuodong1 rises 1 unit and dianji2 drops
			// 1.
			tuodong1.position += Vector3.up*end;
			tuodong2.position += Vector3.up*end;
			dianji1.position += Vector3.up*end;
			dianji2.position -= Vector3.up*end;

			// The arrows sit at the left and right of the camera, one orthographic size from its
			// centre, and scale with that size.
			ljt.position = new Vector3(FollowCamera.Instance.transform.position.x - FollowCamera.Instance.mainCamera.orthographicSize,FollowCamera.Instance.transform.position.y,0);
			ljt.localScale = Vector3.one*FollowCamera.Instance.mainCamera.orthographicSize;
			rjt.position = new Vector3(FollowCamera.Instance.transform.position.x + FollowCamera.Instance.mainCamera.orthographicSize,FollowCamera.Instance.transform.position.y,0);
			rjt.localScale = Vector3.one*FollowCamera.Instance.mainCamera.orthographicSize;


			// A positive end turns the left arrow 180 degrees; a negative end turns the right one.
			rjt.eulerAngles = new Vector3 (0, 0, end < 0 ? 180:0);
			ljt.eulerAngles = new Vector3 (0, 0, end > 0 ? 180:0);

			blockObj = bb;

			// Cancels a pending hide, so the arrows stay up for the full time after the latest
			// release.
			TimerManager.Instance.RemoveTimer (awateClose);

			// Over 0.5 seconds the left arrow slides down by end and the right arrow slides up by
			// end. When the left tween finishes, a 2-second timer hides both.
			Vector3 leftPosTo = ljt.position + Vector3.down*end;

			TweenPosition.Begin (ljt.gameObject, 0.5f, leftPosTo, true).AddOnFinished(delegate {

				awateClose = TimerManager.Instance.AddTimer (2, ()=>{

					ljt.gameObject.SetActive (false);
					rjt.gameObject.SetActive (false);
				},Timer.TimerType.Suspendable);
			}).oneShot = true;

			Vector3 rightPosTo = rjt.position + Vector3.up*end;

			TweenPosition.Begin (rjt.gameObject, 0.5f, rightPosTo, true);


			ljt.gameObject.SetActive (true);
			rjt.gameObject.SetActive (true);
		}
	}

	protected override void StopLogic ()
	{
		TimerManager.Instance.RemoveTimer (awateClose);

		EventManager.Instance.RemoveEventListener (EventID.DragRelease, DragRelease);
		EventManager.Instance.RemoveEventListener (EventID.DragRelease, DragRelease2);
		EventManager.Instance.RemoveEventListener (EventID.StandingCubeAlter, blockTreadCheck);
	}

	IEnumerator Step1()
	{
		updLevel.pnLevel.showLineBtn.SetActive (false);
		updLevel.pnLevel.tipBtn.SetActive (false);


		// Only the two balance borders go to the guide layer, so the 3D camera shows just them
		// while the first message is up.
		UtilTools.SetGameObjctLayer ("Guidel3D", LevelLifeTime.Instance.levelCtrl.BalanceCtrl.Downborder.gameObject, true);
		UtilTools.SetGameObjctLayer ("Guidel3D", LevelLifeTime.Instance.levelCtrl.BalanceCtrl.Upborder.gameObject, true);

		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1006054), uiPos[0]);

		guideUIPanel.Set3DCameraInfo ();
		while(true)
		{
			if(Input.GetMouseButtonUp(0))
			{
				break;
			}

			yield return 0;
		}
			
		UtilTools.SetGameObjctLayer ("Default", LevelLifeTime.Instance.levelCtrl.BalanceCtrl.Downborder.gameObject, true);
		UtilTools.SetGameObjctLayer ("Default", LevelLifeTime.Instance.levelCtrl.BalanceCtrl.Upborder.gameObject, true);
		guideUIPanel.Cloas3DCamera ();

		guideUIPanel.CloasMassge ();

		guideFinger = guideUIPanel.GetFinger ();

		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1007099), uiPos[2]);
		guideFinger.MoveTargetTransform (updLevel.pnLevel.twRitBut.transform, tuodong1, true);

		EventManager.Instance.AddEventListener (EventID.DragRelease, DragRelease);

		yield return 0;

	}

	void DragRelease(params object[] data)
	{
		BlockBalance bb = (BlockBalance)data [0];

		if (bb != null) {

			StopCoroutine (HintBlock ());
			StartCoroutine (HintBlock());

			blockObj = bb;

			// A drop left of middleX only points the finger back toward tuodong1 and keeps
			// listening. A drop on the right moves on to Step2 and stops this listener.
			if (bb.transform.position.x < middleX) {
				StartCoroutine (Step1_1 ());
			} else {
				StartCoroutine (Step2 ());
                
                EventManager.Instance.RemoveEventListener (EventID.DragRelease, DragRelease);
			}
		}
	}

	IEnumerator HintBlock ()
	{
		yield return 0;

		EventManager.Instance.RemoveEventListener (EventID.StandingCubeAlter, blockTreadCheck);

		// Standing on the guided block clears the finger and messages; standing elsewhere once the
		// block isTread ends the guide.
		blockTreadCheck = (data) => {

			Cube tred = (Cube)data [0];

			if (blockObj.gameObject == tred.gameObject) {
				guideUIPanel.RecycleFinger (guideFinger);
				guideUIPanel.CloasMassge ();
				guideUIPanel.CloasMassgeArrow ();
			}

			if (blockObj.gameObject != tred.gameObject && blockObj.isTread) {
				StopGuide ();
			}
		};

		EventManager.Instance.AddEventListener (EventID.StandingCubeAlter, blockTreadCheck);
	}

	IEnumerator Step1_1()
	{
		yield return 0;
		guideFinger.StopMove ();
		guideFinger.MoveTargetTransform (blockObj.transform,tuodong1,false);
	}

	IEnumerator Step2()
	{
		yield return 0;

		guideUIPanel.CloasMassge ();
		guideUIPanel.RecycleFinger (guideFinger);

		yield return new WaitForSeconds (0.5f);

		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1006055), uiPos[2]);

		while(true)
		{
			if(Input.GetMouseButtonUp(0))
			{
				break;
			}

			yield return 0;
		}

		guideUIPanel.CloasMassge ();


		guideUIPanel.SetNGUIObjDepth (updLevel.pnLevel.blockCountObj);
		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1006049,"&Icon_D&"),new Vector3(0, 167, 0));

		// Skips a frame so the release that closed the previous message is not read again by the
		// next loop.
		yield return 0;

		while(true)
		{
			if(Input.GetMouseButtonUp(0))
			{
				break;
			}

			yield return 0;
		}

		guideUIPanel.CloseLasetPanel ();
		guideUIPanel.CloasMassge ();
		guideUIPanel.RecycleFinger (guideFinger);

		guideFinger = guideUIPanel.GetFinger ();

		guideFinger.MoveToPos (dianji1);

		// Waits for the player to reach dianji1, compared as a 2D point, then asks for the block
		// to be dragged to tuodong2.
		yield return StartCoroutine (AwaitPlayerMoveToTargetPos ((Vector2)dianji1.position));

		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1007098), uiPos[0]);
		guideUIPanel.RecycleFinger (guideFinger);

		guideFinger = guideUIPanel.GetFinger ();
		guideFinger.StopMove ();
		guideFinger.MoveTargetTransform (blockObj.transform,tuodong2,false);

		EventManager.Instance.AddEventListener (EventID.DragRelease, DragRelease2);

	}

	void DragRelease2(params object[] data)
	{
		BlockBalance bb = (BlockBalance)data [0];

		if (bb != null) {

			// Only a drop back on the left half advances; drops on the right leave the finger
			// where it is.
			if (bb.transform.position.x < middleX) {
				guideUIPanel.CloasMassge ();
				guideUIPanel.RecycleFinger (guideFinger);
				EventManager.Instance.RemoveEventListener (EventID.DragRelease, DragRelease2);

				StartCoroutine (Step3 ());
			}
		}
	}

	IEnumerator Step3()
	{
		yield return 0;

		guideFinger = ShowFinger (dianji2);

		yield return StartCoroutine (AwaitPlayerMoveToTargetPos (dianji2.position.x));

		// Hides the arrows before ending, since SlidingScene may have shown them.
		ljt.gameObject.SetActive (false);
		rjt.gameObject.SetActive (false);

		StopGuide ();
	}
}
