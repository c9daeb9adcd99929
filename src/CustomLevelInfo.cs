/// <summary>
/// Plain value holding a level's name, story text and level type.
/// </summary>
public struct CustomLevelInfo
{
	public string levelName;
	
	public string levelStory;
	
	public GlobalConfig.LevelType levelTyp;
}
