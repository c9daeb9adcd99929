namespace Utility
{
    /// <summary>
    /// Panel open type.
    /// </summary>
    public enum PanelOpenType
    {
        /// <summary>
        /// Stands the alone.
        /// </summary>
        StandAlone,
        /// <summary>
        /// Pops up.
        /// </summary>
        PopUp,
        /// <summary>
        /// Tops most.
        /// </summary>
        TopMost,
        /// <summary>
        /// Opens the guide.
        /// </summary>
        OpenGuide,
        /// <summary>
        /// Opens the invisible.
        /// </summary>
        OpenInvisible,
        /// <summary>
        /// Count.
        /// </summary>
        Count,
        /// <summary>
        /// Invalid.
        /// </summary>
        Invalid

    }
}
