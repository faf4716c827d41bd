/*
 * Two stateless string format checks, each returning ValidationResult.Success or a failure whose
 * message ends with the rejected input; any exception during the check becomes that same failure.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace CalreTec.Validation.Formats
{
    public class BooleanFormatValidator : IValidator<string>
    {
        public ValidationResult Validate(string value)
        {
            try
            {
                bool r;
                // TryParse accepts only "true" or "false" in any letter case, with surrounding
                // whitespace allowed; null makes it return false, giving a failure.
                if (!bool.TryParse(value, out r)) return new ValidationResult("Invalid boolean value " + value);

                return ValidationResult.Success;
            }
            catch (Exception)
            {
                return new ValidationResult("Invalid boolean value " + value);
            }
        }
    }

    public class VersionFormatValidator : IValidator<string>
    {
        public ValidationResult Validate(string value)
        {
            try
            {
                var regex = new Regex(@"^(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})$");
                // A null value makes Match throw, and the catch below turns that into the failure
                // result.
                var match = regex.Match(value);
                if (!match.Success) return new ValidationResult("Version is incorrect: " + value);

                return ValidationResult.Success;
            }
            catch (Exception)
            {
                return new ValidationResult("Version is incorrect: " + value);
            }
        }
    }
}
