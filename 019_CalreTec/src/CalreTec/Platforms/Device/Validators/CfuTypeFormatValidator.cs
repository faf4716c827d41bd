using System;
using System.ComponentModel.DataAnnotations;
using CalreTec.Validation;

namespace CalreTec.Platforms.Device.Validators
{
    /// <summary>
    /// The value must be the exact name of a CFU type known to the program.
    /// </summary>
    public class CfuTypeFormatValidator : IValidator<string>
    {
        public ValidationResult Validate(string value)
        {
            if (string.IsNullOrWhiteSpace(value) || !Enum.TryParse(value, out CalreTecCfu.CfuType type) || !Enum.IsDefined(typeof(CalreTecCfu.CfuType), type) || type.ToString() != value)
                return new ValidationResult("CFU type is incorrect: " + value);
            return ValidationResult.Success;
        }
    }
}
