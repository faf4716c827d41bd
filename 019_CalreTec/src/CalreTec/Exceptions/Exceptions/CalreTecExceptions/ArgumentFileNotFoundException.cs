/*
 * ArgumentException subtype that takes both the message and the name of the offending parameter.
 */
using System;

namespace CalreTec.Exceptions.Exceptions.CalreTecExceptions
{
    public class ArgumentFileNotFoundException : ArgumentException
    {
        public ArgumentFileNotFoundException(string message, string paramName) : base(message, paramName)
        {
        }
    }
}
