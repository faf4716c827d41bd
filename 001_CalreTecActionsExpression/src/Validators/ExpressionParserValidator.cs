/*
 * Checks a condition in two stages, the scope's text rule and then a Roslyn script compilation
 * against the globals type and reference assemblies, and returns the first failure as a
 * ValidationResult.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using CalreTec.Actions.Expression.Globals;
using CalreTec.Actions.Expression.Scopes;
using Microsoft.CodeAnalysis.CSharp.Scripting;

namespace CalreTec.Actions.Expression.Validators
{
    public sealed class ExpressionParserValidator
    {
        readonly IExpressionParserGlobals _globalsType;
        readonly IEnumerable<Assembly> _references;
        readonly IExpressionParserScope _scope;

        public ExpressionParserValidator(IExpressionParserScope scope, IExpressionParserGlobals globalsType, IEnumerable<Assembly> references)
        {
            _scope = scope;
            _globalsType = globalsType;
            _references = references;
        }

        /// <summary>
        /// Validates the input string and returns a validation result.
        /// </summary>
        public ValidationResult Validate<T>(string condition)
        {
            // Empty or whitespace conditions pass without compiling, which also keeps null away
            // from the scope's character counting.
            if (string.IsNullOrWhiteSpace(condition))
                return ValidationResult.Success;

            ValidationResult result = _scope.Validate(condition);
            if (result != ValidationResult.Success)
                return new ValidationResult(result.ErrorMessage);

            string input = condition;

            // Only the runtime type of the globals instance is used, so its public members become
            // script variables; with T as bool, a condition that does not convert to bool fails to
            // compile.
            var script = CSharpScript.Create<T>(input,
                _references == null ? null : Microsoft.CodeAnalysis.Scripting.ScriptOptions.Default.AddReferences(_references),
                _globalsType.GetType()); // T is the output of the evaluation or the condition parsing
            var compileResult = script.Compile();

            if (!(compileResult.Length > 0))
                return ValidationResult.Success;

            // Each diagnostic's text goes on its own line of the error message.
            string message = string.Join(System.Environment.NewLine, compileResult);
            return new ValidationResult(message);
        }
    }
}
