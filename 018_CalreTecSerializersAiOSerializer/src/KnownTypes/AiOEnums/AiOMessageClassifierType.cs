/*
 * Int request verbs used in the EnumDescription of message IDs. Execute has no explicit value and
 * follows Delete, so it is 5.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    public enum AiOMessageClassifierType : int
    {
        Get = 0,
        Set = 1,
        Start = 2,
        Stop = 3,
        Delete = 4,
        Execute,
    }
}
