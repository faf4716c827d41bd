/*
 * ArgumentException subtype carrying only a message; no parameter name is set.
 */
using System;

namespace CalreTec.Exceptions
{
    public class ArgumentBadFilePathException : ArgumentException
    {
        public ArgumentBadFilePathException(string message) : base(message)
        {
        }
    }
}
