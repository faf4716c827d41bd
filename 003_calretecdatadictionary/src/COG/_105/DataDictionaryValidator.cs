/*
 * Compares an expected 16-bit checksum with an actual one and reports a mismatch as a
 * DataAnnotations error naming both values.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.Validation;

namespace calretec.datadictionary.COG._105
{
    internal partial class DataDictionaryValidator<T> : IValidator<T>
    {
        private static ValidationResult Validate(ushort expected, ushort actual)
        {
            if (expected != actual)
                return new ValidationResult($"CRC is invalid. Expected: {expected}. Actual: {actual}");

            // Equal values return ValidationResult.Success, which is null.
            return ValidationResult.Success;
        }
    }
}
