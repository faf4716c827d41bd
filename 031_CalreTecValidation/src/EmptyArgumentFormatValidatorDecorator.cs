/*
 * Lets null, empty or whitespace-only input pass, and hands any other string to the wrapped
 * validator, returning its result unchanged.
 */
using System.ComponentModel.DataAnnotations;

namespace CalreTec.Validation
{
    public class EmptyArgumentFormatValidatorDecorator : IValidator<string>
    {
        private readonly IValidator<string> _validator;

        public EmptyArgumentFormatValidatorDecorator(IValidator<string> validator)
        {
            _validator = validator;
        }

        public ValidationResult Validate(string value)
        {
            // Blank input returns Success without the wrapped validator being called, so "   " is
            // accepted whatever that validator would say.
            if (string.IsNullOrWhiteSpace(value)) return ValidationResult.Success;

            return _validator.Validate(value);
        }
    }
}
