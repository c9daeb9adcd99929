/*
 * Editor-created asset listing font, texture and name settings for each language.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(menuName = "LanguageSettimngConfig/LanguageSettimng", fileName = "LanguageSettimng")]
public class LanguageSettimngConfig : ScriptableObject {
	public List<SettingInfo> settingInfo = new List<SettingInfo>();

	/// <summary>
	/// A linear scan returns the first entry for the language, so later duplicates are ignored; the
	/// result is null when none match.
	/// </summary>
	public SettingInfo GetSettingInfo(LanguageSetting languageType) {
		for (int idx = 0; idx < settingInfo.Count; idx++) {
			if (settingInfo[idx].languageType == languageType)
				return settingInfo[idx];
		}
		return null;
	}
	[Serializable]
	public class SettingInfo {
		public LanguageSetting languageType;
		public string fontName;
		public string textrueName;
		public string languageName;
		public string textureSuffix;
	}
}
