/*
 * Evaluates a C# script expression to a T. Blank input short-circuits to the injected null result;
 * any other text must first pass the validator. The shared globals object is then loaded from
 * InjectedObjects and handed to the scripting API as the script's globals. The globals are
 * re-initialized on every call, so one parser instance reuses a single globals object across
 * calls.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Threading.Tasks;
using CalreTec.Actions.Expression.Globals;
using CalreTec.Validation;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;

namespace CalreTec.Actions.Expression
{
    /// <summary>
    /// Evaluates a C# expression over the globals filled from the injected objects. An empty expression
    /// gives the null result; an expression the validator refuses throws ValidationException.
    /// </summary>
    public class ExpressionParser<T> : IExpressionParser<T>
    {
        private readonly IExpressionParserGlobals _globals;
        private readonly INullResult<T> _nullResult;
        private readonly IEnumerable<Assembly> _references;
        private readonly IValidator<string> _validator;

        public ExpressionParser(IDictionary<string, IInjectedObject> injectedObjects, IExpressionParserGlobals globals,
            IEnumerable<Assembly> references, INullResult<T> nullResult, IValidator<string> validator)
        {
            InjectedObjects = injectedObjects;
            _globals = globals;
            _references = references;
            _nullResult = nullResult;
            _validator = validator;
        }

        /// <summary>
        /// The dictionary is read again on each Parse when the globals are initialized, so changes
        /// to its entries take effect on the next call.
        /// </summary>
        public IDictionary<string, IInjectedObject> InjectedObjects { get; }

        public async Task<T> Parse(string condition)
        {
            if (string.IsNullOrWhiteSpace(condition))
                return _nullResult.Get();

            var result = _validator.Validate(condition);
            // Validation comes before compilation, so refused text is never compiled or run.
            if (result != ValidationResult.Success)
                throw new ValidationException(result, null, condition);

            // Must precede evaluation, because the script reads its variables from this object.
            _globals.Initialize(InjectedObjects);
            // Passing the runtime type of _globals lets the script see the members of the concrete
            // globals class, not only those of the interface.
            return await CSharpScript.EvaluateAsync<T>(condition,
                _references == null ? null : ScriptOptions.Default.AddReferences(_references), _globals, _globals.GetType());
        }
    }
}
