using System.Diagnostics;

namespace Talmevel.Authorization
{
    /// <summary>
    /// The wrapper class for <c>Process</c>
    /// </summary>
    public class ProcessWrapper : IProcess
    {
        public void Start(string fileName)
        {
            // A URL passed here opens with the system's default handler, such as the browser.
            Process.Start(fileName);
        }
    }
}
