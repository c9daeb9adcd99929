/// <summary>
/// Effect identifiers bracketed by the Null (0) and Max (5) sentinels.
/// </summary>
public enum Effect_Level_Balance
{
	Null,

	eff_balance_tuowei,

	eff_balance_tuowei_place,

	eff_Symbol_Balance,

	eff_Dust_Balance,

	Max
}
