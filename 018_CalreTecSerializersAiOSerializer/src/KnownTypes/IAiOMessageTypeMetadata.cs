/*
 * A message code plus its CLR type; Refresh keys and removes duplicates by the code.
 */
#region Using Directives
using System;
#endregion

namespace CalreTec.Serializers.AiOSerializer.KnownTypes {
    public interface IAiOMessageTypeMetadata {
        int AiOMessageTypeCode { get; }

        Type T { get; }
    }
}
