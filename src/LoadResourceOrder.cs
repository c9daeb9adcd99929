/*
 * Loads one asset by name on Start and applies it according to _type. An effect is parented and
 * placed, a sprite goes on a SpriteRenderer, and anything else becomes this object's UITexture.
 */
using UnityEngine;
using Utility;
using System;

public class LoadResourceOrder : MonoBehaviour {

	public string targetName;
	public Vector3 postion;
	public Vector3 angle;
	public Vector3 scale;

	public Transform parent;

	public enum TargetType {
		Sprite,
		UITexture,
		Effect,
	}
	public TargetType _type;
	void Start() {
		ExcuteLoad();
	}

	public void ExcuteLoad() {
		AssetsManagerFor5.Instance.AddAssetTask(targetName, (UnityEngine.Object o, object userData) => {
			if (_type == TargetType.Effect) {
				GameObject go = (GameObject)o;
				if (parent != null)
					go.transform.parent = parent;
				else
					go.transform.parent = transform;
				// Position and rotation are set in world space, while scale is local to the new
				// parent.
				go.transform.position = postion;
				go.transform.eulerAngles = angle;
				go.transform.localScale = scale;
			}else if (_type == TargetType.Sprite) {
				Helper.AddOrGetComponent<SpriteRenderer>(gameObject).sprite = (Sprite)o;
				CorrectSpriteSize correctSize;
				// Size correction runs only after the new sprite is assigned.
				if ((correctSize = GetComponent<CorrectSpriteSize>()) != null) {
					correctSize.ExuteCorrect();
				}
			} else {
				transform.GetComponent<UITexture>().mainTexture = (Texture)o;
			}
		}, null);
	}
}
