/*
 * Treats two export attributes as equal when both code and CLR type match, so Refresh removes
 * exact repeats before it looks for code clashes.
 */
using System.Collections.Generic;

namespace CalreTec.Serializers.ProtoBufStyle.KnownTypes
{
    internal class WireTypeMetadataEqualityComparer : IEqualityComparer<ExportWireTypeAttribute>
    {
        public bool Equals(ExportWireTypeAttribute x, ExportWireTypeAttribute y)
        {
            return x.WireTypeCode == y.WireTypeCode && x.T == y.T;
        }

        public int GetHashCode(ExportWireTypeAttribute obj)
        {
            return obj.WireTypeCode.GetHashCode() * obj.T.GetHashCode();
        }
    }
}
