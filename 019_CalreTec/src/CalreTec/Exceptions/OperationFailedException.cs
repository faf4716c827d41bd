/*
 * Plain Exception subtype carrying only a message, with no inner exception.
 */
using System;

namespace CalreTec.Exceptions
{
    public class OperationFailedException : Exception
    {
        public OperationFailedException(string message) : base(message)
        {
        }
    }
}
