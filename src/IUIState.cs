/// <summary>
/// UI state contract: open and hidden callbacks, plus a Switch that takes an open flag.
/// </summary>
public interface IUIState
{
	void OnOpen();
	
	void OnHided();
	
	void Switch(bool isOpen);
}
