/*
 * Lists ushort result codes whose values come from declaration order, with Success as 0.
 */
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum ErrorCodeType : ushort
    {
        /// <summary>
        /// No value is written out, so Success is 0, Timeout 4 and UnknownError 14; a member
        /// inserted anywhere but at the end renumbers every code after it.
        /// </summary>
        [EnumMember]
        Success,
        [EnumMember]
        BadParam,
        [EnumMember]
        NotValidValue,
        [EnumMember]
        OutOfValueRange,
        [EnumMember]
        Timeout,
        [EnumMember]
        NotInitialized,
        [EnumMember]
        AlreadyInitialized,
        [EnumMember]
        ItemFull,
        [EnumMember]
        ItemNotFound,
        [EnumMember]
        CrcError,
        [EnumMember]
        OperationFailed,
        [EnumMember]
        OutOfMemory,
        [EnumMember]
        NotSupportedRequest,
        [EnumMember]
        Busy,
        [EnumMember]
        UnknownError
    }
}
