/*
 * Minimal IPoolObject for pooled MonoBehaviours: it caches its Transform in Awake and keeps the
 * in-use flag and prefab hash as plain fields, leaving the lifecycle hooks empty for subclasses to
 * override.
 */
using UnityEngine;
using Utility;

public class SimplePoolObj : MonoBehaviour, IPoolObject {
	private Transform mTrans = null;
	private bool mIsUse = false;
	private int mPrefabHash = 0;



	void Awake() {
		mTrans = this.transform;
	}


	#region IPoolObject implementation
	public virtual string poolObjName { get; set; }

	public virtual bool isUse {
		get { return  mIsUse; }
		set { mIsUse = value; }
	}

	public virtual  int PrefabHash{ 
		get { return mPrefabHash; }
		set { mPrefabHash = value; } 
	}

	/// <summary>
	/// Returns null until Awake has run; assigning it throws NotImplementedException.
	/// </summary>
	public virtual  Transform myTran {
		get { return mTrans; }
		set { throw new System.NotImplementedException (); }
	}

	public virtual void ResetData() {}

	public virtual void ActiveObj() {}

	public virtual void DormancyObj() {}

	public virtual void DestroyObj() {}
	#endregion
}
