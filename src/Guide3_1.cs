/*
 * Walks the player through one level in stages: highlight the visible cubes, have a block dragged
 * from the level panel onto the spot at fangkuangPos, point at the block count, then guide the
 * character onto that block and on to two tap targets before ending the guide. Each stage is a
 * coroutine that waits for a mouse release or an event. The next stage starts from an EventManager
 * listener, DragRelease or StandingCubeAlter, that the previous stage registers. blockObj,
 * guideFinger, isStep3 and step3 are shared between the drag handler and the coroutines, so a drag
 * made during Step3 can roll the guide back to the drag stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utility;
using UnityEngine.SceneManagement;

public class Guide3_1 : GuideBasic {

	public Transform fangkuangPos;
	public Transform tuodong1;
	public Transform dianji1;
	public Transform dianji2;
	public Transform dianji3;

	public Transform[] uiPos;

	public GameObject kuang;

	UPDLevel updLevel;

	BlockBase blockObj;

	GuideFinger guideFinger;

	/// <summary>
	/// Holds the one lambda that HintBlock registers, so it can be removed before it is replaced
	/// and again in StopLogic.
	/// </summary>
	EventManager.OnEventCallBack blockTreadCheck;

	/// <summary>
	/// True from the start of Step3 until a later drag moves the block off the target; DragRelease
	/// reads it to tell a first placement from a rollback.
	/// </summary>
	bool isStep3 = false;

	/// <summary>
	/// Handle of the running Step3, kept so DragRelease can stop it when the block is dragged away.
	/// </summary>
	Coroutine step3;

	protected override void StartLogic ()
	{
		updLevel = UIManager.Instance.GetPanelDecorator<UPDLevel>(true);

		StartCoroutine (Step1 ());
	}

	/// <summary>
	/// Removes all four listeners whatever stage was reached, because StopGuide can come from the
	/// tread check as well as from the last step.
	/// </summary>
	protected override void StopLogic ()
	{
		EventManager.Instance.RemoveEventListener (EventID.StandingCubeAlter, StandingCubeAlter2);
		EventManager.Instance.RemoveEventListener (EventID.DragRelease, DragRelease);
		EventManager.Instance.RemoveEventListener (EventID.StandingCubeAlter, StandingCubeAlter);

		EventManager.Instance.RemoveEventListener (EventID.StandingCubeAlter, blockTreadCheck);
	}

	public IEnumerator Step1()
	{
		updLevel.pnLevel.showLineBtn.SetActive (false);
		updLevel.pnLevel.tipBtn.SetActive (false);
		StartCoroutine (Step2 ());

		yield return 0;

	}

	public IEnumerator Step2()
	{
		yield return 0;

		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1006048),uiPos[0]);

		// Puts every visible cube on the Guidel3D layer so the guide's 3D camera draws it above
		// the background, dimmed to 0.3 alpha below.
		List<CubeVisible> allCubeList = LevelLifeTime.Instance.levelCtrl.cubeCtrl.visibleCubeList;

		for(int i=0;i<allCubeList.Count;i++)
		{
			UtilTools.SetGameObjctLayer ("Guidel3D", allCubeList[i].gameObject, true);
		}

		guideUIPanel.Set3DCameraInfo ();
		guideUIPanel.bgSprite.alpha = 0.3f;

		// Input.GetMouseButtonUp is true only in the frame of release, so the loop yields each
		// frame and polls until one release happens.
		while(true)
		{
			if(Input.GetMouseButtonUp(0))
			{
				break;
			}

			yield return 0;
		}

		for(int i=0;i<allCubeList.Count;i++)
		{
			UtilTools.SetGameObjctLayer ("Default", allCubeList[i].gameObject, true);
		}
			
		guideUIPanel.bgSprite.alpha = 1f;
		guideUIPanel.Cloas3DCamera ();
		guideUIPanel.CloasMassge ();

		// The finger runs from the level panel's twRitBut to tuodong1 to show the drag, and kuang
		// marks the target area.
		guideFinger = guideUIPanel.GetFinger ();
		guideFinger.MoveTargetTransform (updLevel.pnLevel.twRitBut.transform, tuodong1, true);

		kuang.SetActive (true);

		// From here each drag release goes to DragRelease until StandingCubeAlter removes it.
		EventManager.Instance.AddEventListener (EventID.DragRelease, DragRelease);

	}

	void DragRelease(params object[] data)
	{
		Debug.Log ("DragRelease");

		BlockBase block = (BlockBase)data [0];

		if (block != null) {

			// HintBlock is restarted on every release so its tread check compares against the
			// newest block.
			StopCoroutine (HintBlock ());
			StartCoroutine (HintBlock());

			blockObj = block;

			// A block counts as placed when its centre is within 0.5 units of fangkuangPos. A drop
			// 0.3 units away enters Step3, and isStep3 keeps a second drop there from starting
			// Step3 again.
			if (Vector3.Distance (block.transform.position , fangkuangPos.position) < 0.5f && !isStep3) {
				guideUIPanel.RecycleFinger (guideFinger);
				guideUIPanel.CloasMassge ();
				step3 = StartCoroutine (Step3 ());
			} else {
				// The block left the target after Step3 began: the drag message is restored, and
				// Step3 and its stand listener are stopped, returning to the drag stage.
				if (isStep3) {
					guideUIPanel.CloasMassgeArrow ();
					guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1006048), uiPos [0]);

					guideFinger.StopClick ();
					StopCoroutine (step3);
					EventManager.Instance.RemoveEventListener (EventID.StandingCubeAlter, StandingCubeAlter);

					isStep3 = false;
				}
				guideFinger.StopMove ();
				guideFinger.MoveTargetTransform (block.transform,tuodong1,false);
			}
		}
	}

	IEnumerator HintBlock()
	{
		yield return 0;

		// Drops the previous tread check before creating a new one, so only one lambda stays
		// registered.
		EventManager.Instance.RemoveEventListener (EventID.StandingCubeAlter, blockTreadCheck);

		blockTreadCheck = (data) => {

			Cube tred = (Cube)data[0];
			// Standing on the guided block while it is off target hides the finger.
			if(blockObj.gameObject == tred.gameObject && Vector3.Distance (tred.transform.position, fangkuangPos.position) > 0.5f)
			{
				guideUIPanel.RecycleFinger (guideFinger);
			}

			// Standing on any other cube while the guided block reports isTread and is still off
			// target ends the guide early.
			if(blockObj.gameObject != tred.gameObject && blockObj.isTread && Vector3.Distance (blockObj.transform.position, fangkuangPos.position) > 0.5f)
			{
				StopGuide ();
			}
		};

		EventManager.Instance.AddEventListener (EventID.StandingCubeAlter, blockTreadCheck);
	}

	public IEnumerator Step3()
	{
		Debug.Log ("Step3");
		// Set before the first yield, so a drag release in the next frame already sees Step3 as
		// started.
		isStep3 = true;
		yield return 0;

		// Shows the block-count message with the &Icon_B& argument at a fixed offset and raises
		// blockCountObj so it shows above the guide panel.
		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1006049,"&Icon_B&"),new Vector3(0, 167, 0));
	
		guideUIPanel.SetNGUIObjDepth (updLevel.pnLevel.blockCountObj);

		guideUIPanel.isOnClickBg = false;

		while(true)
		{
			if(Input.GetMouseButtonUp(0))
			{
				break;
			}

			yield return 0;
		}

		guideUIPanel.CloseLasetPanel ();

		guideFinger = ShowFinger (dianji1);
		guideUIPanel.CloasMassgeArrow ();
		guideUIPanel.CloasMassge ();

		// Step3 ends once the player stands on the placed block, reported through
		// StandingCubeAlter.
		EventManager.Instance.AddEventListener (EventID.StandingCubeAlter, StandingCubeAlter);

	}

	void StandingCubeAlter(params object[] data)
	{
		Cube standingCube = (Cube)data [0];

		// Only a stand on blockObj counts. The drag listener is removed as well, so later drags no
		// longer roll the guide back.
		if (blockObj.gameObject == standingCube.gameObject) {
			EventManager.Instance.RemoveEventListener (EventID.DragRelease, DragRelease);

			EventManager.Instance.RemoveEventListener (EventID.StandingCubeAlter, StandingCubeAlter);

			guideUIPanel.CloasMassgeArrow ();
			guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1006051), uiPos[0]);
			StartCoroutine (Step5 ());
		}
	}

	public IEnumerator Step5()
	{
		yield return 0;
		guideUIPanel.RecycleFinger (guideFinger);

		List<CubeVisible> allCubeList = LevelLifeTime.Instance.levelCtrl.cubeCtrl.visibleCubeList;

		for(int i=0;i<allCubeList.Count;i++)
		{
			UtilTools.SetGameObjctLayer ("Guidel3D", allCubeList[i].gameObject, true);
		}

		guideUIPanel.Set3DCameraInfo ();
		guideUIPanel.bgSprite.alpha = 0.3f;

		while(true)
		{
			if(Input.GetMouseButtonUp(0))
			{
				break;
			}

			yield return 0;
		}

		// Cubes with isWake go to Ground and the rest to Default, where Step2 returned all of them
		// to Default.
		for(int i=0;i<allCubeList.Count;i++)
		{
			if(!allCubeList[i].isWake)
			{
				UtilTools.SetGameObjctLayer ("Default", allCubeList[i].gameObject, true);
			}
			else
			{
				UtilTools.SetGameObjctLayer ("Ground", allCubeList[i].gameObject, true);
			}
		}
			
		guideUIPanel.bgSprite.alpha = 1f;
		guideUIPanel.Cloas3DCamera ();
		guideUIPanel.CloasMassge ();
		kuang.SetActive (false);

		guideFinger = ShowFinger (dianji2);

		// The finger moves on to dianji3 only after AwaitPlayerMoveToTargetPos completes for
		// dianji2's x.
		yield return StartCoroutine (AwaitPlayerMoveToTargetPos (dianji2.position.x));

		EventManager.Instance.AddEventListener (EventID.StandingCubeAlter, StandingCubeAlter2);

		guideFinger.MoveToPos (dianji3);
	}

	void StandingCubeAlter2(params object[] data)
	{
		Cube standingCube = (Cube)data [0];

		// The second stand on blockObj, after reaching dianji2, opens the final step.
		if (blockObj.gameObject == standingCube.gameObject) {
			
			EventManager.Instance.RemoveEventListener (EventID.StandingCubeAlter, StandingCubeAlter2);
			StartCoroutine (Step6 ());
		}
	}

	IEnumerator Step6()
	{
		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1007097), uiPos[0]);

		guideUIPanel.RecycleFinger (guideFinger);

		List<CubeVisible> allCubeList = LevelLifeTime.Instance.levelCtrl.cubeCtrl.visibleCubeList;
		// The player and the cube the character stands on are highlighted along with the visible
		// cubes.
		UtilTools.SetGameObjctLayer ("Guidel3D", LevelLifeTime.Instance.levelCtrl.Player, true);

		UtilTools.SetGameObjctLayer ("Guidel3D", LevelLifeTime.Instance.levelCtrl.characterControl.standingCube.gameObject, true);


		for(int i=0;i<allCubeList.Count;i++)
		{
			UtilTools.SetGameObjctLayer ("Guidel3D", allCubeList[i].gameObject, true);
		}

		guideUIPanel.Set3DCameraInfo ();
		guideUIPanel.bgSprite.alpha = 0.3f;

		while(true)
		{
			if(Input.GetMouseButtonUp(0))
			{
				break;
			}

			yield return 0;
		}

		for(int i=0;i<allCubeList.Count;i++)
		{
			if(!allCubeList[i].isWake)
			{
				UtilTools.SetGameObjctLayer ("Default", allCubeList[i].gameObject, true);
			}
			else
			{
				UtilTools.SetGameObjctLayer ("Ground", allCubeList[i].gameObject, true);
			}
		}
			
		guideUIPanel.bgSprite.alpha = 1f;
		// Set after the restore loop, so the player and its standing cube end on the Player and
		// Block layers even if the loop already assigned them.
		UtilTools.SetGameObjctLayer ("Player", LevelLifeTime.Instance.levelCtrl.Player, true);
		UtilTools.SetGameObjctLayer ("Block", LevelLifeTime.Instance.levelCtrl.characterControl.standingCube.gameObject, true);
		guideUIPanel.Cloas3DCamera ();
		guideUIPanel.CloasMassge ();

		guideFinger = ShowFinger (dianji3);

		// The guide ends only after the player reaches dianji3's x.
		yield return StartCoroutine (AwaitPlayerMoveToTargetPos (dianji3.position.x));

		guideUIPanel.RecycleFinger (guideFinger);

		StopGuide ();
	}
}
