/*
 * Wraps a Stream behind IStream. GetStream hands out the same underlying stream, so readers and
 * writers built on it share its position and lifetime.
 */
using System;
using System.IO;

namespace Talmevel.Rest
{
    public sealed class StreamWrapper : IStream
    {
        private readonly Stream _stream;

        public StreamWrapper(Stream stream)
        {
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        public void Dispose()
        {
            _stream.Dispose();
        }

        public Stream GetStream()
        {
            return _stream;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
        }
    }
}
