/*
 * Ushort outcome codes. Values 0 to 12 run consecutively, with Success at 1 rather than 0.
 * StatusResponseSendingFailed is 0x0100 = 256, which lies past the byte range.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    public enum AiORequestStatusType : ushort
    {
        StatusResponseSent = 0,
        Success = 1,
        OtherRequestInProcess = 2,
        IncompatibleState = 3,
        NotImplemented = 4,
        DataLengthIncompatible = 5,
        ParsingFailed = 6,
        DataDictionaryReadFailed = 7,
        DataDictionaryWriteFailed = 8,
        PostEventFailed = 9,
        RequestCouldNotBeAuthenticated = 10,
        InternalOperationFailed = 11,
        NotSupported = 12,
        StatusResponseSendingFailed = 0x0100,
    }
}
