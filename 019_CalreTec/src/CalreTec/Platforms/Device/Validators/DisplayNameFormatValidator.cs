/*
 * Checks a display name against the device length limit; a failure returns a ValidationResult that
 * quotes the limit and the rejected value.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.Validation;

namespace CalreTec.Platforms.Device.Validators
{
    /// <summary>
    /// A display name has 1 to 15 characters and is not blank.
    /// </summary>
    public class DisplayNameFormatValidator : IValidator<string>
    {
        public ValidationResult Validate(string value)
        {
            // The blank check runs first, so Length is never read on a null value.
            if (string.IsNullOrWhiteSpace(value) || value.Length > DeviceInformation.MaxLengthOfDisplayName)
                return new ValidationResult("Display name is incorrect, max length is " + DeviceInformation.MaxLengthOfDisplayName + ": " + value);
            return ValidationResult.Success;
        }
    }
}
