using System;
using CalreTec.Logging.ContextData;

namespace CalreTec.Extensions
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Checks that size bytes from offset lie in the buffer. Returns null and no exception when
        /// they do; otherwise the log error and, in e, the exception to throw.
        /// </summary>
        public static Error GetErrorIfOutOfBoundaries(this byte[] buffer, int offset, int size, out Exception e,
            string bufferName = "buffer", string offsetName = "offset", string sizeName = "size")
        {
            e = null;
            if (buffer == null)
            {
                var ex = new ArgumentNullException(bufferName);
                e = ex;
                return ex.GetLogError(null, "Not null.");
            }

            if (offset < 0 || size < 0)
            {
                var ex = offset < 0
                    ? new ArgumentOutOfRangeException(offsetName, offset, "Can't be negative.")
                    : new ArgumentOutOfRangeException(sizeName, size, "Can't be negative.");
                e = ex;
                return ex.GetLogError(0, buffer.Length);
            }

            if (buffer.Length - offset < size)
            {
                var ex = new ArgumentException($"{sizeName} {size} from {offsetName} {offset} is past the {bufferName} length {buffer.Length}.", sizeName);
                e = ex;
                return ex.GetLogError(size, Math.Max(buffer.Length - offset, 0));
            }

            return null;
        }
    }
}
