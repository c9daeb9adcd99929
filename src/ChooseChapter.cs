/*
 * Builds a chapter's level buttons and opens and closes the chapter frame. Buttons are pooled: a
 * rebuild moves every current button into currDestroyItem. CreateOneLevel then walks the level
 * chain from the stage's startLevel, taking buttons from the front of that pool before
 * instantiating new ones, and the leftovers are hidden. The frame opens with a tween and registers
 * its close on the Android back-key stack.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Excel2Json;
using Utility;

public class ChooseChapter : MonoBehaviour {

	public MyUITexture texBg;
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject item;
	public int curStageId;

	public UISprite stage_flag;
	public UILabel lblStageName;

	public Transform twObj;

	public GameObject mask;
	Transform curUnLock;

	public ParticleSystemClipper psclipper;

	public GameObject oneLevelObj;

	public System.Action tweenEndCallBack;

	public List<LevelItem> allItem = new List<LevelItem>();
	public List<LevelItem> currDestroyItem = new List<LevelItem>();
	/// <summary>
	/// 生成关卡会复用之前已生成的对象
	/// </summary>
	/// <param name="_stageId"></param>
	public void Init(int _stageId) {
		// The same stage keeps its buttons and only re-enables the grid; any other stage resets
		// the scroll and rebuilds.
		if (_stageId == curStageId) {
			grid.enabled = true;
		} else {
			scrollView.ResetPosition();
			curUnLock = null;
			CreateAll(_stageId);
		}
	}

	void CreateAll(int _stageId) {
		currDestroyItem.Clear();
		currDestroyItem.AddRange(allItem);
		allItem.Clear();

		curStageId = _stageId;
		// Art names take curStageId - 1, so stage 1 maps to level type value 0; stage 0 would pass
		// -1 and use the running level's type instead.
		stage_flag.spriteName = ConvertArtName.GetBlockSprName(ConvertArtName.ArtNameType.Icon_Sign_Main, curStageId -1);
		stage_flag.MakePixelPerfect();

		texBg.spriteName = ConvertArtName.GetBlockSprName(ConvertArtName.ArtNameType.Tex_Stage_BG, curStageId-1);
		lblStageName.GetComponent<UILanguageTxt>().LanguageID = RTDataManager.Instance.GD_Stage[_stageId].stageName;

		oneLevelObj = null;
		CreateOneLevel(RTDataManager.Instance.GD_Stage[_stageId].startLevel);

		for (int i = 0; i < currDestroyItem.Count; i++) {
			currDestroyItem[i].gameObject.SetActive(false);
		}
		// An empty chain logs and returns before the grid is re-enabled and the clipper refreshed.
		if (allItem.Count == 0) {
			Debug.Log("暂无关卡");
			return;
		}
		for (int i = 0; i < allItem.Count; i++) {
			allItem[i].transform.SetParent(grid.transform);
			allItem[i].gameObject.SetActive(true);
		}

		grid.enabled = true;
		psclipper.Refresh();
	}


	/// <summary>
	/// 生成一个关卡按钮
	/// </summary>
	/// <param name="levelid">Levelid.</param>
	void CreateOneLevel(int levelid) {
		// A levelid of -1 ends the chain. Each config's nextLevel links to the next button, so
		// startLevel 1 with nextLevel 2, then -1, yields two buttons.
		if (levelid == -1)
			return;

		var levelcfg = RTDataManager.Instance.GetLevelByLevelId(levelid);
		LevelItem lvItem = null;
		if (currDestroyItem.Count <= 0) {
			GameObject go = Instantiate(item);
			lvItem = go.GetComponent<LevelItem>();
		} else {
			lvItem = currDestroyItem[0];
			currDestroyItem.RemoveAt(0);
			lvItem.gameObject.SetActive(true);
		}

		if(oneLevelObj == null)
			oneLevelObj = lvItem.gameObject;

		allItem.Add(lvItem);

		lvItem.emptyStarSprName = ConvertArtName.GetBlockSprName(ConvertArtName.ArtNameType.Empty_Star_Icon, curStageId-1);
		lvItem.levelId = levelcfg.ID;
		lvItem.ShowLvInfo(curStageId);

		if (levelcfg.nextLevel != -1)
			CreateOneLevel(levelcfg.nextLevel);
	}

	public void CloseAllItem() {
		foreach (LevelItem item in allItem) {
			item.CloseEffect();
		}
	}

	public void StaminaBtnClick() {
		SimpleShopPanel.OpenSimpleShop(SimpleShopPanel.Tab.ItemTab, false);
	}

	void OnDestroy() {
		StopAllCoroutines();
	}

	public void OpenFrame() {
		mask.SetActive(true);

		TweenerTools.Instance.OpenTween(() => {
			if (tweenEndCallBack != null) {
				tweenEndCallBack();
			}
		}, twObj);
		AndroidReturnKeyCtrl.Instance.UniquePush(() => {
			CloseUI();
		});
	}

	void CloseUI() {
		mask.SetActive(false);

		TweenerTools.Instance.CloseTween(() => {
		}, twObj);
	}

	/// <summary>
	/// Popping first removes the back-key entry pushed by OpenFrame, so that entry cannot call
	/// CloseUI a second time.
	/// </summary>
	public void OnClickClose() {
		AndroidReturnKeyCtrl.Instance.OnlyPop();
		CloseUI();
	}
}
