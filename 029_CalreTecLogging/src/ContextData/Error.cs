/*
 * Describes a failure for logging: exception type, message, parameter name, offending value and
 * what would have been allowed.
 */
using System;

namespace CalreTec.Logging.ContextData
{
    public class Error
    {
        //ArgumentException, ObjectDisposedException
        public string ErrorType { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorParam { get; set; }
        public object Value { get; set; }
        public IErrorAllowedValue Allowed { get; set; }

        /// <summary>
        /// Resets all five properties to null so the same instance can be reused.
        /// </summary>
        public void Clear()
        {
            this.ErrorType = null;
            this.ErrorMessage = null;
            this.ErrorParam = null;
            this.Value = null;
            this.Allowed = null;
        }
    }
}
