using System.Net;
using System.Threading.Tasks;

namespace Talmevel.Rest
{
    /// <summary>
    /// A service use to make requests to http servers.
    /// </summary>
    public interface IHttpWebRequest
    {
        /// <summary>
        /// Gets or sets the method for the request.
        /// </summary>
        string Method { get; set; }

        /// <summary>
        /// Gets or sets the content type of the request data being sent.
        /// </summary>
        string ContentType { get; set; }

        /// <summary>
        /// Gets or sets the Content-length in the request.
        /// </summary>
        long ContentLength { get; set; }

        /// <summary>
        /// Gets the Stream used for writing data to the HTTP server.
        /// </summary>
        /// <returns>An instance of <see cref="IStream"/> that allows write operations.</returns>
        IStream GetRequestStream();

        /// <summary>
        /// Asynchronously gets the Stream used for writing data to the HTTP server.
        /// </summary>
        /// <returns>A Task that represents the asynchronous operation.</returns>
        /// The value of the TResult parameter contains An instance of <see cref="IStream"/> that allows write operations.
        Task<IStream> GetRequestStreamAsync();

        /// <summary>
        /// Returns a response from an Internet resource.
        /// </summary>
        /// <returns>An instance of <see cref="IHttpWebResponse"/> that contains the response from the Internet resource.</returns>
        IHttpWebResponse GetHttpWebResponse();

        /// <summary>
        /// Returns a response from an Internet resource as an asynchronous operation.
        /// </summary>
        /// <returns>A Task that represents the asynchronous operation.</returns>
        /// The value of the TResult parameter contains An instance of <see cref="IHttpWebResponse"/> that contains the response from the Internet resource.
        Task<IHttpWebResponse> GetHttpWebResponseAsync();

        /// <summary>
        /// Creates a new <see cref="CookieContainer"/>.
        /// </summary>
        void CreateNewCookieContainer();

        /// <summary>
        /// Adds a Cookie object to the collection that is associated with this request.
        /// </summary>
        void AddCookie(Cookie cookie);

        /// <summary>
        /// Allows the client to add one or more HTTP headers to be sent along with the request.
        /// </summary>
        /// <param name="name">Name of the header.</param>
        /// <param name="value">Value of the header.</param>
        void AddHeader(string name, string value);
    }
}
