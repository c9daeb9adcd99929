/*
 * Pooled wrapper around a ParticleSystem on the same object. ActiveObj shows the object, plays the
 * effect and arms a check. When isAutoRecycle is set, Update returns the object to
 * ObjectPoolManager on the first frame the particles have stopped. Destroying it removes it from
 * the pool.
 */
using System;
using UnityEngine;
using Utility;

public class FxPoolObj : MonoBehaviour, IPoolObject
{
    ParticleSystem eft;
    Transform mTrans;

    bool mIsUse;

    int mPrefabHash;

    public void OnDestroy()
    {
        ObjectPoolManager.Instance.RomoveObj(this);
    }

    public bool isAutoRecycle = false;
    private bool isCheck = false;
    void Awake()
    {
        mTrans = transform;

        // Stays null when the object has no ParticleSystem; ActiveObj then logs a warning and does
        // not play anything.
        eft = GetComponent<ParticleSystem>();
	}
	
	void Update()
	{
	    if (!isAutoRecycle)
	        return;
        // Clearing isCheck after recycling makes the recycle happen once per activation.
        if (!isCheck)
            return;
	    if (eft != null && eft.isStopped)
	    {
	        ObjectPoolManager.Instance.Recycle(this);
            isCheck = false;
	    }
        
	}

    #region IPoolObject接口

    public string poolObjName
    {
        get;
        set;
    }

    public bool isUse
    {
        get { return mIsUse; }
        set { mIsUse = value; }
    }

    public int PrefabHash
    {
        get{
            return mPrefabHash;
        }
        set{
            mPrefabHash = value;
        }
    }

    /// <summary>
    /// Returns the transform cached in Awake; assignments are ignored.
    /// </summary>
    public Transform myTran { get { return mTrans; } set { } }

    public virtual void ResetData()
    {
        isUse = false;
    }

    public virtual void ActiveObj()
    {
        // Armed before the null check, so an object without particles still has its check flag
        // set.
        isCheck = true;
        myTran.gameObject.SetActive(true);
        if (eft == null)
	    {
            Debug.LogWarning("【Exception】 Fx Pool Obj should be a ParticleSystem. Break ActiveObj()");
	        return;
	    }

        if (eft != null)
	    {
	        eft.Play();
	    }

    }

    public virtual void DormancyObj()
    {
        
    }

    public virtual void DestroyObj()
    {
        
    }

    #endregion
}
