/*
 * Two metadata entries are equal only when both are non-null and share both code and type; the
 * hash is the product of the two hash codes.
 */
#region Using Directives
using System.Collections.Generic;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
#endregion

namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Collector {
    internal class AiOWireTypeMetadataEqualityComparer : IEqualityComparer<IAiOMessageTypeMetadata> {
        public bool Equals(IAiOMessageTypeMetadata x, IAiOMessageTypeMetadata y) {
            return y != null && x != null && x.AiOMessageTypeCode == y.AiOMessageTypeCode && x.T == y.T;
        }

        public int GetHashCode(IAiOMessageTypeMetadata obj) {
            return obj.AiOMessageTypeCode.GetHashCode() * obj.T.GetHashCode();
        }
    }
}
