using System;
using Serilog.Core;
using Serilog.Events;

namespace MeldeDex.Logging
{
    /// <summary>
    /// Adds a named property to each event, with the value its function gives at that moment.
    /// </summary>
    public class DynamicPropertyEnricher : ILogEventEnricher
    {
        private readonly string _name;
        private readonly Func<object> _value;

        public DynamicPropertyEnricher(string name, Func<object> value)
        {
            _name = name;
            _value = value;
        }

        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            logEvent.AddOrUpdateProperty(propertyFactory.CreateProperty(_name, _value()));
        }
    }
}
