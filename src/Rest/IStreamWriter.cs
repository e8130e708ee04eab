using System;
using System.Threading.Tasks;

namespace Talmevel.Rest
{
    /// <summary>
    /// A class that writes to a stream.
    /// </summary>
    public interface IStreamWriter : IDisposable
    {
        /// <summary>
        /// Writes the given value to the stream asynchronously.
        /// </summary>
        /// <param name="value">The value to be written to the stream.</param>
        /// <returns>A Task that represents the asynchronous operation.</returns>
        Task WriteAsync(string value);
    }
}
