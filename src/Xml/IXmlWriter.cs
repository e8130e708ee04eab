using System;
using System.Threading.Tasks;

namespace Talmevel.Xml
{
    /// <summary>
    /// Call order follows XmlWriter: WriteStartDocumentAsync first, then elements, with each
    /// WriteStartElementAsync paired with a WriteEndElementAsync, then WriteEndDocumentAsync,
    /// FlushAsync and Close. Values and attributes go to the innermost open element, and an
    /// attribute must be written before that element's content.
    /// </summary>
    public interface IXmlWriter
    {
        /// <summary>
        /// Writes the XML declaration with the version "1.0" and the standalone attribute.
        /// </summary>
        Task WriteStartDocumentAsync();

        /// <summary>
        /// Closes any open elements or attributes and puts the writer back in the Start state.
        /// </summary>
        Task WriteEndDocumentAsync();

        /// <summary>
        /// Writes out the specified start tag and associates it with the given namespace.
        /// </summary>
        /// <param name="prefix">The namespace prefix of the element.</param>
        /// <param name="localName">The local name of the element.</param>
        /// <param name="ns">The namespace URI to associate with the element.</param>
        Task WriteStartElementAsync(string prefix, string localName, string ns);

        /// <summary>
        /// Closes one element and pops the corresponding namespace scope.
        /// </summary>
        Task WriteEndElementAsync();

        /// <summary>
        /// Writes out the attribute with the specified prefix and value.
        /// </summary>
        /// <param name="prefix">The namespace prefix of the attribute.</param>
        /// <param name="localName">The local name of the attribute.</param>
        /// <param name="ns">The namespace URI to associate with the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        Task WriteAttributeStringAsync(string prefix, string localName, string ns, string value);

        /// <summary>
        /// Writes out a string value.
        /// </summary>
        ///  <param name="value">The value to write.</param>
        void WriteValue(string value);

        /// <summary>
        /// Writes out a date and time value.
        /// </summary>
        /// <param name="value">The value to write.</param>
        void WriteValue(DateTime value);

        /// <summary>
        /// Flushes whatever is in the buffer to the underlying streams and flushes the underlying stream.
        /// </summary>
        Task FlushAsync();

        /// <summary>
        /// Closes the XmlWriter.
        /// </summary>
        void Close();
    }
}
