using System;
using System.Threading.Tasks;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// An interface describing static task methods.
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// Delays the async execution for the given time span.
        /// </summary>
        /// <param name="timeout">Time span to wait.</param>
        /// <returns>A task with Delay.</returns>
        Task Delay(TimeSpan timeout);
    }
}
