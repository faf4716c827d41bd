using System;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    /// Names the field holding the element count of an array or string and its maximum length; an
    /// empty name means the length is always MaxLength.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ArraySizeFieldAttribute : Attribute
    {
        public string ArraySizeField { get; }

        public int MaxLength { get; }

        public ArraySizeFieldAttribute(string arraySizeField, int maxLength)
        {
            ArraySizeField = arraySizeField;
            MaxLength = maxLength;
        }

        public ArraySizeFieldAttribute(int maxLength) : this(string.Empty, maxLength)
        {
        }
    }
}
