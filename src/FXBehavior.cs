/*
 * Base class for pooled visual effects that ObjectPoolManager hands out and recycles. It stores
 * the pool bookkeeping: the in-use flag, the pool name and the prefab hash. It also provides empty
 * virtual lifecycle hooks for subclasses. On destruction it removes itself from the pool and then
 * calls DestroySelf so a subclass can stop its own timers or coroutines.
 */
using UnityEngine;
using Utility;

public class FXBehavior : MonoBehaviour, IPoolObject
{
    private bool _isUse;

    public bool isUse
    {
        get{
            return _isUse;
        }
        set{
            _isUse = value;
        }
    }

    private Transform _myTran;
    public Transform myTran
    {
        get
        {
            return transform;
        }
        // Assignments are ignored; the getter always returns the component's own transform.
        set{}
    }

    private string _poolObjName;
    public string poolObjName
    {
        get;
        set;
    }

    private int _prefabHash;
    int IPoolObject.PrefabHash
    {
        get
        {
            return _prefabHash;
        }
        set
        {
            _prefabHash = value;
        }
    }

    public virtual void ActiveObj()
    {
        
    }

    public virtual void DestroyObj()
    {
        
    }

    public virtual void DormancyObj()
    {
        
    }

    public virtual void ResetData()
    {
        
    }

    void OnDestroy()
    {
        // Unregistering first keeps the pool from handing out this destroyed object again.
        ObjectPoolManager.Instance.RomoveObj(this);
        DestroySelf();
    }

    public virtual void DestroySelf()
    {
        
    }
}
