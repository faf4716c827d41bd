/*
 * Int command codes 128 and 129, named for enabling and disabling logging.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum WindowsServiceCustomCommand : int
    {
        LogEnabled = 128,
        LogDisabled = 129
    }
}
