/// <summary>
/// Config records expose an integer ID through GetId.
/// </summary>
public interface IConfigData
{
	int GetId();
}
