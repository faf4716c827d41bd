namespace CalreTec.Logging
{
    public interface ILoggingEvents
    {
        /// <summary>
        /// Returns the event id plus the component's base.
        /// </summary>
        int Get(int eventId);
    }
}
