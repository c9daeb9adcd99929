/// <summary>
/// Five sorting-layer names valued 0 to 4, with Scene first and Effect last.
/// </summary>
public enum SortingLayers
{
	Scene,
	
	Monster,
	
	Player,
	
	FrontScene,
	
	Effect
}
