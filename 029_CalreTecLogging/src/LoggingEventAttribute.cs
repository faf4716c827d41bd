/*
 * Class-only attribute carrying an integer event base that is fixed when the attribute is applied.
 */
using System;
namespace CalreTec.Logging
{
    [AttributeUsage(AttributeTargets.Class)]
    public class LoggingEventAttribute : System.Attribute
    {
        public int Base { get; }

        public LoggingEventAttribute(int loggingEventBase)
        {
            Base = loggingEventBase;
        }
    }
}
