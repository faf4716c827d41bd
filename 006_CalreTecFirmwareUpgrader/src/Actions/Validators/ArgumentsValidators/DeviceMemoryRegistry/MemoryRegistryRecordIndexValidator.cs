/*
 * Accepts a string only if it names a member of MemoryMappingRecordElement, compared without
 * regard to letter case.
 */
using System;
using System.ComponentModel.DataAnnotations;
using static CalreTec.FirmwareUpgrader.Types.MemoryMappingElement;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.DeviceMemoryRegistry
{
    public class MemoryRegistryRecordIndexValidator : IValidator<string>
    {
        private const string error = "Memory Record Index not found.";

        public MemoryRegistryRecordIndexValidator()
        {

        }

        public ValidationResult Validate(string value)
        {
            try
            {
                var names = Enum.GetNames(typeof(MemoryMappingRecordElement));
                foreach (var name in names)
                {
                    // Both sides are uppercased, so "abc" matches a member named "Abc". A null
                    // value throws on ToUpper and is caught below as not found.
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
