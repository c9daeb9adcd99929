/*
 * Loads targetName with a .png suffix on Awake and shows it in a UITexture sized to width and
 * height, adding the component if it is missing.
 */
using UnityEngine;
using Utility;

public class LoadUITexture : MonoBehaviour {

	public string targetName;
	public int width;
	public int height;

	void Awake() {
		ExcuteLoad();
	}

	void Start() {

	}

	public void ExcuteLoad() {
		AssetsManagerFor5.Instance.AddAssetTask(targetName + ".png", (o, userData) => {
			UITexture ut = Helper.AddOrGetComponent<UITexture>(gameObject);
			ut.mainTexture = (Texture)o;
			ut.width = width;
			ut.height = height;
		}, null);
	}
}
