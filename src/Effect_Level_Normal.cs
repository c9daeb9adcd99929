/// <summary>
/// Effect identifiers from Null (0) to Max (7), with six entries between.
/// </summary>
public enum Effect_Level_Normal
{
	Null,

	eff_BG_A_01_Sun,

	eff_Leaf,
	
	eff_Symbol_Normal,
	
	eff_Dust_Normal,

	eff_normal_tuowei,

	eff_normal_tuowei_place,

	Max
}
