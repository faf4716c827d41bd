using System;
using System.ComponentModel.DataAnnotations;
using CalreTec.Validation;

namespace CalreTec.Platforms.Device.Validators
{
    /// <summary>
    /// The value must be the exact name of a firmware type known to the program.
    /// </summary>
    public class FirmwareTypeFormatValidator : IValidator<string>
    {
        public ValidationResult Validate(string value)
        {
            if (string.IsNullOrWhiteSpace(value) || !Enum.TryParse(value, out CalreTecFirmware.FirmwareType type) || !Enum.IsDefined(typeof(CalreTecFirmware.FirmwareType), type) || type.ToString() != value)
                return new ValidationResult("Firmware type is incorrect: " + value);
            return ValidationResult.Success;
        }
    }
}
