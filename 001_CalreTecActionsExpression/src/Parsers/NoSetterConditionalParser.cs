/*
 * Bool parser registered in ExpressionParserFactory; it hands the injected objects and the built
 * ExpressionParser<bool> to ExpressionParserBase.
 */
using System.Collections.Generic;

namespace CalreTec.Actions.Expression.Parsers
{
    public class NoSetterConditionalParser : ExpressionParserBase<bool>
    {
        public NoSetterConditionalParser(IDictionary<string, IInjectedObject> injectedObjects, IExpressionParser<bool> parser) : base(injectedObjects, parser)
        {
        }
    }
}
