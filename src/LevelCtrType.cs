/// <summary>
/// Level controller kinds: NormalLevel 0, GuideLevel 1 and EditorLevel 2.
/// </summary>
public enum LevelCtrType
{
	NormalLevel,
	
	GuideLevel,
	
	EditorLevel
}
