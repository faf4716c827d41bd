/*
 * Produces IProgramConfiguration objects by XML deserialization of ProgramConfiguration, always
 * passing the shared ExtraTypes list so types from loaded catalogs can be read. Each route (file,
 * bytes, full clone and read-only clone) ends in InjectLogs, because element loggers are excluded
 * from XML and must come from the injected ILoggerFactory. The injected-object dictionaries are
 * excluded too, so the clone routes copy their entries by reference. Loading from a file first
 * sets the static ProgramConfiguration.ConfigurationFilePath, which is read while relative inputs
 * resolve.
 */
using System;
using System.Linq;
using CalreTec.Exceptions;
using CalreTec.Serialization;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Configuration.Configuration
{
    public class ProgramConfigurationFactory : IProgramConfigurationFactory
    {
        private readonly ILoggerFactory _loggerFactory;

        public ProgramConfigurationFactory(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;

        }
        /// <summary>
        /// Blank or whitespace names are rejected before any state changes. Any later failure,
        /// deserialization and logger setup included, surfaces as BadConfigFileException with the
        /// cause as its inner exception.
        /// </summary>
        public IProgramConfiguration Load(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentNullException("File cannot be null: " + fileName, nameof(fileName));

            IProgramConfiguration config;
            try
            {
                // Set before deserialization, so relative inputs resolve against this file's
                // folder while the file is read.
                ProgramConfiguration.ConfigurationFilePath = fileName;
                config = SerializerHelper.XmlLoad(Environment.ExpandEnvironmentVariables(fileName), typeof(ProgramConfiguration), ProgramConfiguration.ExtraTypes.ToArray(), (sender, args) =>
                {
                }) as IProgramConfiguration;
                // If the root doesn't cast to IProgramConfiguration the result is null, so
                // InjectLogs throws and that failure is wrapped like any other.
                InjectLogs(config);
            }
            catch (Exception e)
            {
                var msg = $"Load configuration failded";
                throw new BadConfigFileException(msg, e);
            }

            return config;
        }

        /// <summary>
        /// This overload leaves ConfigurationFilePath as it was, so relative string inputs resolve
        /// against the last path set. XmlSerializer's InvalidOperationException for bad data
        /// propagates unwrapped.
        /// </summary>
        public IProgramConfiguration Load(byte[] data)
        {
            var serializer = new XmlSerializer(typeof(ProgramConfiguration), ProgramConfiguration.ExtraTypes.ToArray());
            IProgramConfiguration ret;
            using (Stream stream = new MemoryStream(data))
            {
                ret = serializer.Deserialize(stream) as IProgramConfiguration;
            }

            InjectLogs(ret);
            return ret;
        }

        /// <summary>
        /// Round-trips through XML using the runtime type, so only serialized members survive. The
        /// injected-object entries are then re-added as the same references; Add relies on the
        /// fresh dictionaries being empty, as the ProgramConfiguration constructor leaves them.
        /// </summary>
        public IProgramConfiguration DeepClone(IProgramConfiguration configuration)
        {
            using (var memStream = new MemoryStream())
            {
                var bf = new XmlSerializer(configuration.GetType(), ProgramConfiguration.ExtraTypes.ToArray());

                bf.Serialize(memStream, configuration);

                // Rewinds after writing; otherwise Deserialize would start at the end of the
                // stream.
                memStream.Position = 0;

                var @new = bf.Deserialize(memStream) as IProgramConfiguration;
                foreach (var p in configuration.SequentiallyInjectedObjects)
                {
                    @new.SequentiallyInjectedObjects.Add(p.Key, p.Value);
                }
                foreach (var p in configuration.ParallelyInjectedObjects)
                {
                    @new.ParallelyInjectedObjects.Add(p.Key, p.Value);
                }

                InjectLogs(@new);

                return @new;
            }
        }


        /// <summary>
        /// Skips serialization. It always returns a new ProgramConfiguration whose dictionary
        /// entries are shared with the source and whose elements are each replaced, in order, by
        /// their own read-only clone.
        /// </summary>
        public IProgramConfiguration CloneForReadOnlyOperations(IProgramConfiguration configuration)
        {
          var @new= new ProgramConfiguration();


            foreach (var injectedObject in configuration.SequentiallyInjectedObjects)
                @new.SequentiallyInjectedObjects.Add(injectedObject.Key, injectedObject.Value);
            foreach (var injectedObject in configuration.ParallelyInjectedObjects)
                @new.ParallelyInjectedObjects.Add(injectedObject.Key, injectedObject.Value);


            foreach (ProgramElement programElement in configuration.ProgramElements)
            {
                var programElementReplacement = programElement.CloneForReadOnlyOperations();
                @new.ProgramElements.Add(programElementReplacement);
            }

            InjectLogs(@new);
            return @new;

        }


        /// <summary>
        /// Gives each element an ILogger&lt;ProgramElement&gt; and each action a logger categorized
        /// by its runtime type. A null configuration throws here.
        /// </summary>
        private void InjectLogs(IProgramConfiguration configruation)
        {
             foreach (ProgramElement programElement in configruation.ProgramElements)
            {
                programElement.Logger = _loggerFactory.CreateLogger<ProgramElement>();
                foreach (var action in programElement.Actions)
                    action.Logger = _loggerFactory.CreateLogger(action.GetType());

            }

        }

    }
}
