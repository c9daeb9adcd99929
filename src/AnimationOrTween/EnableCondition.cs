namespace AnimationOrTween
{
	/// <summary>
	/// Different ways of handling the enabling of game objects before a tween begins playing.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is 0, the default for an unset condition.
		/// </summary>
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}
}
