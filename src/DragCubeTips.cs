/*
 * Shows reachability tips while a cube is dragged. On each position change it rebuilds the list of
 * platforms that path finding can reach from the dragged cube's platform, and lifts the cubes of
 * those platforms and of the dragged platform to sorting order 20. OnBeforeDragCubeEnd hides the
 * tips sprite and puts the same cubes back to 0. OnLine must run before either handler, because it
 * sets tips and creates the list. Both handlers return at once unless isEnable is true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utility;

[Serializable]
public class DragCubeTips : IController
{
    [SerializeField]
    public List<Platform> reachPlas;
    public SpriteRenderer tips;
    public TweenAlpha ta;
    public Cube cube;
    Platform dragPla;
    bool isEnable;

    public void OnDragCubePosChange(Cube cube)
    {
        if (!isEnable) return;
        tips.enabled = true;
        // Resets the sorting order of the earlier highlight, on the platform it was made for,
        // before the list is rebuilt.
        SetRenderOrder(0);
        dragPla = cube.onwerPlatform;
        // This runs on the dragged platform before the CalLocState calls below. After the loop,
        // its reachPlatformList is taken as the candidate list.
        dragPla.RestPathFindingInfo();
        reachPlas.Clear();
        List<Platform> allPla = LevelLifeTime.Instance.levelCtrl.plaControl.platformList;
        Platform curPla = LevelLifeTime.Instance.levelCtrl.characterControl.GetMyCurPla();
        // Every platform except the one the character stands on is tested from the dragged
        // platform. The current platform is handled on its own after the filter.
        for (int i = 0; i < allPla.Count; i++)
        {
            Platform cPla = allPla[i];
            if (cPla.Equals(curPla)) continue;
            dragPla.CalLocState(cPla);
        }
        // reachPlas now refers to the platform's own list, not a copy. The removals below and the
        // Clear at drag end change dragPla.reachPlatformList too.
        reachPlas = dragPla.reachPlatformList;
        bool isReach;
        // The loop walks backwards so that removing an entry does not shift the indices still to
        // be visited.
        for (int i = reachPlas.Count - 1; i >= 0; i--)
        {
            Platform cPla = reachPlas[i];
            isReach = LevelLifeTime.Instance.levelCtrl.characterControl.pathFinding.CheckReachable(dragPla, cPla);
            if (!isReach)
                reachPlas.Remove(cPla);
        }
        // The link is tested from the current platform to the dragged one. The current platform is
        // added only if it is connected and reachable that way.
        bool isConnected = curPla.CalLocState(dragPla);
        if (isConnected)
        {
            isReach = LevelLifeTime.Instance.levelCtrl.characterControl.pathFinding.CheckReachable(curPla, dragPla);
            if (isReach) reachPlas.Add(curPla);
        }
        SetRenderOrder(20);
    }

    public void OnBeforeDragCubeEnd()
    {
        if (!isEnable) return;
        Debug.Log("OnBeforeDragCubeEnd");

        tips.enabled = false;
        SetRenderOrder(0);
        reachPlas.Clear();
    }

    /// <summary>
    /// Applies the order to every cube on each listed platform, then to the dragged platform's
    /// cubes. The dragged platform is skipped while it is unset.
    /// </summary>
    void SetRenderOrder(int order)
    {
        Platform pla;
        Cube temcube;
        for (int i = 0; i < reachPlas.Count; i++)
        {
            pla = reachPlas[i];
            for (int j = 0; j < pla.myCubes.Count; j++)
            {
                temcube = pla.myCubes[j];
                temcube.cubeBehaviour.SetRendererSortingLayer(order);
            }
        }
        if (dragPla)
        {
            for (int j = 0; j < dragPla.myCubes.Count; j++)
            {
                temcube = dragPla.myCubes[j];
                temcube.cubeBehaviour.SetRendererSortingLayer(order);
            }
        }
    }

    public void OnLine()
    {
        tips = LevelLifeTime.Instance.tips;
        reachPlas = new List<Platform>();
    }

    public void OffLine()
    {
    }
}
