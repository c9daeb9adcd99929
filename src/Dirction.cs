/// <summary>
/// Four directions, UP, Down, Left and Right, valued 0 to 3.
/// </summary>
public enum Dirction
{
	UP,
	
	Down,
	
	Left,
	
	Right
}
