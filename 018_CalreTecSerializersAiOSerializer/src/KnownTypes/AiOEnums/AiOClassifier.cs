/*
 * Ushort codes from 1 to 4. Zero, the default value, has no member.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    public enum AiOClassifier : ushort
    {
        Data = 1,
        Chunk = 2,
        LastChunk = 3,
        Ack = 4
    }
}
