/*
 * Finds the user's personal folder id in two HTTP steps. First a GET to the legacy login address
 * with a bearer header returns Set-Cookie text, and the authorization cookie value is cut out of
 * it. Then that value is sent as a cookie with a SOAP POST to the folder service, whose XML reply
 * is turned into a Guid and stored in PersonalFolderId. Each step runs through the same
 * reconnect-and-retry wrapper, and a 401 or 403 on either becomes TalmevelAuthExpiredException.
 * PersonalFolderId holds Guid.Empty until LoadPersonalFolderIdAsync finishes, so callers must
 * await that first.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

using Talmevel.Authorization;
using Talmevel.Rest;
using Talmevel.Xml;

namespace Talmevel.SessionUpload
{
    public class FolderManager : IFolderManager
    {
        private readonly IAuthorizationManager _authorizationManager;
        private readonly IHttpWebRequestFactory _httpWebRequestFactory;
        private readonly IWebExceptionChecker _webExceptionChecker;
        private readonly IInternetChecker _internetChecker;
        private readonly IStreamReaderFactory _streamReaderFactory;
        private readonly IPersonalFolderSerializer _personalFolderSerializer;

        public FolderManager(
            IAuthorizationManager authorizationManager,
            IHttpWebRequestFactory httpWebRequestFactory,
            IWebExceptionChecker webExceptionChecker,
            IInternetChecker internetChecker,
            IStreamReaderFactory streamReaderFactory,
            IPersonalFolderSerializer personalFolderSerializer)
        {
            _authorizationManager = authorizationManager ?? throw new ArgumentNullException(nameof(authorizationManager));
            _httpWebRequestFactory = httpWebRequestFactory ?? throw new ArgumentNullException(nameof(httpWebRequestFactory));
            _webExceptionChecker = webExceptionChecker ?? throw new ArgumentNullException(nameof(webExceptionChecker));
            _internetChecker = internetChecker ?? throw new ArgumentNullException(nameof(internetChecker));
            _streamReaderFactory = streamReaderFactory ?? throw new ArgumentNullException(nameof(streamReaderFactory));
            _personalFolderSerializer = personalFolderSerializer ?? throw new ArgumentNullException(nameof(personalFolderSerializer));
        } 

        #region IFolderManager

        /// <summary>
        /// Written only by LoadPersonalFolderIdAsync; a later successful load overwrites it, and a
        /// failed second step leaves the earlier value in place.
        /// </summary>
        public Guid PersonalFolderId { get; private set; }

        public async Task LoadPersonalFolderIdAsync()
        {
            // The lambda below captures this variable, which is how the retried call hands its
            // result back; it stays empty when no matching cookie value is found.
            var authorizationCookie = string.Empty;

            // retrieve talmevel authorization cookie
            await RunRestFuncWithRetryAsync(async () => authorizationCookie = await GetAuthorizationCookieAsync().ConfigureAwait(false)).ConfigureAwait(false);

            // An empty or blank result stops here with TalmevelRestException, before any folder
            // request is sent.
            if (string.IsNullOrWhiteSpace(authorizationCookie)) 
            {
                throw new TalmevelRestException("Could not find authorization cookie");
            }

            // retrieve personal folder id to assign to instance
            await RunRestFuncWithRetryAsync(async () => PersonalFolderId = await GetPersonalFolderIdAsync(authorizationCookie).ConfigureAwait(false)).ConfigureAwait(false);
        }

        #endregion IFolderManager

        #region Helper Methods

        /// <summary>
        /// Runs restFunc, and only when a WebException arrives while the internet check reports no
        /// connection, tries to reconnect and then calls itself to run restFunc again. With a
        /// connection present the WebException propagates unchanged. Each successful reconnect
        /// allows another attempt, with no cap on their number.
        /// </summary>
        private async Task RunRestFuncWithRetryAsync(Func<Task> restFunc)
        {
            try
            {
                await restFunc().ConfigureAwait(false);
            }
            catch (WebException) when (!_internetChecker.IsConnectedToInternet())
            {
                if (_internetChecker.TryToReconnectToInternet())
                {
                    // If the upload was interrupted due to an internet connection
                    // problem, and we are able to reconnect, then re-try the upload.
                    await RunRestFuncWithRetryAsync(restFunc).ConfigureAwait(false);
                }
                else
                {
                    // Failing to reconnect is reported as a cancellation with no token attached.
                    throw new OperationCanceledException();
                }
            }
        } 

        /// <summary>
        /// Reads the Set-Cookie text from the login reply and scans it for the authorization
        /// cookie, skipping occurrences whose value is empty.
        /// </summary>
        private async Task<string> GetAuthorizationCookieAsync()
        {
            var getAuthWebRequest = GetAuthCookieWebRequest();
            var getAuthWebResponse = await GetHttpWebResponseOrThrowAsync(getAuthWebRequest).ConfigureAwait(false);

            var responseHeaders = getAuthWebResponse.GetHeaderValue(RestConstants.SetCookieHeaderName);
            // The header text is already copied into a string, so the response can be closed
            // before parsing.
            getAuthWebResponse.Close();

            var authorizationCookie = string.Empty;
            // Example with cookie name N and header text "x=1, N=abc; path=/": the text is cut to
            // start after N plus one character (the "="), giving "abc; path=/", and the value up
            // to ";" is "abc". An empty value such as "N=;" keeps the loop searching the rest of
            // the text for the next N.
            while (responseHeaders.IndexOf(RestConstants.AuthCookieName, StringComparison.InvariantCulture) >= 0)
            {
                // look through all of the Set-Cookie response headers for the needed cookie
                // some other api calls require cookies that are not of interest to us
                responseHeaders = responseHeaders.Substring(responseHeaders.IndexOf(RestConstants.AuthCookieName, StringComparison.InvariantCulture)
                    + RestConstants.AuthCookieName.Length + 1);
                var cookieValueEndIndex = responseHeaders.IndexOf(";", StringComparison.InvariantCulture);
                // Without a ";" the value runs to the end of the remaining text.
                authorizationCookie = responseHeaders.Substring(0, cookieValueEndIndex > -1 ? cookieValueEndIndex : responseHeaders.Length);

                if (!string.IsNullOrWhiteSpace(authorizationCookie)) break;
            }

            return authorizationCookie;
        }

        /// <summary>
        /// Sends the SOAP request, reads the whole XML reply as text and hands it to the
        /// serializer, which produces the Guid.
        /// </summary>
        private async Task<Guid> GetPersonalFolderIdAsync(string authorizationCookie)
        {
            // Get the httpWebRequest
            var httpWebRequest = await GetPersonalFolderIdWebRequestAsync(authorizationCookie).ConfigureAwait(false);
            // An expired token surfaces here as TalmevelAuthExpiredException, not as a
            // WebException, so the retry wrapper does not loop on it.
            var httpWebResponse = await GetHttpWebResponseOrThrowAsync(httpWebRequest).ConfigureAwait(false);
            var stream = httpWebResponse.GetResponseStream();

            // get xml result response
            var response = string.Empty;
            using (var streamReader = _streamReaderFactory.CreateStreamReader(stream))
            {
                response = await streamReader.ReadToEndAsync().ConfigureAwait(false);
            }

            // The response is closed only after the reader has drained its stream.
            httpWebResponse.Close();

            return _personalFolderSerializer.GetPersonalFolderIdFromXml(response);
        }

        /// <summary>
        /// The login GET carries no body, so ContentLength is 0, and its only credential is the
        /// bearer header added below.
        /// </summary>
        private IHttpWebRequest GetAuthCookieWebRequest()
        {
            var requestUri = new Uri("https://" + _authorizationManager.Domain + SessionUploadConstants.LegacyLoginSuffix);
            var httpWebRequest = _httpWebRequestFactory.CreateHttpWebRequest(requestUri);
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = RestConstants.JsonContentType;
            httpWebRequest.ContentLength = 0;

            AddAuthorizationHeader(httpWebRequest);

            return httpWebRequest;
        }

        /// <summary>
        /// Builds the SOAP POST in order: the body template gets the user id, a fresh container
        /// gets the cookie, and the body is written last.
        /// </summary>
        private async Task<IHttpWebRequest> GetPersonalFolderIdWebRequestAsync(string authorizationCookie)
        {
            var requestUri = new Uri("https://" + _authorizationManager.Domain + SessionUploadConstants.FolderServiceSuffix);
            var httpWebRequest = _httpWebRequestFactory.CreateHttpWebRequest(requestUri);
            var requestBody = SessionUploadConstants.PersonalFolderRequestBody.Replace(SessionUploadConstants.UserIdToken, _authorizationManager.UserId.ToString());

            // ContentLength must be the UTF-8 byte count, which differs from requestBody.Length
            // whenever the text holds non-ASCII characters.
            var requestBodyBuffer = Encoding.UTF8.GetBytes(requestBody);

            httpWebRequest.AddHeader(RestConstants.SoapHeaderName, SessionUploadConstants.SoapFolderHeaderValue);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = RestConstants.SoapContentType;
            httpWebRequest.ContentLength = requestBodyBuffer.Length;

            // CookieContainer.Add rejects a Cookie with no Domain, so it gets the same domain the
            // request URI is built from.
            var cookie = new Cookie(RestConstants.AuthCookieName, authorizationCookie)
            {
                Domain = _authorizationManager.Domain
            };
            // AddCookie goes straight to the request's container, which does not exist until this
            // call creates it.
            httpWebRequest.CreateNewCookieContainer();
            httpWebRequest.AddCookie(cookie);

            // Method, headers and length must all be set before the request stream is opened; the
            // full buffer is written in one call and the stream is then disposed.
            using (var requestStream = await httpWebRequest.GetRequestStreamAsync().ConfigureAwait(false))
            {
                requestStream.Write(requestBodyBuffer, 0, requestBodyBuffer.Length);
            }

            return httpWebRequest;
        }

        private void AddAuthorizationHeader(IHttpWebRequest httpWebRequest)
        {
            // Puts the current access token into the bearer template, e.g. token abc gives "Bearer
            // abc".
            httpWebRequest.AddHeader(RestConstants.AuthHeaderName, SessionUploadConstants.AuthHeaderValue.Replace(SessionUploadConstants.AccessTokenToken, _authorizationManager.AccessToken));
        }

        /// <summary>
        /// Maps 401/403 to TalmevelAuthExpiredException. Other WebExceptions propagate to the retry
        /// logic.
        /// </summary>
        private async Task<IHttpWebResponse> GetHttpWebResponseOrThrowAsync(IHttpWebRequest httpWebRequest)
        {
            try
            {
                return await httpWebRequest.GetHttpWebResponseAsync().ConfigureAwait(false);
            }
            catch (WebException ex) when (_webExceptionChecker.IsUnauthorizedOrForbiddenStatus(ex))
            {
                // The new exception carries no message or inner exception, so the original status
                // and WebException are not kept.
                throw new TalmevelAuthExpiredException();
            }
        }

        #endregion Helper Methods
    }
}
