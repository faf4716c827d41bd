/*
 * Contract for configuring event-id bases per type and creating event sources from them.
 */
using System;
using System.Collections.Generic;

namespace CalreTec.Logging
{
    public interface ILoggingEventsFactory
    {
        ILoggingEvents CreateLogger(Type t);
        void Configure(Dictionary<Type, int> loggerEventBases);
    }
}
