using System.Threading;
using System.Threading.Tasks;

namespace CalreTec.Extensions
{
    public static class WaitHandleExtensions
    {
        /// <summary>
        /// True when the handle is signalled, false when the timeout (milliseconds, -1 = infinite) passes first.
        /// </summary>
        public static Task<bool> WaitOneAsync(this WaitHandle handle, int millisecondsTimeout)
        {
            var tcs = new TaskCompletionSource<bool>();
            var registration = ThreadPool.RegisterWaitForSingleObject(handle, (state, timedOut) => tcs.TrySetResult(!timedOut),
                null, millisecondsTimeout, true);
            tcs.Task.ContinueWith(t => registration.Unregister(null));
            return tcs.Task;
        }
    }
}
