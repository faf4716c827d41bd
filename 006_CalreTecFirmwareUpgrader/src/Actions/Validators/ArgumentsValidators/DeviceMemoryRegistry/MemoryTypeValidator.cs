/*
 * Accepts a string only if it names a member of the MemoryType enum, compared without regard to
 * letter case.
 */
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.DeviceMemoryRegistry
{
    public class MemoryTypeValidator : IValidator<string>
    {
        private const string error = "Memory type name must match MemoryType enum in CalreTec.IO.Ports.SP.CommonStructs.";

        public ValidationResult Validate(string value)
        {
            try
            {
                var names = Enum.GetNames(typeof(MemoryType));
                foreach (var name in names)
                {
                    // Uppercasing both sides makes the match case-insensitive. A null value throws
                    // on ToUpper and ends in the catch with the same error.
                    if (name.ToUpper().Equals(value.ToUpper())) return ValidationResult.Success;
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
