using System;
using UnityEngine;
using Utility;

/// <summary>
/// The language choice of the settings frame; the chosen language is kept in the settings, its
/// font and atlas are loaded, and every language label refreshes through EventID.ChangeLanguage.
/// </summary>
public class LanguageSetUI : MonoBehaviour
{
    public void OnOpen()
    {
        gameObject.SetActive(true);
        Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(Close);
    }

    public void OnClickClose()
    {
        Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
        Close();
    }

    void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// languageName is a LanguageSetting name, as the language buttons send it.
    /// </summary>
    public void ChangeLanguage(string languageName)
    {
        GameSaveManager.Instance.localSettingData.languageSet = (LanguageSetting)Enum.Parse(typeof(LanguageSetting), languageName);
        GameSaveManager.Instance.SaveSetting();
        // The labels refresh once the language's font and atlas are loaded.
        Singleton<RTDataManager>.Instance.LoadLanguageAssets(() => Singleton<EventManager>.Instance.DispatchEvent(EventID.ChangeLanguage));
        OnClickClose();
    }
}
