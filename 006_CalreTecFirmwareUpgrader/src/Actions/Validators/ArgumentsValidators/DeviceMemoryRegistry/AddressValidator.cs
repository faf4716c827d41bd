/*
 * Accepts a memory address string only if it starts with 0x followed by eight uppercase hex
 * digits.
 */
using CalreTec.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.DeviceMemoryRegistry
{
    public class AddressValidator : IValidator<string>
    {  
        private const string error = "Memory address must be a 64 bit address in Hexadecimal format for example: 0x12345678.";

        public ValidationResult Validate(string value)
        {
            try
            {
                // The pattern is anchored only at the start, so "0x12345678FF" passes, while
                // "0xabcdef12" fails because the digits are lowercase.
                Regex reg = new Regex("^0x[0-9A-F]{8}");
                if (reg.IsMatch(value))
                {
                    return ValidationResult.Success;
                }
                else
                {
                    return new ValidationResult(error);
                }
            }
            catch (Exception)
            {
                // A null value makes IsMatch throw, and that exception ends here with the same
                // message.
                return new ValidationResult(error); 
            }
        }
    }
}
