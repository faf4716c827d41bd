using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalreTec.Actions.Expression
{
    /// <summary>
    /// Base of the named parsers: hands the parsing to the parser built for them by the factory.
    /// </summary>
    public abstract class ExpressionParserBase<T> : IExpressionParser<T>
    {
        private readonly IExpressionParser<T> _parser;

        protected ExpressionParserBase(IDictionary<string, IInjectedObject> injectedObjects, IExpressionParser<T> parser)
        {
            InjectedObjects = injectedObjects;
            _parser = parser;
        }

        public IDictionary<string, IInjectedObject> InjectedObjects { get; }

        public Task<T> Parse(string condition)
        {
            return _parser.Parse(condition);
        }
    }
}
