/*
 * Byte selectors from 1 to 3 for history results. Zero has no member.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    public enum AiOResultHistoryActionType : byte
    {
        All = 1,
        PreviouslySent = 2,
        ByDateTime = 3
    }
}
