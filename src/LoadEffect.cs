/*
 * Attaches a named effect under this object on Awake. The effect comes from the object pool when
 * the pool knows the name; otherwise its prefab is loaded through the asset manager. Both loads
 * finish in callbacks, and isDest, set in OnDestroy, makes a callback that arrives after
 * destruction do nothing.
 */
using UnityEngine;
using Utility;
using System;

public class LoadEffect : MonoBehaviour {
	public string effectName;
	bool isDest;

	void OnDestroy() {
		isDest = true;
	}

	void Awake() {
		if (ObjectPoolManager.Instance.Contains(effectName)) {
			ObjectPoolManager.Instance.Acquire(effectName, (obj) => {
				if (isDest)
					return;
				try {
					Transform eft = obj.myTran;
					if (eft == null) {
						Debug.LogError("这个特效有问题1" + effectName);
						return;
					}
					eft.localPosition = Vector3.zero;
					eft.localScale = Vector3.one;
				}
				catch (Exception e) {
					// Failures are logged with the stack trace rather than thrown out of the
					// callback.
					Debug.LogError("这个特效有问题2" + effectName + e.StackTrace);
				}
			}, transform);
		}
		else {
			SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(effectName + ".prefab", (obj, data) => {
				if (isDest)
					return;
				try {
					GameObject go = obj as GameObject;
					if (go == null) {
						Debug.LogError("这个特效有问题3" + effectName);
						return;
					}
					go.transform.parent = transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
					go.SetActive(true);
					go.name = effectName;
				}
				catch (Exception e) {
					Debug.LogError("这个特效有问题4" + effectName + e.StackTrace);
				}
			}, null);
		}
	}
}
