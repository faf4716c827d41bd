/*
 * Allowed-value description listing permitted values as a non-generic sequence.
 */
using System.Collections;

namespace CalreTec.Logging.ContextData
{
    public class ErrorAllowedValues : IErrorAllowedValue
    {
        public IEnumerable Values { get; set; }
    }
}
