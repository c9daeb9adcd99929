/// <summary>
/// Two sound categories: BGM (0) and Effect (1).
/// </summary>
public enum SoundType
{
	BGM,

	Effect
}
