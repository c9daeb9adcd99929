/// <summary>
/// Four effect categories: Scene, Skill, UI and Other, valued 0 to 3.
/// </summary>
public enum EffetctType
{
	Scene,
	
	Skill,
	
	UI,
	
	Other
}
