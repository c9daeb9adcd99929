/// <summary>
/// Effect identifiers from Null (0) to Max (5), with four entries between.
/// </summary>
public enum Effect_Main
{
	Null,

	eff_welcome_dian,

	eff_welcome_door02,

	eff_welcome_fire02,

	eff_welcome_firefly,

	Max
}
