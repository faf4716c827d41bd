/*
 * The dictionary is static, so Configure on any instance sets the bases seen by every
 * LoggingEvents created afterwards. It stores the given reference, so later edits to that
 * dictionary are visible too.
 */
using System;
using System.Collections.Generic;

namespace CalreTec.Logging
{
    public class LoggingEventsFactory : ILoggingEventsFactory
    {
        public static Dictionary<Type, int> LoggerEventBases { get; private set; }
        public ILoggingEvents CreateLogger(Type t)
        {
            return new LoggingEvents(t);
        }

        public void Configure(Dictionary<Type, int> loggersEventsDictionary)
        {
            LoggerEventBases = loggersEventsDictionary;
        }
    }
}
