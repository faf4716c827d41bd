/*
 * Byte codes from 1 to 4 for request and response kinds. Zero has no member.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    public enum AiOMessageTypeType : byte
    {
        RequestNotRequiringResponse = 1,
        RequestRequiringResponse = 2,
        StatusResponse = 3,
        DataResponse = 4
    }
}
