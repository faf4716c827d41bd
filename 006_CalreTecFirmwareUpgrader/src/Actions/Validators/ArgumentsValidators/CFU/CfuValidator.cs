/*
 * Accepts CFU options only when they are all blank or give both a type and a version. Every other
 * mix returns a message naming what is missing. The display name counts only toward the all-blank
 * case.
 */
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using System.ComponentModel.DataAnnotations;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.CFU
{
    internal class CfuValidator : ICfuValidator
    {
        public ValidationResult Validate(IHasCfuOptions options)
        {
            // This all-blank check must come first, or the third branch would reject empty options
            // for lacking both type and version.
            if (CfuTypeIsMissing(options.CfuType) && CfuVersionIsMissing(options.CfuVersion) && CfuDisplayNameIsMissing(options.CfuDisplayName))
            {
                return ValidationResult.Success;
            }
            else if (CfuTypeIsMissing(options.CfuType) && !CfuVersionIsMissing(options.CfuVersion))
            {
                return new ValidationResult("You must choose CFU type.");
            }
            else if (CfuTypeIsMissing(options.CfuType) && CfuVersionIsMissing(options.CfuVersion))
            {
                return new ValidationResult("You must choose CFU type and CFU version.");
            }
            else if (CfuVersionIsMissing(options.CfuVersion))
            {
                return new ValidationResult("You must choose CFU version.");
            }
            return ValidationResult.Success;
        }

        private bool CfuDisplayNameIsMissing(string cfuDisplayName)
        {
            return string.IsNullOrWhiteSpace(cfuDisplayName);
        }

        private bool CfuVersionIsMissing(string cfuVersion)
        {
            return string.IsNullOrWhiteSpace(cfuVersion);
        }

        private bool CfuTypeIsMissing(string cfuType)
        {
            return string.IsNullOrWhiteSpace(cfuType);
        }
    }
}
