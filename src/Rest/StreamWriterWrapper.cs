/*
 * Exposes a StreamWriter through IStreamWriter for asynchronous string writes.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Talmevel.Rest
{
    public sealed class StreamWriterWrapper : IStreamWriter
    {
        private readonly StreamWriter _streamWriter;

        public StreamWriterWrapper(StreamWriter streamWriter)
        {
            _streamWriter = streamWriter ?? throw new ArgumentNullException(nameof(streamWriter));
        }

        /// <summary>
        /// Disposing flushes any buffered text and closes the underlying stream, so it must come
        /// after the last WriteAsync has completed.
        /// </summary>
        public void Dispose()
        {
            _streamWriter.Dispose();
        }

        public async Task WriteAsync(string value)
        {
            await _streamWriter.WriteAsync(value);
        }
    }
}
