using System;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    /// Puts a field on the wire; fields are written and read in ParameterIndex order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CommParameterAttribute : Attribute
    {
        public int ParameterIndex { get; }

        public CommParameterAttribute(int parameterIndex)
        {
            ParameterIndex = parameterIndex;
        }
    }
}
