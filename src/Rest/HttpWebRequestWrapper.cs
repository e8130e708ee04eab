/*
 * Adapts an HttpWebRequest to IHttpWebRequest by passing each property and call straight to the
 * wrapped instance. Returned streams are wrapped in StreamWrapper and responses in
 * HttpWebResponseWrapper. Callers set Method, ContentType, ContentLength and headers first, then
 * open the request stream, then ask for the response. HttpWebRequest itself requires that order,
 * since it locks its headers once the request stream is taken.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace Talmevel.Rest {
    public class HttpWebRequestWrapper : IHttpWebRequest {
        private readonly HttpWebRequest _httpWebRequest;

        public HttpWebRequestWrapper(HttpWebRequest httpWebRequest) {
            // A null request is rejected at construction, so every member can use the field
            // without checking it.
            _httpWebRequest = httpWebRequest ?? throw new ArgumentNullException(nameof(httpWebRequest));
        }

        public string Method {
            get { return _httpWebRequest.Method; }
            set { _httpWebRequest.Method = value; }
        }

        public string ContentType {
            get { return _httpWebRequest.ContentType; }
            set { _httpWebRequest.ContentType = value; }
        }

        public long ContentLength {
            get { return _httpWebRequest.ContentLength; }
            set { _httpWebRequest.ContentLength = value; }
        }

        public IStream GetRequestStream() {
            return new StreamWrapper(_httpWebRequest.GetRequestStream());
        }

        public async Task<IStream> GetRequestStreamAsync() {
            return new StreamWrapper(await _httpWebRequest.GetRequestStreamAsync().ConfigureAwait(false));
        }

        public IHttpWebResponse GetHttpWebResponse() {
            // The as cast yields null for a response that is not an HttpWebResponse, and that null
            // is what the response wrapper receives.
            return new HttpWebResponseWrapper(_httpWebRequest.GetResponse() as HttpWebResponse);
        }

        public async Task<IHttpWebResponse> GetHttpWebResponseAsync() {
            return new HttpWebResponseWrapper(await _httpWebRequest.GetResponseAsync().ConfigureAwait(false) as HttpWebResponse);
        }

        public void CreateNewCookieContainer() {
            // Replaces any existing container, so cookies added before this call are dropped.
            _httpWebRequest.CookieContainer = new CookieContainer();
        }

        public void AddHeader(string name, string value) {
            // Headers.Add throws ArgumentException for restricted headers such as Content-Type, so
            // set that one through ContentType instead.
            _httpWebRequest.Headers.Add(name, value);
        }

        public void AddCookie(Cookie cookie) {
            // CookieContainer is null on a new HttpWebRequest until CreateNewCookieContainer runs,
            // so that call must come first.
            _httpWebRequest.CookieContainer.Add(cookie);
        }
    }
}
