using UnityEngine;

/// <summary>
/// The base of everything placed on a level's grid (cubes, blocks, items, the gate, the player):
/// the map entry it was made from, the grid cell it was last entered in, and the extra cells a
/// part of the editor covers.
/// </summary>
public class ConfigurableObject : MonoBehaviour
{
    /// <summary> The map entry; a level sets it to the entry of its LevelData. </summary>
    public BaseData baseData = new BaseData();
    /// <summary> Cells covered beside the object's own, as local offsets (editor parts). </summary>
    public Vector2[] extraOff;
    /// <summary> The cell under which GridOccupyInfo holds the object. </summary>
    [HideInInspector]
    public Vector2 lstPos;
    /// <summary> Sets the render order of the object (the block or CubeBehaviour on it). </summary>
    public ICubeBehaviour cubeBehaviour;

    private Transform mTrans;
    public Transform Trans
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    /// <summary> The map entry the editor saves for this part: its unit at its cell now. </summary>
    public BaseData GetPartBaseData()
    {
        BaseData bd = new BaseData();
        bd.unit = baseData.unit;
        bd.prefabName = baseData.prefabName;
        bd.position = Trans.GetTransformV2();
        return bd;
    }
}
