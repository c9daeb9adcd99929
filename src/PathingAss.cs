/*
 * Finds the cell the player stands on by asking the current gravity state for the grid position
 * below the normalized player position, then returns that cell's info as a Cube.
 */
using UnityEngine;
using Utility;

public class PathingAss : Singleton<PathingAss> {

	public Cube GetStandingCube() {
		Vector2 normalizePos = LevelLifeTime.Instance.levelCtrl.characterControl.NormalizingPlayerPos;

		Vector2 curPos = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetBelowGridPos(normalizePos);

		return (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(curPos);
	}
}
