/*
 * Contract exposing four direction vectors and a platform list, plus queries on 2D positions
 * covering grid neighbours, cube comparison, jump and curve points, platform heights and where the
 * player is placed.
 */
using System.Collections.Generic;
using UnityEngine;

public interface GravityState
{
	Vector2 LeftDir {get;}
	
	Vector2 RightDir {get;}
	
	Vector2 DownDir {get;}
	
	Vector2 UpDir {get;}
	
	List<Platform> platformList {get;}
	
	Vector2 GetSituJumpPoi(Vector2 hitPoint, Vector2 playerPos, Vector2 endPos);
	
	Vector2 GetJumpPos(Vector2 pos);
	
	void SetPlatformRelationPos(ILocationState locState, Platform oth);
	
	int GetCubeCompareResult(Vector2 self, Vector2 other);
	
	bool IsCloseCubes(Vector2 cur, Vector2 next);
	
	/// <summary>
	/// maxVal and minVal are passed by ref, so an implementation can widen the caller's running
	/// bounds in place.
	/// </summary>
	void UpdateBothEnds(Platform pla, Cube cube, ref float maxVal, ref float minVal);
	
	Vector2 GetAboveGridPos(Vector2 gridPos);
	
	Vector2 GetBelowGridPos(Vector2 gridPos);
	
	/// <summary>
	/// Returns the start and end points as an array, so callers read them by index.
	/// </summary>
	Vector2[] GetFixedStartAndEnd(Vector2 sta, Vector2 end);
	
	float[] GetPlasHeight(Platform cur, Platform oth);
	
	PlayerPosInfo GetPlayerPosState(Vector2 playerPos, Vector2 lstPos);
	
	Vector2 GetRelativeLoc(Vector2 cur, Vector2 next);
	
	GlobalConfig.MoveType GetMoveType(Vector2 cur, Vector2 next);
	
	CurveInfo GetCurvePoint(Vector2 start , Vector2 end);
	
	Vector2 GetLeftOffsetPoint(Vector2 point1, Vector2 point2);
	
	Vector2 GetRightOffsetPoint(Vector2 point1, Vector2 point2);
	
	GlobalConfig.PlayerLoc WhereIsThePlayer(Vector2 playerPos, Vector2 startPoint, Vector2 endPoint);
	
	float[] PlayerToEndsDis(Vector2 playerPos, Vector2 startPoint, Vector2 endPoint);
	
	Vector2 GetExtraPoint4Jump(Vector2 sta, Vector2 end);
	
	bool IsOneLine(Vector2 sta, Vector2 end);
	
	GlobalConfig.RotateDir GetRotateDir(Vector2 playerPos);
}
