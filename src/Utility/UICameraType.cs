namespace Utility
{
    /// <summary>
    /// UI camera type.
    /// </summary>
    public enum UICameraType
    {
        /// <summary>
        /// Normal.
        /// </summary>
        Normal,
        /// <summary>
        /// Tops most.
        /// </summary>
        TopMost,
        /// <summary>
        /// UI guide.
        /// </summary>
        UIGuide,

    }
}
