/*
 * Scripts HTTP for the REST tests. Replies are queued with Reply and Fail, and each
 * CreateHttpWebRequest takes the next one and binds it to a FakeRequest, so replies are used in
 * the order the requests are created. A reply runs only when its response is asked for, so a Fail
 * throws its WebException at that moment. The same object then judges that exception by comparing
 * its message with "401", "403" or "400". FakeRequest records the method, headers, cookies and
 * body for the asserts, while LostConnection and SignedInUser fix the connection and sign-in state
 * that the clients read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Talmevel.Authorization;
using Talmevel.Rest;

namespace Talmevel.Tests
{
    /// <summary>
    /// A web of scripted replies, one a request in order, for the error paths that the stand-in
    /// platform does not take. A reply is a response, or a WebException whose message is its status.
    /// </summary>
    internal class FakeHttp : IHttpWebRequestFactory, IWebExceptionChecker
    {
        /// <summary>
        /// Replies are held as functions, so a Fail throws only when the response is requested, not
        /// when it is queued; Dequeue on an empty queue throws InvalidOperationException, so a
        /// request beyond the scripted ones fails the test.
        /// </summary>
        private readonly Queue<Func<IHttpWebResponse>> _replies = new Queue<Func<IHttpWebResponse>>();

        /// <summary>
        /// Every created request, in creation order, so a test can read, say, Requests[1] as the
        /// second request sent.
        /// </summary>
        public List<FakeRequest> Requests { get; } = new List<FakeRequest>();

        /// <summary>
        /// Returns this so calls chain: Fail().Reply(OK, json) makes the first request fail and the
        /// second succeed.
        /// </summary>
        public FakeHttp Reply(HttpStatusCode status, string body, string setCookie = null)
        {
            _replies.Enqueue(() => new FakeResponse(status, body, setCookie));
            return this;
        }

        /// <summary>
        /// The default "lost" matches none of the status checks below, so it acts as a dropped
        /// connection rather than an HTTP status.
        /// </summary>
        public FakeHttp Fail(string status = "lost")
        {
            _replies.Enqueue(() => throw new WebException(status));
            return this;
        }

        public IHttpWebRequest CreateHttpWebRequest(Uri requestUri)
        {
            // The reply is fixed when the request is created, so the order of creation, not of
            // response calls, decides which reply a request gets.
            var request = new FakeRequest(requestUri, _replies.Dequeue());
            Requests.Add(request);
            return request;
        }

        /// <summary>
        /// The status travels in the message: Fail("401") throws a WebException with message "401",
        /// which this reports as unauthorized.
        /// </summary>
        public bool IsUnauthorizedOrForbiddenStatus(WebException e) => e.Message == "401" || e.Message == "403";

        public bool IsBadRequestStatus(WebException e) => e.Message == "400";
    }

    internal class FakeRequest : IHttpWebRequest
    {
        private readonly Func<IHttpWebResponse> _reply;

        public FakeRequest(Uri uri, Func<IHttpWebResponse> reply)
        {
            Uri = uri;
            _reply = reply;
        }

        public Uri Uri { get; }
        public string Method { get; set; }
        public string ContentType { get; set; }
        public long ContentLength { get; set; }
        /// <summary>
        /// AddHeader assigns through the indexer, so a repeated header name keeps only its last
        /// value.
        /// </summary>
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();
        public List<Cookie> Cookies { get; } = new List<Cookie>();
        /// <summary>
        /// Whatever the client writes through GetRequestStream lands here and stays readable for
        /// the asserts through ToArray.
        /// </summary>
        public MemoryStream Body { get; } = new MemoryStream();

        public IStream GetRequestStream() => new StreamWrapper(Body);

        public Task<IStream> GetRequestStreamAsync() => Task.FromResult(GetRequestStream());

        /// <summary>
        /// Each call runs the reply again: for Reply it builds a new FakeResponse, for Fail it
        /// throws again.
        /// </summary>
        public IHttpWebResponse GetHttpWebResponse() => _reply();

        public Task<IHttpWebResponse> GetHttpWebResponseAsync() => Task.FromResult(_reply());

        /// <summary>
        /// Clearing stands for a new cookie container: cookies added earlier are dropped.
        /// </summary>
        public void CreateNewCookieContainer()
        {
            Cookies.Clear();
        }

        public void AddCookie(Cookie cookie)
        {
            Cookies.Add(cookie);
        }

        public void AddHeader(string name, string value)
        {
            Headers[name] = value;
        }
    }

    internal class FakeResponse : IHttpWebResponse
    {
        private readonly byte[] _body;
        private readonly string _setCookie;

        public FakeResponse(HttpStatusCode status, string body, string setCookie)
        {
            StatusCode = status;
            // An empty body string gives zero bytes, so ContentLength is 0 and the stream is
            // empty.
            _body = Encoding.UTF8.GetBytes(body);
            _setCookie = setCookie;
        }

        public long ContentLength => _body.Length;
        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// A new MemoryStream on each call, so the body can be read again from its start.
        /// </summary>
        public IStream GetResponseStream() => new StreamWrapper(new MemoryStream(_body));

        /// <summary>
        /// Nothing to release, since every stream handed out is a separate in-memory copy.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Only Set-Cookie is answered, with the raw string given to Reply, which may hold several
        /// comma-joined cookies; any other header gives null.
        /// </summary>
        public string GetHeaderValue(string headerName) => headerName == "Set-Cookie" ? _setCookie : null;
    }

    /// <summary>
    /// A connection that is lost, and comes back or not when the user is asked.
    /// </summary>
    internal class LostConnection : IInternetChecker
    {
        /// <summary>
        /// What TryToReconnectToInternet answers; false by default, so after a failed request the
        /// client is told the connection did not come back.
        /// </summary>
        public bool Reconnects { get; set; }

        public bool IsConnectedToInternet() => false;

        public bool TryToReconnectToInternet() => Reconnects;
    }

    /// <summary>
    /// Always signed in, with fixed tokens and the domain "platform.test", from which the REST
    /// tests build their expected URLs and the "Bearer access" header; only its properties can be
    /// used, as every method throws NotSupportedException and both events drop their handlers.
    /// </summary>
    internal class SignedInUser : IAuthorizationManager
    {
        public bool IsSignedIn => true;
        public string AccessToken => "access";
        public string RefreshToken => "refresh";
        public string Username => "user";
        /// <summary>
        /// New for each instance, so a test compares against its own instance's value, such as the
        /// userId in a SOAP body.
        /// </summary>
        public Guid UserId { get; } = Guid.NewGuid();
        public string Domain => "platform.test";
        public event EventHandler UserSignedIn { add { } remove { } }
        public event EventHandler UserSignedOut { add { } remove { } }
        public void LoadCachedTokens() => throw new NotSupportedException();
        public void RefreshAccessToken() => throw new NotSupportedException();
        public void LaunchWebSignIn() => throw new NotSupportedException();
        public void SignOut() => throw new NotSupportedException();
    }
}
