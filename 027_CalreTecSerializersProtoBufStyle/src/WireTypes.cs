using System;
using CalreTec.Types.Attributes;

namespace CalreTec.Serializers.ProtoBufStyle
{
    public enum WireTypes
    {
        /// <summary>
        /// Empty and Object carry no TypeAttribute here; WireTypesForInjection pairs their codes
        /// with Nullable and object.
        /// </summary>
        Empty = 0,
        Object = 1,
        [TypeAttribute(typeof(DBNull))]
        DBNull = 2,
        [TypeAttribute(typeof(bool))]
        Boolean = 3,
        [TypeAttribute(typeof(char))]
        Char = 4,
        [TypeAttribute(typeof(sbyte))]
        SByte = 5,
        [TypeAttribute(typeof(byte))]
        Byte = 6,
        [TypeAttribute(typeof(short))]
        Int16 = 7,
        [TypeAttribute(typeof(ushort))]
        UInt16 = 8,
        [TypeAttribute(typeof(int))]
        Int32 = 9,
        [TypeAttribute(typeof(uint))]
        UInt32 = 10,
        [TypeAttribute(typeof(long))]
        Int64 = 11,
        [TypeAttribute(typeof(ulong))]
        UInt64 = 12,
        [TypeAttribute(typeof(float))]
        Single = 13,
        [TypeAttribute(typeof(double))]
        Double = 14,
        [TypeAttribute(typeof(decimal))]
        Decimal = 15,
        [TypeAttribute(typeof(DateTime))]
        DateTime = 16,

        /// <summary>
        /// Values jump from 16 to 18, so no member has the value 17 and the codes are not
        /// contiguous.
        /// </summary>
        [TypeAttribute(typeof(string))]
        String = 18,
        [TypeAttribute(typeof(Guid))]
        Guid = 19,
        [TypeAttribute(typeof(Array))]
        Array = 20,
        /// <summary>
        /// LastType has value 21 and is tagged with Nullable; no export in WireTypesForInjection
        /// uses this code.
        /// </summary>
        [TypeAttribute(typeof(Nullable))]
        LastType = 21,
    }
}
