/*
 * Undo records for the level editor. RLevelUndoManager creates each record through a Register
 * method. RecordUndo both performs the edit and stores what reversing it needs, and the record is
 * then pushed. PerformUndo finds the part again by its partGUID rather than a stored reference,
 * because a deleted part comes back as a new object.
 */
using Excel2Json;
using UnityEngine;
using Proto;

/// <summary>
/// 添加零件撤销
/// </summary>
public class CreatePartUndo : IUndoCode
{
    private PartObj partObj;
    private Vector2 pos;
    private int guid;
    /// <summary>
    /// data[0] is the skin config and data[1] the position. The part is created here and its GUID
    /// kept for undo.
    /// </summary>
    public void RecordUndo(params object[] data)
    {
        LevelSkinConfig config = (LevelSkinConfig)data[0];
        pos = (Vector2)data[1];

        partObj = CustomEditorLevelManager.instance.partCtl.InstancePartObj(config, pos);
        guid = partObj.partGUID;
    }

    public void PerformUndo()
    {
        // If the part is no longer found, nothing is deleted.
        PartObj partObj = CustomEditorLevelManager.instance.partCtl.GetPartObjForGUID(guid);
        if (partObj != null)
        {
            CustomEditorLevelManager.instance.partCtl.DelectPartObj(partObj);
        }

    }


}

/// <summary>
/// 删除零件
/// </summary>
public struct DelectPartUndo : IUndoCode
{
    private LevelSkinConfig config;
    private Vector2 pos;
    private int guid;

    /// <summary>
    /// Config, GUID and position are saved before the part is deleted.
    /// </summary>
    public void RecordUndo(params object[] data)
    {
        PartObj partObj = (PartObj)data[0];
        config = partObj.config;
        guid =partObj.partGUID;
        pos = partObj.transform.GetTransformV2();

        CustomEditorLevelManager.instance.partCtl.DelectPartObj(partObj);
    }

    public void PerformUndo()
    {
        // The config goes through GetUseSkin first; an ID of 0 or less restores nothing.
        config = CustomEditorLevelManager.instance.GetUseSkin(config);
        if (config.ID <= 0) return;
        PartObj partObj = CustomEditorLevelManager.instance.partCtl.InstancePartObj(config, pos);
        // The restored part gets its old GUID back, so older records that refer to it still find
        // it.
        partObj.partGUID = guid;
    }
}

/// <summary>
/// 移动记录
/// </summary>
public struct MovePartUndo : IUndoCode
{
    private Vector2 pos;
    private PartObj partObj;
    private int guid;

    /// <summary>
    /// Moves the part to data[1] and recalculates its positions; undo places the part found by GUID
    /// at that same stored position.
    /// </summary>
    public void RecordUndo(params object[] data)
    {
        partObj = (PartObj)data[0];
        pos = (Vector2)data[1];
        guid = partObj.partGUID;

        partObj.transform.position = pos;
        partObj.CalculatePositions();
    }

    public void PerformUndo()
    {
        partObj = CustomEditorLevelManager.instance.partCtl.GetPartObjForGUID(guid);
        partObj.transform.position = pos;
        partObj.CalculatePositions();
    }


}

/// <summary>
/// RLevel使用的Undo
/// </summary>
public class RLevelUndoManager : UndoManager
{
    /// <summary>
    /// Each Register method performs the edit through RecordUndo before pushing. Struct records are
    /// boxed only then, so the pushed copy already holds the recorded fields.
    /// </summary>
    public void RegisterMovePart(PartObj partObj, Vector2 pos)
    {
        MovePartUndo movePartUndo = new MovePartUndo();
        movePartUndo.RecordUndo(partObj, pos);
        this.RecordUndo(movePartUndo);
    }

    public void RegisterCreatePart(LevelSkinConfig config, Vector2 pos)
    {
        CreatePartUndo code = new CreatePartUndo();
        code.RecordUndo(config, pos);
        this.RecordUndo(code);
    }

    public void RegisterRotateUndo(PartObj partObj)
    {
        RotateUndo code = new RotateUndo();
        code.RecordUndo(partObj);
        this.RecordUndo(code);
    }

    public void RegisterDelectPart(PartObj partObj)
    {
        DelectPartUndo delectPartUndo = new DelectPartUndo();
        delectPartUndo.RecordUndo(partObj);
        this.RecordUndo(delectPartUndo);
    }

}

/// <summary>
/// 旋转记录
/// </summary>
public class RotateUndo : IUndoCode
{
    private PartObj partObj;
    private int guid;

    /// <summary>
    /// Recording rotates the part by +90 degrees; undo rotates it by -90.
    /// </summary>
    public void RecordUndo(params object[] data)
    {
        partObj = (PartObj)data[0];
        guid = partObj.partGUID;
        Rotate(90f);
    }

    void Rotate(float degrees)
    {
        // The pivot is the local point (0.5, 0.5) of the configurable transform, taken in world
        // space, and the turn is about the z axis.
        Vector3 center = partObj.configurable.transform.TransformPoint(new Vector3(0.5f, 0.5f, 0f));
        partObj.transform.RotateAround(center, Vector3.forward, degrees);
        partObj.CalculatePositions();

        // eulerAngles.z is read in the range 0 to 360, after the turn.
        float angle = partObj.transform.eulerAngles.z;
        CusLevelSaveInfo levelInfo = CustomEditorLevelManager.instance.cusLevelInfo;
        // Gate gravity follows the z angle in 90-degree bands, e.g. 90 gives Right and 180 gives
        // Up; above 355 is a full turn read just below 360, so it gives Down as 0 does.
        if (angle <= 85f || angle > 355f)
        {
            levelInfo.levelData.gateGravity = GlobalConfig.Gravity.Down;
        }
        else if (angle <= 175f)
        {
            levelInfo.levelData.gateGravity = GlobalConfig.Gravity.Right;
        }
        else if (angle <= 265f)
        {
            levelInfo.levelData.gateGravity = GlobalConfig.Gravity.Up;
        }
        else if (angle <= 355f)
        {
            levelInfo.levelData.gateGravity = GlobalConfig.Gravity.Left;
        }
    }

    public void PerformUndo()
    {
        partObj = CustomEditorLevelManager.instance.partCtl.GetPartObjForGUID(guid);
        if (partObj != null)
        {
            Rotate(-90f);
        }
    }
}
