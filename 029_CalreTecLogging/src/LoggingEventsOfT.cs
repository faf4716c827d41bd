/*
 * Gets its event source for typeof(T) from the factory once, at construction, and forwards each
 * Get call to it.
 */
namespace CalreTec.Logging
{
    public class LoggingEvents<T> : ILoggingEvents<T>, ILoggingEvents
    {
        private readonly ILoggingEvents _logger;

        public LoggingEvents(ILoggingEventsFactory factory)
        {
            _logger = factory.CreateLogger(typeof(T));
        }

        public int Get(int eventId)
        {
            return _logger.Get(eventId);
        }
    }
}
