/*
 * Checks that CFU settings given as options fit the CFU type the device reports, unless an
 * override flag switches the check off. Validate first parses the Override text as a boolean.
 * Blank text counts as false, and any other text that cannot be parsed is returned as an error.
 * Without an override, it rejects options whose CFU type does not match the device's type. It
 * skips this check only when all three CFU option strings are blank.
 */
using System;
using CalreTec.Validation;
using CalreTec.Platforms.Device.Properties;
using static CalreTec.Platforms.CalreTecCfu;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using System.ComponentModel.DataAnnotations;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.CFU
{
    internal class CfuSuitabilityValidator : ICfuSuitabilityValidator
    {
        public ValidationResult Validate(IHasCfuOptions options, IHasCfuProperties deviceInformation)
        {
            // bool.TryParse accepts "true" or "false" in any letter case, so "TRUE" turns the
            // override on.
            bool isParsed = bool.TryParse(options.Override, out bool _override);

            if (!isParsed)
            {
                if (string.IsNullOrWhiteSpace(options.Override))
                {
                    _override = false;
                }
                else
                {
                    return new ValidationResult($"Could not parse boolean with the following value {options.Override}");
                }
            }

            if ( !_override)
            {
                // Example: with only CfuVersion "2.1" set, the options are not empty and the blank
                // type fails to parse, so the wrong-type error is returned whatever the device
                // reports.
                if (!CfuOptionsAreEmpty(options) && CfuTypeIsDifferent(options.CfuType, deviceInformation.CfuType))
                {
                    return new ValidationResult("Bad configuration. Wrong Cfu type.");
                }
            }
            
            return ValidationResult.Success;
        }

        /// <summary>
        /// Returns true only when type, version and display name are all null, empty or whitespace.
        /// </summary>
        private bool CfuOptionsAreEmpty(IHasCfuOptions options)
        {
            if (string.IsNullOrWhiteSpace(options.CfuType) && string.IsNullOrWhiteSpace(options.CfuVersion) && string.IsNullOrWhiteSpace(options.CfuDisplayName))
            {
                return true;
            }
            return false;
        }

        private bool CfuTypeIsDifferent(string configurationCfuType, CfuType deviceCfuType)
        {
            // Enum.TryParse is case-sensitive and fails on an unknown or blank name. This happens,
            // for example, when only a CFU version was given. Such a name counts as different.
            if (!Enum.TryParse(configurationCfuType, out CfuType configurationType))
            {
                return true;
            }
            return (configurationType != deviceCfuType);
        }
    }
}
