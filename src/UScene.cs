/// <summary>
/// Scene identifiers: Null 0, Main 1 and Card_Speed 2.
/// </summary>
public enum UScene
{
	Null,
	
	Main,
	
	Card_Speed,
}
