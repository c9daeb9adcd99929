/// <summary>
/// Callbacks for the player entering and leaving a cube.
/// </summary>
public interface IColliderAble
{
	void OnPlayerEnterCube();
	
	void OnPlayerLeaveCube();
}
