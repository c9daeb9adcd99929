using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points along a jump: a curve from start to end that bends over the control point the current
/// gravity state gives (GetCurvePoint).
/// </summary>
public class CalAssistant
{
    /// <summary> count points of the curve after sta, the last one end. </summary>
    public List<Vector2> GetCurvePoints(Vector2 sta, Vector2 end, int count)
    {
        Vector2 ctrl = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetCurvePoint(sta, end).curvePoint;
        List<Vector2> points = new List<Vector2>();
        for (int i = 1; i <= count; i++)
        {
            float t = (float)i / count;
            float u = 1f - t;
            points.Add(sta * (u * u) + ctrl * (2f * u * t) + end * (t * t));
        }
        return points;
    }

    /// <summary> The jump from where the player is to next: more points the farther it goes. </summary>
    public List<Vector2> GetNextPointCurve(Vector2 next)
    {
        Vector2 sta = LevelLifeTime.Instance.levelCtrl.characterControl.PlayerPos;
        CurveInfo info = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetCurvePoint(sta, next);
        int count = 4 + (int)info.horDis * 2;
        return GetCurvePoints(sta, next, count);
    }
}
