/*
 * An int-backed choice: Short = 0, the default, or Full = 1.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum DescriptionType
    {
        Short = 0,
        Full = 1
    }
}
