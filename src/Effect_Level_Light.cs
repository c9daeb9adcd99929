/// <summary>
/// Effect identifiers from Null (0) to Max (7), with six entries between.
/// </summary>
public enum Effect_Level_Light
{
	Null,

	eff_Symbol_Light,

	eff_Dust_Light,

	eff_light_tuowei,

	eff_light_tuowei_place,

	eff_Zhuan_C01_Lit,

	eff_Zhuan_C01_Lit_Range,

	Max
}
