/*
 * Allowed-value description giving a lower and an upper bound.
 */
namespace CalreTec.Logging.ContextData
{
    public class ErrorAllowedRangeValues : IErrorAllowedValue
    {
        public object Min { get; set; }
        public object Max { get; set; }
    }
}
