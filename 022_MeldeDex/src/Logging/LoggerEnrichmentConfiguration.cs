using Serilog;
using Serilog.Configuration;

namespace MeldeDex.Logging
{
    /// <summary>
    /// Registers the method enricher that supplies the {Method} property used in the log output
    /// templates.
    /// </summary>
    static class LoggerEnrichmentConfiguration
    {
        /// <summary>
        /// Method enricher with method and type level information
        /// </summary>
        /// <param name="enrichmentConfiguration"></param>
        /// <returns></returns>
        public static LoggerConfiguration WithMethod(this Serilog.Configuration.LoggerEnrichmentConfiguration enrichmentConfiguration)
        {
            // The enricher is created through its parameterless constructor.
            return enrichmentConfiguration.With<MeldeDex.Logging.MethodEnricher>();
        }

        /// <summary>
        /// Adds a property whose value is read anew for every event.
        /// </summary>
        public static LoggerConfiguration WithDynamicProperty(this Serilog.Configuration.LoggerEnrichmentConfiguration enrichmentConfiguration, string name, System.Func<object> value)
        {
            return enrichmentConfiguration.With(new DynamicPropertyEnricher(name, value));
        }

    }
}
