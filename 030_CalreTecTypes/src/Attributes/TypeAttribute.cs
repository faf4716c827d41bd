/*
 * Attribute that can be placed only on fields; it carries one Type, which is given at construction
 * and can be read afterwards.
 */
using System;

namespace CalreTec.Types.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TypeAttribute : Attribute
    {
        public Type Type { get; }

        public TypeAttribute(Type type)
        {
            Type = type;
        }
    }
}
