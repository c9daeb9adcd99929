/*
 * Describes where one platform sits relative to another and records which platforms it can reach.
 * InitStateInfo hands this state to the current gravity state's SetPlatformRelationPos, which is
 * expected to fill the cur* and oth* fields. AssemblePar then copies those fields into the shared
 * calPar of plaControl. ProcessPlasConnectLogic runs CalPlatformLoc on that calPar, so AssemblePar
 * must be called first. Reach results are kept both here and on the owning platform.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ILocationState {

	[SerializeField]
	public GlobalConfig.PlatformLocationState myState;

	[SerializeField]
	public Platform ownerPla;

	[SerializeField]
	public float curStaPoi;

	[SerializeField]
	public float curEndPoi;

	[SerializeField]
	public float curHei;

	[SerializeField]
	public float othStaPoi;

	[SerializeField]
	public float othEndPoi;

	[SerializeField]
	public float othHei;

	[SerializeField]
	protected bool isReach;

	[SerializeField]
	public List<Platform> reachPlatformList = new List<Platform>();


	public ILocationState(Platform owner) {
		ownerPla = owner;
	}

	/// <summary>
	/// Clears only this state's own reach data. The owner platform's reachPlatformList and
	/// myAbleState keep whatever was added to them.
	/// </summary>
	public void ResetState() {
		isReach = false;
		reachPlatformList.Clear();
	}

	protected Vector2[] result = new Vector2[5];

	protected virtual void InitStateInfo(Platform oth) {
		LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.SetPlatformRelationPos(this, oth);
	}

	protected virtual void AssemblePar(float horPoi1, float horPoi2) {
		isReach = false;
		LevelLifeTime.Instance.levelCtrl.plaControl.calPar.ignHor = false;
		LevelLifeTime.Instance.levelCtrl.plaControl.calPar.verCurPos = curHei;
		LevelLifeTime.Instance.levelCtrl.plaControl.calPar.verOthPos = othHei;
		LevelLifeTime.Instance.levelCtrl.plaControl.calPar.reachedState = this;
		LevelLifeTime.Instance.levelCtrl.plaControl.calPar.horPos1 = horPoi1;
		LevelLifeTime.Instance.levelCtrl.plaControl.calPar.horPos2 = horPoi2;
		LevelLifeTime.Instance.levelCtrl.plaControl.calPar.cur = ownerPla;
	}

	/// <summary>
	/// The flag argument is not read: the horizontal positions are set to 0 and ignHor is always
	/// turned on.
	/// </summary>
	protected virtual void AssemblePar(bool ignHor) {
		AssemblePar(0, 0);
		LevelLifeTime.Instance.levelCtrl.plaControl.calPar.ignHor = true;
	}

	protected virtual void ProcessPlasConnectLogic(Platform oth) {


		// Each list gets an entry only when oth, or this state, is not already in it, so repeated
		// checks add no duplicates. A failed check changes no list.
		isReach = LevelLifeTime.Instance.levelCtrl.plaControl.CalPlatformLoc();
		if (isReach) {
			if (!reachPlatformList.Contains(oth)) {
				reachPlatformList.Add(oth);
			}
			if (!ownerPla.reachPlatformList.Contains(oth)) {
				ownerPla.reachPlatformList.Add(oth);
			}
			if (!ownerPla.myAbleState.Contains(this)) {
				ownerPla.myAbleState.Add(this);
			}
		}
	}

	/// <summary>
	/// The base class reports no connection points and no connection; subclasses override these.
	/// </summary>
	public virtual Vector2[] GetConnectedPoints(Platform target) {
		return null;
	}




	public virtual bool IsPlatformsConnected(Platform target) {
		return false;
	}
}
