using System;

namespace CalreTec.FirmwareUpgrader.Exceptions
{
    /// <summary>
    /// CalreTecMessageException
    /// </summary>
    internal class CalreTecMessageException : Exception
    {
        /// <inheritdoc />
        public CalreTecMessageException(string message) : base(message)
        {

        }

        /// <inheritdoc />
        public CalreTecMessageException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
