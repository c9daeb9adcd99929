/*
 * Keeps a UISprite's name but swaps its atlas to the current language atlas on Awake and on every
 * ChangeLanguage event, then resizes the sprite pixel-perfect.
 */
using UnityEngine;
using Utility;

public class UILanguageSprite : MonoBehaviour {

	public string spriteName;

	private UISprite _sprite;
	void Awake() {
		_sprite = this.GetComponent<UISprite>();
        // The name set in the scene is captured once and reused with every atlas.
        this.spriteName = _sprite.spriteName;
        MakeSprite(null);
        Singleton<EventManager>.Instance.AddEventListener(EventID.ChangeLanguage, MakeSprite);
    }

	private void MakeSprite(params object[] obj) {
        _sprite.atlas = SingletonMonoBehaviour<GameMgr>.Instance.curLanguageAtlas;
        _sprite.spriteName = spriteName;
        _sprite.MakePixelPerfect();
    }
    void OnDestroy()
    {
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.ChangeLanguage, MakeSprite);
    }
}
