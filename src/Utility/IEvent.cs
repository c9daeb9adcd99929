namespace Utility
{
    /// <summary>
    /// Iterface event.
    /// </summary>
    public interface IEvent
    {

        /// <summary>
        /// Gets the event identifier.
        /// </summary>
        /// <value>The event identifier.</value>
        int eventId { get; }

    }
}
