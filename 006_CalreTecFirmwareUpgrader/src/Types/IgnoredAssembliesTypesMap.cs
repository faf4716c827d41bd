/*
 * Provides a fixed read-only map of assembly file names, each mapped to itself, built once by the
 * static constructor.
 */
namespace CalreTec.FirmwareUpgrader.Types
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public static class IgnoredAssembliesTypesMap
    {
        public static IReadOnlyDictionary<string, string> IgnoredAssembliesTypesDict;

        static IgnoredAssembliesTypesMap()
        {
            IDictionary<string, string> ignoredAssembliesTypesDict = new Dictionary<string, string>()
            {
              { "CalreTec.IO.Ports.dll", "CalreTec.IO.Ports.dll" },
              { "CalreTec.DeviceDetector.dll", "CalreTec.DeviceDetector.dll" },
              { "CalreTec.IO.Ports.AiOBleRaw.dll", "CalreTec.IO.Ports.AiOBleRaw.dll" },
              // WPF controls only: no catalogue parts, and its types load only where WPF is installed.
              { "CalreTec.WPF.dll", "CalreTec.WPF.dll" }
            };

            // The wrapper blocks changes through the published dictionary. Lookups use the default
            // string comparer, so keys match case-sensitively: "calretec.wpf.dll" is not found.
            IgnoredAssembliesTypesDict = new ReadOnlyDictionary<string, string>(ignoredAssembliesTypesDict);
        }
    }
}
