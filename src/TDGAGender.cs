/// <summary>
/// Gender codes in declaration order: UNKNOW 0, MALE 1 and FEMALE 2.
/// </summary>
public enum TDGAGender
{
	UNKNOW,

	MALE,
	
	FEMALE
}
