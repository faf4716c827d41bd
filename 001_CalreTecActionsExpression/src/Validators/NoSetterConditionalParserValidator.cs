/*
 * Fixes the result type to bool, so conditions must compile as boolean expressions.
 */
namespace CalreTec.Actions.Expression.Validators
{
    public class NoSetterConditionalParserValidator : ParserValidatorBase<bool>
    {
        public NoSetterConditionalParserValidator(ExpressionParserValidator validator) : base(validator)
        {
        }
    }
}
