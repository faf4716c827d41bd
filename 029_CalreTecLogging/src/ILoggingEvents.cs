namespace CalreTec.Logging
{
    public interface ILoggingEvents
    {
        /// <summary>
        /// Returns the event id plus the component's base.
        /// </summary>
        int Get(int eventId);
    }

    /// <summary>
    /// The events of the component T, for injection by type.
    /// </summary>
    public interface ILoggingEvents<T> : ILoggingEvents
    {
    }
}
