/*
 * Rejects conditions that contain assignments by checking that every '=' belongs to a ==, !=, <=
 * or >= operator.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using CalreTec.Actions.Expression.Globals;
using CalreTec.Validation;

namespace CalreTec.Actions.Expression.Scopes
{
    public class NoSetterConditionalParserScope : IExpressionParserScope
    {
        public ValidationResult Validate(string value)
        {
            int c = value.Count(ch => ch.Equals('='));
            // Example: "a == 1 && b >= 2" has three '=' and 2 + 0 + 1 = 3 counted, so it passes,
            // while "a = 1" counts 1 against 0 and fails. The lookbehind keeps <<= and >>=
            // uncounted, so those fail too.
            int numberOfComparisonOperators = System.Text.RegularExpressions.Regex.Matches(value, "==").Count * 2 + System.Text.RegularExpressions.Regex.Matches(value, "!=").Count
                + System.Text.RegularExpressions.Regex.Matches(value, "(?<![<>])[<>]=").Count;

            if (c != numberOfComparisonOperators)
                return new ValidationResult("Setters are not allowed. Search for single equality occurence.");

            return ValidationResult.Success;
        }
    }
}
