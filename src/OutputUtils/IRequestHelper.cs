using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace OutputUtils
{
    /// <summary>
    /// Helper interface for making requests to a remote host.
    /// </summary>
    public interface IRequestHelper : IDisposable
    {
        /// <summary>
        /// Authenticates all future requests using the provided access token. The client will be responsible for passing in a valid access token.
        /// </summary>
        /// <param name="accessToken"></param>
        void AuthenticateRequests(string accessToken);

        /// <summary>
        /// Sends an Http Request to the provided endpoint, and sends back the contents of the endpoint as a string.
        /// </summary>
        /// <param name="endpoint"></param>
        /// <returns>
        /// A string containing the contents of the endpoint. The client is responsible for handling it if it returns null. 
        /// </returns>
        Task<string> SendGetRequestAsync(string endpoint);

        /// <summary>
        /// Returns the HttpClient being wrapped by the current instance of <see cref="IRequestHelper"/>
        /// </summary>
        /// <returns>
        /// Returns a reference to the HttpClient Object being wrapped by the class.
        /// </returns>
        HttpClient GetHttpClient();

        /// <summary>
        /// Sends an Http Request to the provided endpoint, and sends back the content of the response as an HttpResponseMessage (in our own Helpers and Utilities)
        /// </summary>
        /// <param name="endpoint"></param>
        /// <returns></returns>
        Task<HttpResponseMessage> SendGetRequestResponseMessageAsync(string endpoint);
    }
}
