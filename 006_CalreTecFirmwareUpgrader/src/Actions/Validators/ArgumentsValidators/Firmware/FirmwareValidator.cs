/*
 * Accepts firmware options only when they are all blank or give both a firmware type and a
 * version. Otherwise it returns a message naming the missing part. Blank means null, empty or
 * whitespace in every check. The display name matters only in the first branch: a display name
 * given alone, with no type or version, falls into the second branch and is rejected for missing
 * both.
 */
using CalreTec.Validation;
using System.ComponentModel.DataAnnotations;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using MvvmValidation;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.Logging;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Firmware
{
    internal class FirmwareValidator : IFirmwareValidator
    {
        public ValidationResult Validate(IHasFirmwareOptions options)
        {
            // This check must come first, so that fully blank options pass before the second
            // branch would reject them.
            if (FirmwareTypeIsMissing(options.FirmwareType) && FirmwareVersionIsMissing(options.FirmwareVersion) && FirmwareDisplayNameIsMissing(options.FirmwareDisplayName))
            {
                return ValidationResult.Success;
            }
            else if (FirmwareTypeIsMissing(options.FirmwareType) && FirmwareVersionIsMissing(options.FirmwareVersion))
            {
                return new ValidationResult("Firmware type and frimware version is missing.");
            }
            else if (FirmwareTypeIsMissing(options.FirmwareType) && !FirmwareVersionIsMissing(options.FirmwareVersion))
            {
                return new ValidationResult("Firmware type is missing.");
            }
            else if (!FirmwareTypeIsMissing(options.FirmwareType) && FirmwareVersionIsMissing(options.FirmwareVersion))
            {
                return new ValidationResult("Firmware version is missing.");
            }
            return ValidationResult.Success;
        }

        private bool FirmwareDisplayNameIsMissing(string firmwareDisplayName)
        {
           return string.IsNullOrWhiteSpace(firmwareDisplayName);
        }

        private bool FirmwareTypeIsMissing(string firmwareType)
        {
            return string.IsNullOrWhiteSpace(firmwareType);
        }

        private static bool FirmwareVersionIsMissing(string firmwareVersion)
        {
            return string.IsNullOrWhiteSpace(firmwareVersion);
        }
    }
}
