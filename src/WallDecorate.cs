/*
 * Wall decoration that decides whether it fits at a grid spot and places itself: IsAstrict rejects
 * a spot through a caller's predicate, and SetParent parents it under root at one of its localPos
 * offsets, chosen at random or by index and stored in index. With no offsets it deactivates
 * instead.
 */
using System;
using UnityEngine;

/// <summary>
/// 墙壁装饰物
/// </summary>
public class WallDecorate : MonoBehaviour {
    public delegate bool IsOwnPart(Vector2 pos);

    /// <summary>
    /// 生成初始条件
    /// </summary>
    public Vector2[] conditionPos;
    /// <summary>
    /// 生成限制条件
    /// </summary>
    public Vector2[] astrictPos;
    /// <summary>
    /// 本地坐标
    /// </summary>
    public Vector3[] localPos;

    public int index;

    /// <summary>
    /// 判断装饰物是否所属这里
    /// </summary>
    public bool IsAstrict(Vector2 currPos, IsOwnPart execute)
    {
        // Returns true, meaning rejected, if any astrictPos offset passes execute or any
        // conditionPos offset fails it; e.g. currPos (3, 2) with astrictPos (0, 1) tests (3, 3).
        // With both arrays empty the result is false.
        for (int i = 0; i < astrictPos.Length; i++)
        {
            Vector2 pos = astrictPos[i] + currPos;
            if (execute(pos))
            {
                return true;
            }
        }

        for (int i = 0; i < conditionPos.Length; i++)
        {
            Vector2 pos = conditionPos[i] + currPos;
            if (!execute(pos))
            {
                return true;
            }
        }
        return false;
    }

    public virtual void SetParent(Transform root)
    {
        if (localPos == null || localPos.Length <= 0)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.transform.SetParent(root);
        // Random.Range with ints excludes the max, so index falls in 0 to Length - 1.
        index = UnityEngine.Random.Range(0, localPos.Length);
        this.transform.localPosition = localPos[index];
    }
    public virtual void SetParent(Transform root,int index)
    {
        if (localPos == null || localPos.Length <= 0)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.transform.SetParent(root);
        // The caller must pass 0 to Length - 1, or the lookup below throws.
        this.index = index;
        this.transform.localPosition = localPos[index];
    }
}
