/*
 * Pairs an integer wire type code with a CLR Type, both read-only.
 */
using System;

namespace CalreTec.Serializers.ProtoBufStyle.KnownTypes
{
    public class WireTypeMetadata
    {
        public int WireTypeCode { get; }

        public Type T { get; }
    }
}
