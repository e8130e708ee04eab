using System.Xml;

namespace Talmevel.Xml
{
    /// <summary>
    /// Interface for a factory for creating instances of <see cref="IXmlWriter"/>
    /// </summary>
    public interface IXmlWriterFactory
    {
        /// <summary>
        /// Creates a new <see cref="IXmlWriter"/> instance using the specified filename.
        /// </summary>
        /// <param name="filePath">The file where XmlWriter will write XML to.</param>
        /// <param name="settings">The <see cref="XmlWriterSettings"/> object used to configure the new XmlWriter instance. By default, conformance level is set to ConformanceLevel.Auto</param>
        /// <returns>The new <see cref="IXmlWriter"/> instance.</returns>
        IXmlWriter CreateXmlWriter(string filePath, XmlWriterSettings settings);
    }
}
