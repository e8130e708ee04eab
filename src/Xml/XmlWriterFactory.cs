using System.Xml;

namespace Talmevel.Xml
{
    public class XmlWriterFactory : IXmlWriterFactory
    {
        public IXmlWriter CreateXmlWriter(string filePath, XmlWriterSettings settings)
        {
            return new XmlWriterWrapper(XmlWriter.Create(filePath, settings));
        }
    }
}
