namespace AnimationOrTween
{
	/// <summary>
	/// Determines what will happen to the game object after the tween has finished playing.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction: -1 disables after reverse, 1 after forward, 0 never.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
