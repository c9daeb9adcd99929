/*
 * A pool entry whose transform is always its own and which deregisters from ObjectPoolManager when
 * destroyed.
 */
using Excel2Json;
using UnityEngine;
using Utility;

public class PartPool : SimplePoolObj
{
    /// <summary>
    /// Reads always return this object's transform; writes are passed to the base setter.
    /// </summary>
    public override Transform myTran
    {
        get
        {
            return transform;
        }
        set
        {
            base.myTran = value;
        }
    }
    public void OnDestroy()
    {
        Singleton<ObjectPoolManager>.Instance.RomoveObj(this);
    }
}
