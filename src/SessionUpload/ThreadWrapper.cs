using System;
using System.Threading;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// A wrapper to make it easy to mock thread sleeping
    /// </summary>
    public class ThreadWrapper : IThread
    {
        /// <summary>
        /// Suspends the current thread for the specified amount of time
        /// </summary>
        /// <param name="timeout">The time to sleep</param>
        public void Sleep(TimeSpan timeout)
        {
            // Blocks the calling thread; a negative span other than -1 ms throws, and
            // TimeSpan.Zero only yields the remaining timeslice.
            Thread.Sleep(timeout);
        }
    }
}
