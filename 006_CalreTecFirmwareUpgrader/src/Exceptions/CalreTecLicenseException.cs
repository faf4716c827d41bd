/*
 * Defines an internal exception that carries a message and, optionally, the exception that caused
 * it.
 */
using System;

namespace CalreTec.FirmwareUpgrader.Exceptions
{
    internal class CalreTecLicenseException : Exception
    {
        public CalreTecLicenseException(string message) : base(message)
        {

        }

        /// <summary>
        /// Passes the cause to Exception so callers can still reach it through InnerException.
        /// </summary>
        public CalreTecLicenseException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
