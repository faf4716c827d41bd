using CalreTec.Validation;

namespace CalreTec.Actions.Expression.Scopes
{
    /// <summary>
    /// Checks an expression against the rules of a kind of parser before it is compiled.
    /// </summary>
    public interface IExpressionParserScope : IValidator<string>
    {
    }
}
