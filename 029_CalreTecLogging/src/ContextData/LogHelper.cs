/*
 * Turns caught exceptions into Error records through extension methods, filling in the fields each
 * exception type offers. Overloads are chosen at compile time from the static type of the
 * exception and the extra arguments. A more derived exception type picks its own overload whenever
 * the argument count fits.
 */
using System;

namespace CalreTec.Logging.ContextData
{
    public static class LogHelper
    {
        /// <summary>
        /// The allowed argument is wrapped as a single ErrorAllowedValue.
        /// </summary>
        public static Error GetLogError(this InvalidOperationException e, object value, object allowed)
        {
            Error err = new Error
            {
                ErrorType = e.GetType().FullName,
                ErrorMessage = e.Message,
                Value = value,
                Allowed = new ErrorAllowedValue() { Value = allowed }
            };
            return err;
        }

        /// <summary>
        /// The disposed object's name is stored as ErrorParam, and no value or allowed data is set.
        /// </summary>
        public static Error GetLogError(this ObjectDisposedException e)
        {
            Error err = new Error
            {
                ErrorType = e.GetType().FullName,
                ErrorMessage = e.Message,
                ErrorParam = e.ObjectName
            };
            return err;
        }

        public static Error GetLogError(this Exception e)
        {
            Error err = new Error
            {
                ErrorType = e.GetType().FullName,
                ErrorMessage = e.Message
            };
            return err;
        }

        public static Error GetLogError(this ArgumentException e, object value, object allowed)
        {
            Error err = new Error
            {
                ErrorType = e.GetType().FullName,
                ErrorMessage = e.Message,
                ErrorParam = e.ParamName,
                Value = value,
                Allowed = new ErrorAllowedValue() { Value = allowed }
            };
            return err;
        }

        /// <summary>
        /// On an ArgumentOutOfRangeException, a call with two extra arguments binds here, so they
        /// become min and max. An explicit value wins, and a null value falls back to ActualValue.
        /// </summary>
        public static Error GetLogError(this ArgumentOutOfRangeException e, object min, object max, object value = null)
        {
            Error err = new Error
            {
                ErrorType = e.GetType().FullName,
                ErrorMessage = e.Message,
                ErrorParam = e.ParamName,
                Value = value ?? e.ActualValue,
                Allowed = new ErrorAllowedRangeValues() { Max = max, Min = min }
            };
            return err;
        }
    }
}
