/*
 * Maps a type to a numeric event-id range. The constructor looks up the type's base in the
 * factory's static dictionary, and Get adds an action or error code to that base. Action codes
 * start above 1000 and error codes above 4000.
 */
using System;

namespace CalreTec.Logging
{
    public class LoggingEvents : ILoggingEvents
    {
        private int EventsBase { get; }
        private const int ActionsBase = 1000;
        public const int ListItems = ActionsBase + 1;
        public const int GetItem = ActionsBase + 2;


        public const int CreateItem = ActionsBase + 3;
        public const int UpdatingItem = ActionsBase + 4;
        /// <summary>
        /// Same value as UpdatingItem, 1004. ItemDeleted and DeletingItem likewise both equal 1005.
        /// </summary>
        public const int ItemUpdated = ActionsBase + 4;
        public const int DeletingItem = ActionsBase + 5;
        public const int ItemDeleted = ActionsBase + 5;

        public const int Autocomplete = ActionsBase + 6;

        private const int ErrorsBase = 4000;
        public const int Notfound = ErrorsBase + 1;
        public const int BadUserName = ErrorsBase + 2;
        public const int BadPageNumber = ErrorsBase + 3;

        public const int BadCount = ErrorsBase + 4;
        public const int BadSearchTerm = ErrorsBase + 5;
        public const int BadModel = ErrorsBase + 6;
        public const int BadSerialNumber = ErrorsBase + 7;

        public const int BadUserId = ErrorsBase + 8;
        public const int AlreadyExists = ErrorsBase + 9;
        public const int OperationFailed = ErrorsBase + 10;
        public const int BadArgument = ErrorsBase + 11;
        public const int ConnectionWithTheServerLost = ErrorsBase + 12;
        public const int BadGateway = ErrorsBase + 13;

        public LoggingEvents(Type t)
        {
            // Configure must run first, because with no dictionary set, LoggerEventBases is null
            // and this lookup throws NullReferenceException.
            if (!LoggingEventsFactory.LoggerEventBases.ContainsKey(t))
            {
                throw new ArgumentException("Wrong event type.", nameof(t));
            }
            EventsBase = LoggingEventsFactory.LoggerEventBases[t];
        }

        public int Get(int eventId)
        {
            // For example, a base of 20000 with GetItem (1002) gives 21002.
            return EventsBase + eventId;
        }
    }
}
