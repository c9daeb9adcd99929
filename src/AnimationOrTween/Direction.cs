namespace AnimationOrTween
{
	/// <summary>
	/// Direction to play the tween in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Using -1, 0 and 1 lets the sign alone give the direction; Toggle is 0 and the default.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
