/*
 * Serializable record of one placed map element, holding its unit type, prefab, position, ids,
 * grass and decorations.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BaseData
{
    public MapUnit unit;
    public string prefabName;
    public Vector2 position;
    public int eLevelId;
    public int skinId;
    public string grassName;
    public int grassIndex;

    //装饰物
    public List<DecorateInfo> decorates = new List<DecorateInfo>();

    /// <summary>
    /// Unrecognised names fall back to MapUnit.Null.
    /// </summary>
    public MapUnit GetUnitByName(string name)
    {
        return GlobalHelper.ConvertStrToEnum(name, MapUnit.Null);
    }


}
