/// <summary>
/// Reward kinds: Gold, Stamina, Skin, Tip and Other, valued 0 to 4.
/// </summary>
public enum RewardItem
{
	Gold,
	
	Stamina,
	
	Skin,
	
	Tip,
	
	Other
}
