/// <summary>
/// Effect identifiers from Null (0) to Max (14), so Max counts every member before it.
/// </summary>
public enum Effect_Level_Common
{
	Null,

	eff_Circle,

	eff_Click,

	eff_Key,

	eff_Cloud,

	eff_Collapse,

	eff_Common_Click_Effective,

	eff_Common_Click_invalid,

	eff_Door_A_01,

	eff_Follow,

	eff_Key_door,

	eff_Key_Loop,

	eff_tongguan01,

	eff_tongguan02,

	Max
}
