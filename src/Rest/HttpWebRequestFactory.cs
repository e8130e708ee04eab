/*
 * Builds an HttpWebRequest for the URI and wraps it; a non-HTTP URI fails the cast with
 * InvalidCastException.
 */
using System;
using System.Net;

namespace Talmevel.Rest {
    public class HttpWebRequestFactory : IHttpWebRequestFactory {
        public IHttpWebRequest CreateHttpWebRequest(Uri requestUri) {
            return new HttpWebRequestWrapper((HttpWebRequest)WebRequest.Create(requestUri));
        }
    }
}
