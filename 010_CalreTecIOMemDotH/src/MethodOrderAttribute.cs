using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalreTec.IO.MemDotH
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class MethodOrderAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the integer.
        /// </summary>
        /// <value>The integer.</value>
        public int Integer { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public Type Type { get; set; }

        /// <summary>
        /// Gets or sets the object.
        /// </summary>
        /// <value>The object.</value>
        public object Object { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MethodOrderAttribute"/> class.
        /// </summary>
        public MethodOrderAttribute() { }


        /// <summary>
        /// Initializes a new instance of the <see cref="MethodOrderAttribute"/> class.
        /// </summary>
        /// <param name="integer">The integer.</param>
        public MethodOrderAttribute(int integer)
        {
            Integer = integer;
        }

        /// <summary>
        /// Gets the members.
        /// </summary>
        /// <param name="Object">The object.</param>
        /// <param name="flags">The flags.</param>
        /// <returns>Dictionary&lt;MethodOrderAttribute, MemberInfo&gt;.</returns>
        public static Dictionary<MethodOrderAttribute, MemberInfo> GetMembers(object Object, BindingFlags flags)
        {
            // Only attributed members are kept, and only the first MethodOrderAttribute of each
            // one is used as its key.
            var classMethodInfo = Object.GetType().GetMembers(flags);
            var methodsWithMethodOrder = classMethodInfo.Where(f => f.IsDefined(typeof(MethodOrderAttribute), true));
            var ff = methodsWithMethodOrder.Select((p) => new KeyValuePair<MethodOrderAttribute, MemberInfo>(
                        p.GetCustomAttributes(typeof(MethodOrderAttribute), true).First() as MethodOrderAttribute, p)
                );
            // The attribute instances are the keys, so the dictionary is not sorted. ToDictionary
            // throws if two keys compare equal, and Attribute.Equals compares field values, so two
            // members with the same order value and properties collide.
            return ff.ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>
        /// Gets the methods.
        /// </summary>
        /// <param name="Object">The object.</param>
        /// <param name="flags">The flags.</param>
        /// <returns>Dictionary&lt;MethodOrderAttribute, MethodInfo&gt;.</returns>
        public static Dictionary<MethodOrderAttribute, MethodInfo> GetMethods(object Object, BindingFlags flags)
        {
            var methodInfo = Object.GetType().GetMethods(flags);

            var methodsWithMethodOrder = methodInfo.Where(f => f.IsDefined(typeof(MethodOrderAttribute), true));

            var ff = methodsWithMethodOrder.Select((p) => new KeyValuePair<MethodOrderAttribute, MethodInfo>(
                        p.GetCustomAttributes(typeof(MethodOrderAttribute), true).First() as MethodOrderAttribute, p)
                );

            // The same duplicate-key rule as GetMembers applies.
            return ff.ToDictionary(p => p.Key, p => p.Value);
        }
    }
}
