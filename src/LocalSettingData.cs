using System;

/// <summary>
/// 本机设置存档：玩家GUID、音乐音效开关、语言
/// </summary>
[Serializable]
public class LocalSettingData
{
    /// <summary>
    /// "None" until the server gives the player a GUID at login.
    /// </summary>
    public string playerGUID = "None";
    public bool MusicOpen = true;
    public bool SoundOpen = true;
    public LanguageSetting languageSet;
}
