using System;

namespace Talmevel.Rest
{
    /// <summary>
    /// A factory that creates instances of <see cref="IHttpWebRequest"/>.
    /// </summary>
    public interface IHttpWebRequestFactory
    {
        /// <summary>
        /// Creates an <see cref="IHttpWebRequest"/> for the specified <see cref="Uri"/>
        /// </summary>
        /// <param name="requestUri">The URI of the HTTP request.</param>
        /// <returns>The new sequest instance.</returns>
        IHttpWebRequest CreateHttpWebRequest(Uri requestUri);
    }
}
