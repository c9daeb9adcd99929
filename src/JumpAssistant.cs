using UnityEngine;
using System.Collections.Generic;
using Utility;

/// <summary>
/// Moves the player through a list of points, one straight segment at a time, driven from the
/// render update. time1 is progress along the current segment in 0..1; time2 is progress along the
/// jump-height curve.
/// </summary>
public class JumpAssistant {
	int idx;
	float time1, time2;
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
		time1 = 1.0f;
		time2 = 0;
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

		if (time1 >= 1) {
			if (idx >= pointLst.Count) {
				StaticUpdater.Instance.RemoveRenderUpdateCallBack(JumpLogic);
				isJumpDone = true;
				callBack.Invoke();
				return;
			}
			sta = player.position;
			end = pointLst[idx];
			idx++;
			// A target within 0.01 of the player is skipped and time1 stays at 1, so the next
			// frame moves on to the following point.
			if (Vector2.Distance(sta, end) <= 0.01f)
				return;
			time1 = 0.0f;
		}
		time1 += Time.deltaTime * GetScale(sta, end);

		// A downward jump switches to falling once the curve peaks, then runs time2 back down.
		if (time2 >= 1 && mt == GlobalConfig.MoveType.JumpDown) {
			isMaxHeight = true;
			LevelLifeTime.Instance.levelCtrl.characterControl.animator.Play("JumpDownLoop");
		}
		if (isMaxHeight)
			time2 -= Time.deltaTime * GetScale(sta, end) / pointLst.Count * 1.5f / 1.125f;
		else {
			if (mt == GlobalConfig.MoveType.JumpDown)
				time2 += Time.deltaTime * GetScale(sta, end) / pointLst.Count * 4;
			else {
				time2 += Time.deltaTime * GetScale(sta, end) / pointLst.Count;
				if (time2 > 0.5f)
					LevelLifeTime.Instance.levelCtrl.characterControl.animator.Play("JumpUpLoop");
			}
		}
		Vector2 nPos = Vector2.Lerp(sta, end, time1);

		player.position = nPos;
	}

	/// <summary>
	/// Returns segment speed divided by distance, i.e. how much of the segment is covered per
	/// second. Also clamps time2 to 0..1 as a side effect. A zero curve value gives infinite time,
	/// so the scale becomes 0.
	/// </summary>
	float GetScale(Vector2 sta, Vector2 end) {
		float dis = Vector2.Distance(sta, end);

		if (time2 < 0)
			time2 = 0;
		if (time2 > 1)
			time2 = 1;

		float speed = (LevelLifeTime.Instance.levelCtrl.characterControl.moveSpeed * 1.3f * curve.Evaluate(time2));
		float tim = dis / speed;

		return 1 / tim;
	}
}
