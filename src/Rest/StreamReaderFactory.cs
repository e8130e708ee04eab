/*
 * Wraps the IStream's underlying Stream in a StreamReader, which defaults to UTF-8 and detects a
 * byte order mark.
 */
using System.IO;

namespace Talmevel.Rest
{
    public class StreamReaderFactory : IStreamReaderFactory
    {
        public IStreamReader CreateStreamReader(IStream stream)
        {
            return new StreamReaderWrapper(new StreamReader(stream.GetStream()));
        }
    }
}
