using System;
using System.ComponentModel.DataAnnotations;
using CalreTec.Validation;

namespace CalreTec.Platforms.Device.Validators
{
    /// <summary>
    /// The value must be the exact name of a model type known to the program.
    /// </summary>
    public class ModelTypeFormatValidator : IValidator<string>
    {
        public ValidationResult Validate(string value)
        {
            if (string.IsNullOrWhiteSpace(value) || !Enum.TryParse(value, out CalreTecDeviceModel.DeviceModelType type) || !Enum.IsDefined(typeof(CalreTecDeviceModel.DeviceModelType), type) || type.ToString() != value)
                return new ValidationResult("Model type is incorrect: " + value);
            return ValidationResult.Success;
        }
    }
}
