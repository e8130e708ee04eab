using System;
using System.Threading.Tasks;
using System.Xml;

namespace Talmevel.Xml
{
    /// <summary>
    /// The wrapper class for <c>XmlWriter</c>
    /// </summary>
    public class XmlWriterWrapper : IXmlWriter
    {
        private readonly XmlWriter _xmlWriter;

        public XmlWriterWrapper(XmlWriter xmlWriter)
        {
            _xmlWriter = xmlWriter ?? throw new ArgumentNullException(nameof(xmlWriter));
        }

        public async Task WriteStartDocumentAsync()
        {
            await _xmlWriter.WriteStartDocumentAsync().ConfigureAwait(false);
        }

        public async Task WriteEndDocumentAsync()
        {
            await _xmlWriter.WriteEndDocumentAsync().ConfigureAwait(false);
        }

        public async Task WriteStartElementAsync(string prefix, string localName, string ns)
        {
            await _xmlWriter.WriteStartElementAsync(prefix, localName, ns).ConfigureAwait(false);
        }

        public async Task WriteEndElementAsync()
        {
            await _xmlWriter.WriteEndElementAsync().ConfigureAwait(false);
        }

        public async Task WriteAttributeStringAsync(string prefix, string localName, string ns, string value)
        {
            await _xmlWriter.WriteAttributeStringAsync(prefix, localName, ns, value).ConfigureAwait(false);
        }

        public void WriteValue(string value)
        {
            _xmlWriter.WriteValue(value);
        }

        public void WriteValue(DateTime value)
        {
            _xmlWriter.WriteValue(value);
        }

        public async Task FlushAsync()
        {
            await _xmlWriter.FlushAsync().ConfigureAwait(false);
        }

        public void Close()
        {
            _xmlWriter.Close();
        }
    }
}
