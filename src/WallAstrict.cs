using System;
using UnityEngine;

/// <summary>
/// 添加限制，不能与其相交
/// </summary>
public class WallAstrict: WallDecorate {
    /// <summary>
    /// Not read by this class; the placement logic below uses the inherited localPos. Not
    /// serialized, so the inherited astrictPos keeps the restriction data under that name.
    /// </summary>
    [NonSerialized]
    public Vector3[] astrictPos;

    /// <summary>
    /// Hides instead of placing when there are no candidate positions. Because this does not
    /// override, a call through a WallDecorate reference runs the base method instead.
    /// </summary>
    public void SetParent(Transform root)
    {
        if (localPos == null || localPos.Length <= 0)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.transform.SetParent(root);
        // The chosen slot is not stored in index, unlike the base method.
        this.transform.localPosition = localPos[UnityEngine.Random.Range(0, localPos.Length)];
    }
}
