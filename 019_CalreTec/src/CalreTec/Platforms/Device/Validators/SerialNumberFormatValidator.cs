/*
 * Checks a serial number against the device length limit; a failure returns a ValidationResult
 * that quotes the limit and the rejected value.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.Validation;

namespace CalreTec.Platforms.Device.Validators
{
    /// <summary>
    /// A serial number has 1 to 15 characters and is not blank.
    /// </summary>
    public class SerialNumberFormatValidator : IValidator<string>
    {
        public ValidationResult Validate(string value)
        {
            // Length counts the untrimmed characters, so leading or trailing spaces count toward
            // the limit.
            if (string.IsNullOrWhiteSpace(value) || value.Length > DeviceInformation.SerialNumberLength)
                return new ValidationResult("Serial number is incorrect, max length is " + DeviceInformation.SerialNumberLength + ": " + value);
            return ValidationResult.Success;
        }
    }
}
