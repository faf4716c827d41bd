/*
 * Builds expression parsers from a registry keyed by parser type, which the constructor fills once
 * with a single entry for NoSetterConditionalParser. On each request, BuildParser looks up the
 * entry and turns its reference types into their assemblies. It creates fresh globals and
 * null-result instances by reflection and gets a new validator from the shared validator factory.
 * It wraps all of these in an ExpressionParser<T>, then passes that object and the injected
 * objects to the constructor of the registered parser type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalreTec.Actions.Expression.Globals;
using CalreTec.Actions.Expression.Parsers;
using CalreTec.Actions.Expression.Scopes;
using CalreTec.Actions.Expression.Validators;
using CalreTec.Platforms.Device;

namespace CalreTec.Actions.Expression
{
    public class ExpressionParserFactory
    {
        readonly ExpressionParserValidatorFactory _validatorFactory = new ExpressionParserValidatorFactory();

        /// <summary>
        /// Maps a parser type to the types needed to build it; a lookup with an unregistered type
        /// throws KeyNotFoundException.
        /// </summary>
        IDictionary<Type, FactoryItem> _factoryItems;

        public ExpressionParserFactory()
        {
            LoadTypesICanReturn();
        }

        /// <summary>
        /// Returns a parser. Its content will be validated before each parse
        /// </summary>
        public IExpressionParser<T> GetParser<T>(IDictionary<string, IInjectedObject> injectedObjects, Type t)
        {
            return BuildParser<T>(t, injectedObjects);
        }

        /// <summary>
        /// Returns a parser which content is validated if there's no setter
        /// </summary>
        public IExpressionParser<bool> GetNoSetterConditionalParser(IDictionary<string, IInjectedObject> injectedObjects)
        {
            return BuildParser<bool>(typeof(NoSetterConditionalParser), injectedObjects);
        }

        IExpressionParser<T> BuildParser<T>(Type t, IDictionary<string, IInjectedObject> input)
        {
            // T must match the entry's result type, which is bool for the one registered parser,
            // or the casts below throw InvalidCastException.
            var item = _factoryItems[t];

            var references = item.References
                .Select(Assembly.GetAssembly)
                .ToList();

            var parserFactory = new ExpressionParser<T>(input, (IExpressionParserGlobals)Activator.CreateInstance(item.Globals), references, (INullResult<T>)Activator.CreateInstance(item.NullResult), _validatorFactory.GetValidator(item.ValidatorType));
            // Activator needs a parser constructor that takes the injected-objects dictionary and
            // the ExpressionParser<T>, which NoSetterConditionalParser provides.
            return (IExpressionParser<T>)Activator.CreateInstance(item.ParserType, input, parserFactory);
        }

        void LoadTypesICanReturn()
        {
            _factoryItems = new Dictionary<Type, FactoryItem>();

            FactoryItem item = new FactoryItem
            {
                ParserType = typeof(NoSetterConditionalParser),
                Globals = typeof(DevicePackageParserGlobals),
                NullResult = typeof(NoSetterConditionalNullResult),
                References = new[] {typeof(IDeviceInformation)},
                ValidatorType = typeof(NoSetterConditionalParserValidator),
            };

            _factoryItems.Add(typeof(NoSetterConditionalParser), item);
        }

        class FactoryItem
        {
            public Type Globals;
            public Type NullResult;
            public Type ParserType;
            public IEnumerable<Type> References;
            public Type ValidatorType;
        }
    }
}
