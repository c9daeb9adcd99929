using UnityEngine;
using System.Collections.Generic;
using Utility;

/// <summary>
/// Moves the player through a list of points, one straight segment at a time, driven from the
/// render update. segmentProgress runs along the current segment in 0..1; heightProgress along the
/// jump-height curve.
/// </summary>
public class JumpAssistant {
	int idx;
	float segmentProgress, heightProgress;
	Vector2 sta, end;

	GlobalConfig.MoveType mt;

	List<Vector2> pointLst;

	Transform player;

	bool isJumpDone;
	bool pause;
	bool isMaxHeight;
	public AnimationCurve curve;

	public delegate void OnJumpDone();

	OnJumpDone callBack;

	void ResetData() {
		idx = 0;
		// Starting at 1 makes the first JumpLogic call fetch the first target point at once.
		segmentProgress = 1.0f;
		heightProgress = 0;
		isJumpDone = false;
		pause = false;
		isMaxHeight = false;
	}

	public void Pause() {
		pause = true;
	}

	public void Play() {
		pause = false;
	}

	public void Stop() {
		isJumpDone = true;
		StaticUpdater.Instance.RemoveRenderUpdateCallBack(JumpLogic);
	}

	public void DoJump(List<Vector2> pointLst, Transform player, GlobalConfig.MoveType mt, OnJumpDone callBack) {
		// Copies the list so later changes to the caller's list do not alter a jump in progress.
		this.pointLst = new List<Vector2>();
		this.pointLst.AddRange(pointLst);

		this.player = player;
		this.callBack = callBack;
		this.mt = mt;

		curve = LevelLifeTime.Instance.levelCtrl.characterControl.curve;
		ResetData();

		StaticUpdater.Instance.AddRenderUpdateCallBack(JumpLogic);
	}

	public void JumpLogic() {
		if (isJumpDone || pause)
			return;

		if (segmentProgress >= 1) {
			if (idx >= pointLst.Count) {
				StaticUpdater.Instance.RemoveRenderUpdateCallBack(JumpLogic);
				isJumpDone = true;
				callBack.Invoke();
				return;
			}
			sta = player.position;
			end = pointLst[idx];
			idx++;
			// A target within 0.01 of the player is skipped and segmentProgress stays at 1, so the next
			// frame moves on to the following point.
			if (Vector2.Distance(sta, end) <= 0.01f)
				return;
			segmentProgress = 0.0f;
		}
		segmentProgress += Time.deltaTime * GetScale(sta, end);

		// A downward jump switches to falling once the curve peaks, then runs heightProgress back down.
		if (heightProgress >= 1 && mt == GlobalConfig.MoveType.JumpDown) {
			isMaxHeight = true;
			LevelLifeTime.Instance.levelCtrl.characterControl.animator.Play("JumpDownLoop");
		}
		if (isMaxHeight)
			heightProgress -= Time.deltaTime * GetScale(sta, end) / pointLst.Count * 1.5f / 1.125f;
		else {
			if (mt == GlobalConfig.MoveType.JumpDown)
				heightProgress += Time.deltaTime * GetScale(sta, end) / pointLst.Count * 4;
			else {
				heightProgress += Time.deltaTime * GetScale(sta, end) / pointLst.Count;
				if (heightProgress > 0.5f)
					LevelLifeTime.Instance.levelCtrl.characterControl.animator.Play("JumpUpLoop");
			}
		}
		player.position = Vector2.Lerp(sta, end, segmentProgress);
	}

	/// <summary>
	/// Returns segment speed divided by distance, i.e. how much of the segment is covered per
	/// second. Also clamps heightProgress to 0..1 as a side effect. A zero curve value gives infinite time,
	/// so the scale becomes 0.
	/// </summary>
	float GetScale(Vector2 sta, Vector2 end) {
		float dis = Vector2.Distance(sta, end);

		if (heightProgress < 0)
			heightProgress = 0;
		if (heightProgress > 1)
			heightProgress = 1;

		float speed = (LevelLifeTime.Instance.levelCtrl.characterControl.moveSpeed * 1.3f * curve.Evaluate(heightProgress));
		float tim = dis / speed;

		return 1 / tim;
	}
}
