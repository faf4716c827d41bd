using System.Collections.Generic;

namespace CalreTec.Actions.Expression.Globals
{
    /// <summary>
    /// Provides access to user-defined variables exposed to the script.
    /// </summary>
    public interface IExpressionParserGlobals
    {
        /// <summary>
        /// Implementations read their required entries here; the shown one throws if a key is
        /// missing.
        /// </summary>
        void Initialize(IDictionary<string, IInjectedObject> injectedObjects);
    }
}
