namespace Utility
{
    /// <summary>
    /// Panel hide type.
    /// </summary>
    public enum PanelHideType
    {
        /// <summary>
        /// Hide.
        /// </summary>
        Hide,
        /// <summary>
        /// Destroy.
        /// </summary>
        Destroy,
        /// <summary>
        /// Delay destroy.
        /// </summary>
        DelayDestroy

    }
}
