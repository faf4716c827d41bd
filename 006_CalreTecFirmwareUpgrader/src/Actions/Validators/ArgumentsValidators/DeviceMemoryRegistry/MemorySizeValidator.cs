/*
 * Accepts a memory size written either as uppercase hex with a 0x prefix or as a decimal int.
 */
using CalreTec.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.DeviceMemoryRegistry
{
    public class MemorySizeValidator : IValidator<string>
    {
        private const string error = "Memory size must be interger or Hexadecimal format of up to 4 digits: 0x1234.";

        public ValidationResult Validate(string value)
        {
            try
            {
                // The pattern is anchored only at the start, so "0x12345" passes despite the
                // four-digit limit in the message.
                Regex reg = new Regex("^0x[0-9A-F]{1,4}");
                if (reg.IsMatch(value))
                {
                    return ValidationResult.Success;
                }
                int val;
                // Signed values such as "-5" pass here. A null value never reaches this line,
                // because IsMatch throws first.
                if (int.TryParse(value, out val))
                {
                    return ValidationResult.Success;
                }
                return new ValidationResult(error); 
            }
            catch (Exception)
            {
                return new ValidationResult(error); 
            }
        }
    }

}
