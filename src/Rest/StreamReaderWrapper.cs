/*
 * Exposes a StreamReader through IStreamReader. Disposing the wrapper disposes the reader and,
 * with it, the stream it reads.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Talmevel.Rest
{
    public sealed class StreamReaderWrapper : IStreamReader
    {
        private readonly StreamReader _streamReader;

        public StreamReaderWrapper(StreamReader streamReader)
        {
            _streamReader = streamReader ?? throw new ArgumentNullException(nameof(streamReader));
        }

        public void Dispose()
        {
            _streamReader.Dispose();
        }

        /// <summary>
        /// Returns the number of characters read, or 0 at the end of the stream, which ends the
        /// caller's read loop.
        /// </summary>
        public int Read(char[] buffer, int index, int count)
        {
            return _streamReader.Read(buffer, index, count);
        }

        public async Task<string> ReadToEndAsync()
        {
            return await _streamReader.ReadToEndAsync();
        }       
    }
}
