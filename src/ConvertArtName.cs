/*
 * Maps a level type to the letter-suffixed sprite and texture names used by the UI.
 */
using UnityEngine;

public class ConvertArtName {

	public enum ArtNameType {
		BlockSpr,
		Icon_Sign_Main,
		Icon_Sign_Level,
		Tex_Stage_BG,
		OneLevel_BG,
		Empty_Star_Icon,
		EditorSpce_LevelType,
	}

	/// <summary>
	/// Gives the same names that GetBlockSprName returns for BlockSpr, but takes the level type
	/// directly.
	/// </summary>
	public static string EditorSpceLevelType(GlobalConfig.LevelType levelType) {
		switch (levelType) {
			case GlobalConfig.LevelType.Balance:
				return "Icon_D";
			case GlobalConfig.LevelType.Gravity:
				return "Icon_E";
			case GlobalConfig.LevelType.Light:
				return "Icon_B";
			case GlobalConfig.LevelType.Sleep:
				return "Icon_C";
			case GlobalConfig.LevelType.Normal:
				return "Icon_A";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// A stageId of -1 reads the running level's type; any other value is cast straight to the
	/// level type. The type picks a letter and iconTyp picks the prefix, so Light with Tex_Stage_BG
	/// gives Bg_Paper_Stage_B. An unmapped type logs an error and returns an empty string.
	/// </summary>
	public static string GetBlockSprName(ArtNameType iconTyp, int stageId = -1) {
		GlobalConfig.LevelType levelType;
		if (stageId == -1)
			levelType = LevelLifeTime.Instance.levelCtrl.LevelData.LevelType;
		else
			levelType = (GlobalConfig.LevelType)stageId;

		string suffix;
		switch (levelType) {
			case GlobalConfig.LevelType.Normal:
				suffix = "A";
				break;
			case GlobalConfig.LevelType.Light:
				suffix = "B";
				break;
			case GlobalConfig.LevelType.Sleep:
				suffix = "C";
				break;
			case GlobalConfig.LevelType.Balance:
				suffix = "D";
				break;
			case GlobalConfig.LevelType.Gravity:
				suffix = "E";
				break;
			default:
				Debug.LogError("Stage ID is error: " + levelType);
				return string.Empty;
		}

		switch (iconTyp) {
			case ArtNameType.BlockSpr:
				return "Icon_" + suffix;
			case ArtNameType.Icon_Sign_Level:
				return "Icon_Sign_Level_" + suffix;
			case ArtNameType.Icon_Sign_Main:
				return "Icon_Sign_Main_" + suffix;
			case ArtNameType.Tex_Stage_BG:
				return "Bg_Paper_Stage_" + suffix;
			case ArtNameType.OneLevel_BG:
				// This name ends in an underscore, left for the caller to complete.
				return "Btn_Stage_btn_" + suffix + "_";
			case ArtNameType.Empty_Star_Icon:
				return "Icon_Star_Emp_" + suffix;
			default:
				return string.Empty;
		}
	}
}
