namespace Utility
{
    /// <summary>
    /// UILayer
    /// </summary>
    public enum UILayer
    {
        /// <summary>
        /// UI.
        /// </summary>
        UI = 0,
        /// <summary>
        /// UI top most.
        /// </summary>
        UITopMost = 1,
        /// <summary>
        /// UI guide.
        /// </summary>
        UIGuide = 2,

    }
}
