/*
 * Wraps Task.Delay behind ITask so waits, such as the runner's polling delay, go through an
 * injected interface.
 */
using System;
using System.Threading.Tasks;

namespace Talmevel.SessionUpload
{
    public class TaskWrapper : ITask
    {
        public async Task Delay(TimeSpan timeout)
        {
            await Task.Delay(timeout).ConfigureAwait(false);
        }
    }
}
