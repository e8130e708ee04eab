using System.Net;

namespace Talmevel.Rest
{
    /// <summary>
    /// Represents the response from an HTTP server.
    /// </summary>
    public interface IHttpWebResponse
    {
        /// <summary>
        /// Gets the length of the content returned by the request.
        /// </summary>
        long ContentLength { get; }

        /// <summary>
        /// Gets the status of the response.
        /// </summary>
        HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Gets the stream that is used to read the body of the response from the server.
        /// </summary>
        /// <returns>An <see cref="IStream"/> containing the contents of the stream.</returns>
        IStream GetResponseStream();

        /// <summary>
        /// Closes the response stream and releases all resources used by the current instance of <see cref="IHttpWebResponse"/>.
        /// </summary>
        void Close();

        /// <summary>
        /// Gets the given response header value.
        /// </summary>
        string GetHeaderValue(string headerName);
    }
}
