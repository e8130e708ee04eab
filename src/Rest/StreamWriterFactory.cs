/*
 * Wraps the IStream's underlying Stream in a StreamWriter, which writes UTF-8 without a byte order
 * mark.
 */
using System.IO;

namespace Talmevel.Rest
{
    public class StreamWriterFactory : IStreamWriterFactory
    {
        public IStreamWriter CreateStreamWriter(IStream stream)
        {
            return new StreamWriterWrapper(new StreamWriter(stream.GetStream()));
        }
    }
}
