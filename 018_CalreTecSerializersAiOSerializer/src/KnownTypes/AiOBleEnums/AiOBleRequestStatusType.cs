/*
 * Ushort status codes from 1 to 5. Zero, the default value, has no name.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOBleEnums
{
    public enum AiOBleRequestStatusType : ushort
    {
        Success = 0x0001,
        Rejected = 0x0002,
        Denied = 0x0003,
        NotSupported = 0x0004,
        NotValid = 0x0005,
    }
}
