/*
 * Plays NGUI tween groups on a UI object and blocks all UI input while they run. Group 1 holds
 * open tweens, played forward by OpenTween and backward by ReverseTween; group 2 holds close
 * tweens for CloseTween. Each entry point sets UICamera.ignoreAllEvents, then DoUITween starts
 * every tween, lifts the block and runs the callback once the last one finishes. With no tweens
 * the block is lifted and the callback runs at once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Utility;

public class TweenerTools : Utility.Singleton<TweenerTools> {

	public List<UITweener> GetTweenersWithGroup(int group, Transform tweenObj) {
		UITweener[] uitweeners = tweenObj.GetComponents<UITweener>();
		List<UITweener> lst = new List<UITweener>();
		for (int i = 0; i < uitweeners.Length; i++) {
			if (uitweeners[i].tweenGroup == group) {
				lst.Add(uitweeners[i]);
			}
		}
		return lst;
	}

	public void OpenTween(Action action, Transform uiObj, bool isResetToBeginning = true) {
		// A hidden object returns without running the action, so a caller waiting on it gets no
		// callback.
		if (!uiObj.gameObject.activeInHierarchy){
			UnityEngine.Debug.LogWarning("不能播放隱藏的動畫");
			return;
		}
		List<UITweener> uitweeners = GetTweenersWithGroup(1, uiObj);

		OpenTween(action, uitweeners, isResetToBeginning);
	}

	public void OpenTween(Action action, List<UITweener> uitween, bool isResetToBeginning = true, bool ignoreAllEvents = true) {
		// Input stays blocked until DoUITween's last tween finishes. With an empty list there is
		// nothing to wait for, so input is open again before the action runs.
		UICamera.ignoreAllEvents = ignoreAllEvents;
		if (uitween.Count > 0) {
			DoUITween(uitween, action, null, false, isResetToBeginning);
		} else {
			Debug.LogError("没有任何动画，还调用动画播放，默认直接结束，不建议这样操作。");
			UICamera.ignoreAllEvents = false;
			if (action != null)
				action.Invoke();
		}
	}

	public void CloseTween(Action action, Transform uiObj) {
		if (!uiObj.gameObject.activeInHierarchy){
			UnityEngine.Debug.LogWarning("不能播放隱藏的動畫");
			return;
		}
		UICamera.ignoreAllEvents = true;
		List<UITweener> uitweeners = GetTweenersWithGroup(2, uiObj);
		if (uitweeners.Count > 0) {
			DoUITween(uitweeners, action, () =>
			{
				return;
			}, false, true);
		} else {
			Debug.LogError("没有任何动画，还调用动画播放，默认直接结束，不建议这样操作。" + uiObj);
			action.Invoke();
			UICamera.ignoreAllEvents = false;
		}
	}

	public void ReverseTween(Action action, Transform uiObj) {
		UICamera.ignoreAllEvents = true;
		List<UITweener> uitweeners = GetTweenersWithGroup(1, uiObj);
		if (uitweeners.Count > 0) {
			// Without a reset, the reverse starts from the tweens' current state.
			DoUITween(uitweeners, action, isReversePlay:true, isResetToBeginning: false);
		} else {
			Debug.LogError("没有任何动画，还调用动画播放，默认直接结束，不建议这样操作。" + uiObj);
			action.Invoke();
			UICamera.ignoreAllEvents = false;
		}
	}

	void DoUITween(List<UITweener> twLst, Action outAction, Action innerCallBack = null, bool isReversePlay = false, bool isResetToBeginning = true) {
		// twCount is shared by every finish handler. With three tweens, the third finish brings it
		// to 3 and fires the callbacks, outAction before innerCallBack.
		int twCount = 0;
		for (int i = 0; i < twLst.Count; i++) {
			UITweener tw = twLst[i];
			if (isResetToBeginning)
				tw.ResetToBeginning();
			if (isReversePlay) {
				tw.PlayReverse();
			} else
				tw.PlayForward();
			// oneShot drops each handler after it fires, so a replay of the same tween does not
			// run the old handlers again.
			tw.AddOnFinished(() =>
			{
				twCount++;
				if (twCount >= twLst.Count) {
					UICamera.ignoreAllEvents = false;
					if (outAction != null)
						outAction.Invoke();
					if (innerCallBack != null)
						innerCallBack();
				}
			}).oneShot = true;
		}
	}


}
