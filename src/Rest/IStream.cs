using System;
using System.IO;

namespace Talmevel.Rest
{
    /// <summary>
    /// A base interface for a stream.
    /// </summary>
    public interface IStream : IDisposable
    {
        /// <summary>
        /// Gets the underlying <see cref="Stream"/>.
        /// </summary>
        /// <returns>The <see cref="Stream"/> within the <see cref="IStream"/> implementation.</returns>
        Stream GetStream();

        /// <summary>
        /// Same argument order as Stream.Write: count bytes are taken from buffer, starting at
        /// offset.
        /// </summary>
        void Write(byte[] buffer, int offset, int count);
    }
}
