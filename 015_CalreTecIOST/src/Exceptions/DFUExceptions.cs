/*
 * Two exception types, each of which only passes its message to the base Exception constructor.
 */
using System;

namespace CalreTec.IO.ST.Exceptions
{
    public class StdfuBadparameterException : Exception
    {
        public StdfuBadparameterException(string message) : base(message)
        {
        }
    }

    public class SystemErrorAlreadyExistsException : Exception
    {
        public SystemErrorAlreadyExistsException(string message) : base(message)
        {
        }
    }
}
