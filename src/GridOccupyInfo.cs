using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which object holds each cell of the level's grid. An object is held under the cell it was
/// entered at (its lstPos) until it is entered again, removed or the grid is cleared.
/// </summary>
public class GridOccupyInfo
{
    Dictionary<Vector2, ConfigurableObject> grid = new Dictionary<Vector2, ConfigurableObject>();

    /// <summary> Enters the object at its cell now; an earlier entry of it is dropped. </summary>
    public void AddObj(ConfigurableObject obj, GlobalConfig.ConfigurableObjType type)
    {
        RemoveObj(obj);
        Vector2 cell = obj.Trans.position.IntV3To2();
        obj.lstPos = cell;
        grid[cell] = obj;
    }

    public void RemoveObj(ConfigurableObject obj)
    {
        ConfigurableObject held;
        if (grid.TryGetValue(obj.lstPos, out held) && held == obj)
        {
            grid.Remove(obj.lstPos);
        }
    }

    public void RemoveObj(Vector2 cell)
    {
        grid.Remove(cell.IntV2());
    }

    public void RemoveAllGriad()
    {
        grid.Clear();
    }

    public bool IsCubeOccupy(Vector2 cell)
    {
        return GetGridInfo(cell) != null;
    }

    public bool IsCubeOccupy(int x, int y)
    {
        return IsCubeOccupy(new Vector2(x, y));
    }

    /// <summary> The object at the cell, or null. </summary>
    public ConfigurableObject GetGridInfo(Vector2 cell)
    {
        ConfigurableObject held;
        grid.TryGetValue(cell.IntV2(), out held);
        return held;
    }
}
