using System.Collections.Generic;

namespace CalreTec.ApplicationInfo
{
    /// <summary>
    /// The kinds of files the firmware updater writes.
    /// </summary>
    public enum CalreTecFileExtension
    {
        /// <summary>A configuration file.</summary>
        Json,
        /// <summary>A package file (zipped configuration and components).</summary>
        Zip
    }

    /// <summary>
    /// A file kind's extension (with the leading dot) and the file name shown for it.
    /// </summary>
    public class CalreTecFileExtensionInfo
    {
        public CalreTecFileExtensionInfo(string extension, string displayString)
        {
            Extension = extension;
            DisplayString = displayString;
        }

        public string Extension { get; }

        public string DisplayString { get; }
    }

    /// <summary>
    /// Gives the extension of each <see cref="CalreTecFileExtension"/>.
    /// </summary>
    public class CalreTecFileExtensionProvider
    {
        private readonly Dictionary<CalreTecFileExtension, CalreTecFileExtensionInfo> _extensions =
            new Dictionary<CalreTecFileExtension, CalreTecFileExtensionInfo>
            {
                // An extracted package holds its configuration as "CFU.cfu".
                { CalreTecFileExtension.Json, new CalreTecFileExtensionInfo(".cfu", "CFU") },
                { CalreTecFileExtension.Zip, new CalreTecFileExtensionInfo(".cfupkg", "CFU") }
            };

        public static CalreTecFileExtensionProvider Instance { get; } = new CalreTecFileExtensionProvider();

        public CalreTecFileExtensionInfo this[CalreTecFileExtension extension] => _extensions[extension];
    }
}
