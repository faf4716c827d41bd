using System;
using System.Linq.Expressions;

namespace CalreTec.Reflection
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// Name of the property in "() => Owner.Property", so resource keys and property names are
        /// written checked by the compiler.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var body = propertyExpression.Body is UnaryExpression unary ? unary.Operand : propertyExpression.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
