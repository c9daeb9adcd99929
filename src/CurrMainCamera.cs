/*
 * Publishes this object's Camera both statically and per instance, refreshed each time the
 * component is enabled.
 */
using UnityEngine;
using Utility;

public class CurrMainCamera : SingletonMonoBehaviour<CurrMainCamera>
{
	public static Camera mainCamera;
	Camera myCame;
	public Camera came {
		get { return myCame; } 
	}
	public void OnEnable(){		
		myCame = GetComponent<Camera> ();
		mainCamera = myCame;
	}
}
