/*
 * Byte message kinds in steps of 0x10: Request is 0, Response is 16 and Notification is 32.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOBleEnums
{
    public enum AiOBleMessageType : byte
    {
        Request = 0,
        Response = 0x10,
        Notification = 0x20,
    }
}
