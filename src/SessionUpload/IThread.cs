using System;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// An interface to be implemented by any future thread wrapper classes
    /// Make it easy to mock thread sleeping
    /// </summary>
    public interface IThread
    {
        /// <summary>
        /// Suspends a thread for the given amount of time
        /// </summary>
        /// <param name="timeout">The time to sleep</param>
        void Sleep(TimeSpan timeout);
    }
}
