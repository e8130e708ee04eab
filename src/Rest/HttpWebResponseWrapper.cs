/*
 * Puts an HttpWebResponse behind IHttpWebResponse, forwarding its status, length, headers and
 * Close, and wrapping its body stream in a StreamWrapper.
 */
using System;
using System.Net;

namespace Talmevel.Rest
{
    public class HttpWebResponseWrapper : IHttpWebResponse
    {
        private readonly HttpWebResponse _httpWebResponse;

        public HttpWebResponseWrapper(HttpWebResponse httpWebResponse)
        {
            _httpWebResponse = httpWebResponse ?? throw new ArgumentNullException(nameof(httpWebResponse));
        }

        /// <summary>
        /// The value is -1 when the response carries no length.
        /// </summary>
        public long ContentLength
        {
            get
            {
                return _httpWebResponse.ContentLength;
            }
        }

        public HttpStatusCode StatusCode
        {
            get
            {
                return _httpWebResponse.StatusCode;
            }
        }

        public IStream GetResponseStream()
        {
            // Each call wraps the response stream anew; closing the response also closes that
            // stream.
            return new StreamWrapper(_httpWebResponse.GetResponseStream());
        }

        public void Close()
        {
            _httpWebResponse.Close();
        }

        public string GetHeaderValue(string headerName)
        {
            // The header indexer returns null for a header that is absent.
            return _httpWebResponse.Headers[headerName];
        }
    }
}
