/*
 * Declares one read-only property of type Type, named T.
 */
using System;

namespace CalreTec.Types.KnownTypes
{
    public interface IKnownTypeMetadata
    {
        Type T { get; }
    }
}
