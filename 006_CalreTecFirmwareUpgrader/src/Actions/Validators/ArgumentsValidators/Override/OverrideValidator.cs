/*
 * Checks that the Override option is either blank or a boolean string, and records the parsed
 * value.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Override
{
    internal class OverrideValidator : IOverrideValidator
    {
        /// <summary>
        /// Holds the last successfully parsed value. A blank or invalid Override leaves it
        /// unchanged, so one instance can carry a value over from an earlier call.
        /// </summary>
        public bool IsOverride { get; private set; }

        public ValidationResult Validate(IHasOverrideOptions options)
        {
            // A blank Override passes without touching IsOverride.
            if (string.IsNullOrWhiteSpace(options.Override))
            {
                return ValidationResult.Success;
            }

            bool isOverride;

            if (bool.TryParse(options.Override, out isOverride))
            {
                IsOverride = isOverride;
            }
            else
            {
                return new ValidationResult("Wrong value for Override: " + options.Override);
            }
            
            return ValidationResult.Success;
        }
    }
}
