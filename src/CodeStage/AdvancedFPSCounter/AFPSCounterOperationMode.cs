namespace CodeStage.AdvancedFPSCounter
{
	/// <summary>
	/// Determines how counter should work.
	/// </summary>
	public enum AFPSCounterOperationMode : byte
	{
		/// <summary>
		/// Counter disabled.
		/// </summary>
		Disabled,
		/// <summary>
		/// Counter all the time, but less updates, less visual options, no peak FPS. Used mostly for mobile devices to avoid GC.Alloc every Update().
		/// </summary>
		Background,
		/// <summary>
		/// The best of all.
		/// </summary>
		Normal
	}
}
