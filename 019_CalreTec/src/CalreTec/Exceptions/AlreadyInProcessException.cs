/*
 * InvalidOperationException subtype with only a message, so it can be caught apart from other such
 * errors.
 */
using System;

namespace CalreTec.Exceptions
{
    public class AlreadyInProcessException : InvalidOperationException
    {
        public AlreadyInProcessException(string message) : base(message)
        {
        }
    }
}
