/// <summary>
/// Effect identifiers from Null (0) to Max (11), with ten entries between.
/// </summary>
public enum Effect_Level_Sleep
{
	Null,

	eff_Bubble,

	eff_Bubble_bao,

	eff_Bubble_loop,

	eff_Candle,

	eff_CatEyes,

	eff_Symbol_Sleep,

	eff_Dust_Sleep,

	eff_Glowworm,

	eff_sleep_tuowei,

	eff_sleep_tuowei_place,

	Max
}
