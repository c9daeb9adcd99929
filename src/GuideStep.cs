/// <summary>
/// Guide step identifiers valued 0 to 8; End is 7 and EditorLevel follows it at 8.
/// </summary>
public enum GuideStep
{
	Tutorial_dy_001,

	Level_Normal_001,

	Tutorial_Shu_002,

	Tutorial_Shu_005,

	Light_Tutorial01,

	dy_Balance_Tutorial01,

	Gravity_dy_001,

	End,

	EditorLevel
}
