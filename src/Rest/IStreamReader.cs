using System;
using System.Threading.Tasks;

namespace Talmevel.Rest
{
    /// <summary>
    /// A class that reads from a stream.
    /// </summary>
    public interface IStreamReader : IDisposable
    {
        /// <summary>
        /// Mirrors StreamReader.Read: returns the number of chars read, and zero at end of stream.
        /// </summary>
        int Read(char[] buffer, int index, int count);
        Task<string> ReadToEndAsync();
    }
}
