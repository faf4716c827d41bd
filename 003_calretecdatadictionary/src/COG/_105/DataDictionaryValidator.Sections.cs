/*
 * Validates a data dictionary record section by section through reflection. Validate skips header
 * fields and pairs each other field with the field of the same name plus "Header". A field without
 * such a header is treated as an array of bundles, each checked against its own header.
 * ValidateSection compares the stored CRC with a CRC16 of the section's marshalled bytes, then
 * runs the section's data-annotation attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using CalreTec.Cryptography.CRC;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary.COG._105
{
    internal partial class DataDictionaryValidator<T>
    {
        /// <summary>
        /// Checks the sections in order: the CRC of each against its header (for repeated sections,
        /// of each element against its own header), then its fields against their validation
        /// attributes. The first failure is returned.
        /// </summary>
        public ValidationResult Validate(T value)
        {
            // Sorting by metadata token gives a fixed order, so the reported failure does not
            // depend on the order GetFields returns.
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public).OrderBy(f => f.MetadataToken))
            {
                var section = field.GetValue(value);
                if (section is DataDictionaryHeader)
                    continue;

                // If a single section lacks a matching header field, the code takes the Array
                // branch and the cast throws InvalidCastException.
                var headerField = typeof(T).GetField(field.Name + "Header");
                var result = headerField != null
                    ? ValidateSection((DataDictionaryHeader)headerField.GetValue(value), section)
                    : ((Array)section).Cast<object>()
                        .Select(bundle => ValidateSection((DataDictionaryHeader)bundle.GetType().GetField("Header").GetValue(bundle),
                                                          bundle.GetType().GetField("DataDictionaryStructure").GetValue(bundle)))
                        .FirstOrDefault(r => r != ValidationResult.Success);
                if (result != ValidationResult.Success)
                    return result;
            }

            return ValidationResult.Success;
        }

        private static ValidationResult ValidateSection(DataDictionaryHeader header, object section)
        {
            // The CRC check runs first, so a CRC failure is reported ahead of any attribute
            // failure.
            var result = Validate(header.CRC, CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(section)));

            foreach (var field in section.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                foreach (var attribute in field.GetCustomAttributes<ValidationAttribute>())
                    result = result ?? attribute.GetValidationResult(field.GetValue(section), new ValidationContext(section) { DisplayName = field.Name });

            return result;
        }
    }
}
