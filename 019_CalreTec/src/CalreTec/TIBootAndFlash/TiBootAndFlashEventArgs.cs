/*
 * Carries the data of every flasher event: a message, an optional exception, a progress value, a
 * result flag and an attached object; each constructor sets only the values it takes and leaves
 * the rest at defaults.
 */
using System;

namespace CalreTec.TIBootAndFlash
{
    public class TiBootAndFlashEventArgs : EventArgs
    {
        public string Message { get; set; }
        public Exception Error { get; set; }
        /// <summary>
        /// Decimal; the simulator first stores the raw parsed percentage here and then overwrites
        /// it with the scaled 0–100 value.
        /// </summary>
        public decimal Progress { get; set; }
        public bool Result { get; set; }
        public object Object { get; set; }

        public TiBootAndFlashEventArgs()
        {
        }

        public TiBootAndFlashEventArgs(string message)
        {
            Message = message;
        }

        public TiBootAndFlashEventArgs(bool result)
        {
            Result = result;
        }

        public TiBootAndFlashEventArgs(int progress)
        {
            Progress = progress;
        }

        public TiBootAndFlashEventArgs(Exception error)
        {
            Error = error;
        }

        public TiBootAndFlashEventArgs(string message, Exception error) : this(message)
        {
            Error = error;
        }

        public TiBootAndFlashEventArgs(string message, decimal progress, object obj) : this(message)
        {
            Object = obj;
            Progress = progress;
        }
    }
}
