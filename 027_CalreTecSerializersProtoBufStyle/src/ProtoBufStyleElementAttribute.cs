using System;

namespace CalreTec.Serializers.ProtoBufStyle
{
    /// <summary>
    /// Puts a field or property on the wire under the given element index.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ProtoBufStyleElementAttribute : Attribute
    {
        public int Index { get; }

        public ProtoBufStyleElementAttribute(int index)
        {
            Index = index;
        }
    }
}
