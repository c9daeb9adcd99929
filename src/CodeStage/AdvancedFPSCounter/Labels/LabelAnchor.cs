namespace CodeStage.AdvancedFPSCounter.Labels
{
	/// <summary>
	/// Edges of the screen to anchor counter on.
	/// </summary>
	public enum LabelAnchor : byte
	{
		/// <summary>
		/// Anchors Label at Screen.UpperLeft point
		/// </summary>
		UpperLeft,
		/// <summary>
		/// Anchors Label at Screen.UpperRight point
		/// </summary>
		UpperRight,
		/// <summary>
		/// Anchors Label at Screen.LowerLeft point
		/// </summary>
		LowerLeft,
		/// <summary>
		/// Anchors Label at Screen.LowerRight point
		/// </summary>
		LowerRight
	}
}
