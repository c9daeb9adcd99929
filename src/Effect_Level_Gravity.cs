/// <summary>
/// Effect identifiers from Null (0) to Max (8), with seven entries between.
/// </summary>
public enum Effect_Level_Gravity
{
	Null,

	eff_Symbol_Gravity,

	eff_Dust_Gravity,

	eff_Gravity_qiu1,

	eff_Gravity_qiu2,

	eff_Gravity_star,

	eff_gravity_tuowei,

	eff_gravity_tuowei_place,

	Max
}
