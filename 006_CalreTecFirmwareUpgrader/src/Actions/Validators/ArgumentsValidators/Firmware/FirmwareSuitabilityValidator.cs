/*
 * Checks that the firmware type in the options matches the firmware type the device reports,
 * unless an override flag in the options is set. The Override text must be blank or a parseable
 * boolean. Any other value is returned as a failed result before the type is compared.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.FirmwareUpgrader.Types;
using static CalreTec.Platforms.CalreTecFirmware;
using CalreTec.Platforms.Device.Properties;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Firmware
{
    internal class FirmwareSuitabilityValidator : IFirmwareSuitabilityValidator
    {
        public ValidationResult Validate(IHasFirmwareOptions options, IHasFirmwareProperties deviceInformation)
        {
            // bool.TryParse accepts "true" or "false" in any letter case. A blank value means no
            // override, and any other text fails validation.
            var result = bool.TryParse(options.Override, out var iswithOverride);
            if (!result)
            {
                if (string.IsNullOrWhiteSpace(options.Override))
                {
                    iswithOverride = false;
                }
                else
                {
                    return new ValidationResult("Could not parse boolean with the following value " + options.Override);
                }
            }

            // With override set, the type comparison is skipped entirely, so any configured type
            // is accepted.
            if (!iswithOverride)
            {
                if (FirmwareTypeIsDifferent(options.FirmwareType, deviceInformation.FirmwareType))
                {
                    return new ValidationResult("Bad configuration. Wrong firmware type.");
                }                
            }
            
            return ValidationResult.Success;
        }

        private static bool FirmwareTypeIsDifferent(string configurationFirmwareType,
            FirmwareType deviceFirmwareType)
        {
            // The configured type must be an exact, case-sensitive FirmwareType name. A missing
            // name is not a different type; an unknown name throws here instead of returning a failed result.
            if (string.IsNullOrWhiteSpace(configurationFirmwareType))
            {
                return false;
            }

            var parsedConfigurationFirmwareType = (FirmwareType) Enum.Parse(typeof(FirmwareType), configurationFirmwareType);

            // Returns true only when a named type exists and differs from the device's type.
            return !(parsedConfigurationFirmwareType == deviceFirmwareType);
        }
    }
}
