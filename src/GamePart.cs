/// <summary>
/// Game sections valued in declaration order from Null (0) to EditorLevel (7).
/// </summary>
public enum GamePart
{
	Null,
	
	MainScene,
	
	NormalLevel,
	
	SleepLevel,
	
	LightLevel,
	
	BalanceLevel,
	
	GravityLevel,
	
	EditorLevel
}
