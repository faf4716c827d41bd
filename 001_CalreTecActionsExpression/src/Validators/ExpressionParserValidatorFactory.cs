/*
 * Builds string validators from a registry keyed by validator type, which the constructor fills
 * once with a single entry for NoSetterConditionalParserValidator. Each BuildParser call looks up
 * the entry and maps its reference types to their assemblies. It creates new scope and globals
 * instances by reflection and wraps them in an ExpressionParserValidator. It then passes that
 * object to the constructor of the registered validator type. ExpressionParserFactory calls
 * GetValidator with the validator type stored in its own entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalreTec.Actions.Expression.Globals;
using CalreTec.Actions.Expression.Scopes;
using CalreTec.Platforms.Device;
using CalreTec.Validation;

namespace CalreTec.Actions.Expression.Validators
{
    public class ExpressionParserValidatorFactory
    {
        IDictionary<Type, FactoryItem> _factoryItems;

        public ExpressionParserValidatorFactory()
        {
            LoadTypesICanReturn();
        }

        /// <summary>
        /// Returns a validator to use when there's no need to return a specific value type
        /// </summary>
        public IValidator<string> GetNoSetterConditionalValidator()
        {
            return BuildParser(typeof(NoSetterConditionalParserValidator));
        }

        public IValidator<string> GetValidator(Type t)
        {
            return BuildParser(t);
        }

        IValidator<string> BuildParser(Type t)
        {
            // An unregistered type throws KeyNotFoundException, and Activator needs parameterless
            // constructors on the scope and globals types.
            var item = _factoryItems[t];

            var references = item.References
                .Select(Assembly.GetAssembly)
                .ToList();

            var parserFactory = new ExpressionParserValidator((IExpressionParserScope) Activator.CreateInstance(item.Scope), (IExpressionParserGlobals) Activator.CreateInstance(item.Globals), references);
            // The validator type needs a constructor that takes one ExpressionParserValidator, as
            // ParserValidatorBase subclasses provide.
            return (IValidator<string>)Activator.CreateInstance(item.ValidatorType, parserFactory);
        }

        void LoadTypesICanReturn()
        {
            _factoryItems = new Dictionary<Type, FactoryItem>();

            FactoryItem item = new FactoryItem
            {
                ValidatorType = typeof(NoSetterConditionalParserValidator),
                Scope = typeof(NoSetterConditionalParserScope),
                Globals = typeof(DevicePackageParserGlobals),
                References = new [] { typeof(IDeviceInformation) }
            };

            _factoryItems.Add(typeof(NoSetterConditionalParserValidator), item);
        }

        class FactoryItem
        {
            public Type Globals;
            public IEnumerable<Type> References;
            public Type Scope;
            public Type ValidatorType;
        }
    }
}
