/*
 * Names the two byte orders as Int32 values; default(EndiannessType) is LittleEndian.
 */
using System;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum EndiannessType : Int32
    {

        LittleEndian = 0,
        BigEndian = 1
    }
}
