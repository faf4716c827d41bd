/*
 * Exceptions for configuration problems. The base type carries only a message. Its subclass covers
 * configurations with missing package version information and falls back to a fixed message when
 * given none.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using CalreTec.Actions;
using CalreTec.Platforms.Device;
using CalreTec.Serialization;
using CalreTec.Exceptions;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Configuration.Configuration
{
    public class BadConfigurationMissingPackageInformation : ProgramConfigurationException
    {
        public BadConfigurationMissingPackageInformation() : base("Bad configuration. Package version information is missing.") { }
        public BadConfigurationMissingPackageInformation(string message) : base(message) { }
    }

    public class ProgramConfigurationException : Exception
    {
        /// <summary>
        /// There is no inner-exception overload, so a wrapped cause can't be attached through this
        /// type.
        /// </summary>
        public ProgramConfigurationException(string message) : base(message) { }
    }

}
