/*
 * ScriptableObject holding one level's editable layout: grid size, block data, player start, level
 * type, tip data, and camera and background settings. CreateAssetLavelData returns a new in-memory
 * instance with default field values, and Copy builds another instance from an existing one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 编辑器预设-地图信息
/// </summary>
[Serializable]
public class LevelData : ScriptableObject
{
	public int Line;

	public int Row;

	public List<BaseData> baseDataList = new List<BaseData>();

	public GlobalConfig.LevelType LevelType;

	public Vector2 PlayerPos;

    /// <summary>
    /// 生成预设asset文件
    /// </summary>
    /// <returns>Preset Asset</returns>
    public static LevelData CreateAssetLavelData()
    {
        return ScriptableObject.CreateInstance<LevelData>();
    }

    public int GoldNum = 2;

    [SerializeField]
    public List<BlockTipData> TipData = new List<BlockTipData>();
    public LevelCtrType levelCtr;
    public bool DontDisplayTip;
    public GlobalConfig.Gravity gateGravity;
    public string guideObjName;
    public Vector3 camraSatrtPos;
    public float targetSize;
    public int bgSkinID;
    /// <summary>
    /// The lists are rebuilt, so adding or removing entries on the copy leaves this object's lists
    /// alone; the entries themselves are added as they are.
    /// </summary>
    public LevelData Copy() {
        var _ret =  ScriptableObject.CreateInstance<LevelData>();
        _ret.levelCtr = levelCtr;
        _ret.DontDisplayTip = DontDisplayTip;
        _ret.gateGravity = gateGravity;
        _ret.PlayerPos = PlayerPos;
        _ret.LevelType = LevelType;
        _ret.GoldNum = GoldNum;
        _ret.Line = Line;
        _ret.Row = Row;
        _ret.TipData = new List<BlockTipData>();
        _ret.TipData.AddRange(TipData.ToArray());
        _ret.baseDataList = new List<BaseData>();
        _ret.baseDataList.AddRange(baseDataList.ToArray());
        _ret.bgSkinID = bgSkinID;
        _ret.camraSatrtPos = camraSatrtPos;
        _ret.targetSize = targetSize;
        return _ret;
    }

}
