/*
 * Loads a UITexture named textureOrigName plus the current language's suffix plus .png on Awake
 * and on each language change. For example, logo and _x give logo_x.png. The load is skipped when
 * the shown texture's name already ends with the suffix.
 */
using UnityEngine;
using Utility;

public class UILanguageTexture : MonoBehaviour {
	public string textureOrigName;
	public bool processSize;
	public int width;
	public int height;

	private UITexture _texture;
	private bool isDest;
	void Awake() {
		_texture = this.GetComponent<UITexture>();
		MakeTexture(null);
		Singleton<EventManager>.Instance.AddEventListener(EventID.ChangeLanguage, MakeTexture);
	}

	private void MakeTexture(params object[] obj) {
		string texfix = SingletonMonoBehaviour<GameMgr>.Instance.languageSetting.GetSettingInfo(GameSaveManager.Instance.localSettingData.languageSet).textureSuffix;
		if (_texture.mainTexture == null || !_texture.mainTexture.name.EndsWith(texfix)) {
			LoadTexture(texfix);
		}
	}

	private void LoadTexture(string end) {
		// The texture stays hidden until the asynchronous load finishes. isDest stops the callback
		// from touching a component that has been destroyed.
		_texture.enabled = false;
		SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(textureOrigName + end + ".png" ,delegate(Object o, object userData){
			if (isDest) {
				return;
			}
			_texture.mainTexture = (Texture)o;
			// When processSize is set, the fixed width and height are applied before
			// MakePixelPerfect runs.
			if (processSize) {
				_texture.width = width;
				_texture.height = height;
			}
			_texture.enabled = true;
			_texture.MakePixelPerfect();
		}, null);
	}

	void OnDestroy() {
		isDest = true;
		Singleton<EventManager>.Instance.RemoveEventListener(EventID.ChangeLanguage, MakeTexture);
	}
}
