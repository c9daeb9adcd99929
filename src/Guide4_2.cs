/*
 * Runs the level hint as a guide. StartHint starts it, while StartLogic does nothing. It first
 * highlights the tip cubes, then lifts the leveltip panels above the guide's back panel, and each
 * stage ends on a mouse release. Once done, it records the level's LevelType in
 * LevelMgr.Instance.guideHint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utility;

public class Guide4_2 : GuideBasic {

	UPDLevel updLevel;

	GuideFinger guideFinger;
	protected override void StartLogic ()
	{

	}

	public override void StartHint ()
	{
		updLevel = UIManager.Instance.GetPanelDecorator<UPDLevel> (true);
		StartCoroutine (Step4 ());
	}

	protected override void StopLogic ()
	{
		EventManager.Instance.RemoveEventListener (EventID.LevelHint, HintSatrt);
	}

	void HintSatrt(params object[] data)
	{
		StartCoroutine (Step4 ());
	}

	IEnumerator Step4()
	{
		yield return 0;

		LevelLifeTime.Instance.pauseGame = false;

		List<GameObject> tipCubes = LevelLifeTime.Instance.levelCtrl.tipCtrl.tipCubes;

		for(int i=0;i<tipCubes.Count;i++)
		{
			UtilTools.SetGameObjctLayer ("Guidel3D", tipCubes[i], true);
		}

		guideUIPanel.Set3DCameraInfo ();

		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1007112),new Vector3(0, 150, 0));

		while(true)
		{
			if(Input.GetMouseButtonUp(0))
			{
				break;
			}

			yield return 0;
		}

		for(int i=0;i<tipCubes.Count;i++)
		{
			UtilTools.SetGameObjctLayer ("Default", tipCubes[i], true);
		}

		guideUIPanel.Cloas3DCamera ();

		guideUIPanel.CloasMassge ();

		StartCoroutine (Step5 ());

	}

	IEnumerator Step5()
	{
		guideUIPanel.backPanel.gameObject.SetActive (true);
		UIPanel[] panels = updLevel.leveltip.gameObject.transform.GetComponentsInChildren<UIPanel> ();
		List<int> savedDepths = new List<int> ();

		// Each leveltip panel gets a depth just above backPanel in child order, backPanel depth +
		// 1, + 2 and so on. Its old depth is saved by index and put back after the click.
		for(int i=0;i<panels.Length;i++)
		{
			savedDepths.Add (panels [i].depth);
			panels [i].depth = guideUIPanel.backPanel.depth + (i + 1);
		}

		guideUIPanel.ShowMassge (RTDataManager.Instance.GetLanguageTxtById(1007113),new Vector3(0, 150, 0));

		// Skips a frame so the release that ended Step4 does not also end this step.
		yield return 0;

		while(true)
		{
			if(Input.GetMouseButtonUp(0))
			{
				break;
			}

			yield return 0;
		}


		guideUIPanel.backPanel.gameObject.SetActive (false);
		guideUIPanel.CloasMassgeArrow ();
		guideUIPanel.CloasMassge ();

		StopGuide ();

		for(int i=0;i<panels.Length;i++)
		{
			panels [i].depth = savedDepths [i];
		}

		LevelMgr.Instance.guideHint.Add ((int)LevelLifeTime.Instance.levelCtrl.LevelData.LevelType);
		StopGuide ();
	}
}
