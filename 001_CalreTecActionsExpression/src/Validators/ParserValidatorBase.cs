/*
 * Adapts ExpressionParserValidator to IValidator<string> and passes the subclass's type argument
 * as the script result type on every Validate call.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.Actions.Expression.Globals;
using CalreTec.Actions.Expression.Scopes;
using CalreTec.Validation;

namespace CalreTec.Actions.Expression.Validators
{
    public abstract class ParserValidatorBase<T> : IValidator<string>
    {
        readonly ExpressionParserValidator _validator;

        protected ParserValidatorBase(ExpressionParserValidator validator)
        {
            _validator = validator;
        }

        public ValidationResult Validate(string value)
        {
            return _validator.Validate<T>(value);
        }
    }
}
