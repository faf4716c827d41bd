/*
 * Allowed-value description holding a single permitted value of any type.
 */
namespace CalreTec.Logging.ContextData
{
    public class ErrorAllowedValue : IErrorAllowedValue
    {
        public object Value { get; set; }
    }
}
