using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalreTec.Actions.Expression
{
    /// <summary>
    /// Parses a predefined expression. Provides hooks
    /// </summary>
    public interface IExpressionParser<T>
    {
        IDictionary<string, IInjectedObject> InjectedObjects { get; }

        /// <summary>
        /// T is the result type; the factory's NoSetterConditionalParser uses bool.
        /// </summary>
        Task<T> Parse(string condition);
    }
}
