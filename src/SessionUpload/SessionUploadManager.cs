/*
 * Wraps the session-upload REST resource: create (POST, expects 201), read and update by id (GET
 * and PUT, expect 200) and delete (DELETE, expects 200). Every call builds a fresh request with
 * the bearer header and an optional JSON body, and maps a 401 or 403 to
 * TalmevelAuthExpiredException. It then checks the status and deserializes the JSON reply into
 * SessionUploadInfo. Create, read and update go through a reconnect-and-retry wrapper; delete does
 * not. Create first loads the personal folder id through the folder manager and sends it as
 * FolderId.
 */
using System;
using System.Net;
using System.Threading.Tasks;

using Talmevel.Authorization;
using Talmevel.Rest;

namespace Talmevel.SessionUpload
{
    public class SessionUploadManager : ISessionUploadManager
    {
        private readonly IAuthorizationManager _authorizationManager;
        private readonly IHttpWebRequestFactory _httpWebRequestFactory;
        private readonly IStreamWriterFactory _streamWriterFactory;
        private readonly IStreamReaderFactory _streamReaderFactory;
        private readonly ISessionInfoSerializer _sessionInfoSerializer;
        private readonly IWebExceptionChecker _webExceptionChecker;
        private readonly IInternetChecker _internetChecker;
        /// <summary>
        /// Its PersonalFolderId is only valid after LoadPersonalFolderIdAsync, which
        /// CreateSessionUploadAsync awaits first.
        /// </summary>
        private readonly IFolderManager _folderManager;

        public SessionUploadManager(
            IAuthorizationManager authorizationManager,
            IHttpWebRequestFactory httpWebRequestFactory,
            IStreamWriterFactory streamWriterFactory,
            IStreamReaderFactory streamReaderFactory,
            ISessionInfoSerializer sessionInfoSerializer,
            IWebExceptionChecker webExceptionChecker,
            IInternetChecker internetChecker,
            IFolderManager folderManager)
        {
            _authorizationManager = authorizationManager ?? throw new ArgumentNullException(nameof(authorizationManager));
            _httpWebRequestFactory = httpWebRequestFactory ?? throw new ArgumentNullException(nameof(httpWebRequestFactory));
            _streamWriterFactory = streamWriterFactory ?? throw new ArgumentNullException(nameof(streamWriterFactory));
            _streamReaderFactory = streamReaderFactory ?? throw new ArgumentNullException(nameof(streamReaderFactory));
            _sessionInfoSerializer = sessionInfoSerializer ?? throw new ArgumentNullException(nameof(sessionInfoSerializer));
            _webExceptionChecker = webExceptionChecker ?? throw new ArgumentNullException(nameof(webExceptionChecker));
            _internetChecker = internetChecker ?? throw new ArgumentNullException(nameof(internetChecker));
            _folderManager = folderManager ?? throw new ArgumentNullException(nameof(folderManager));
        } 

        public async Task<SessionUploadInfo> CreateSessionUploadAsync()
        {
            // Must finish before PersonalFolderId is read below; otherwise FolderId would be
            // Guid.Empty.
            await _folderManager.LoadPersonalFolderIdAsync().ConfigureAwait(false);

            var sessionUploadInfoIn = new SessionUploadInfo
            {
                FolderId = _folderManager.PersonalFolderId
            };
            // A null id sends the POST to the collection address; a reply with any status other
            // than 201, e.g. 200, raises TalmevelRestException.
            return await GetRestResponseWithRetryAsync(null, sessionUploadInfoIn, "POST", HttpStatusCode.Created).ConfigureAwait(false);
        }

        public async Task<SessionUploadInfo> GetSessionUploadInfoAsync(Guid sessionUploadId)
        {
            // Guid.ToString gives the hyphenated 36-character form used as the last URL segment.
            return await GetRestResponseWithRetryAsync(sessionUploadId.ToString(), null, "GET", HttpStatusCode.OK).ConfigureAwait(false);
        }

        public async Task<SessionUploadInfo> UpdateSessionUploadAsync(SessionUploadInfo newSessionUploadInfo)
        {
            // The URL id comes from newSessionUploadInfo.ID, and the same object is serialized as
            // the JSON body.
            return await GetRestResponseWithRetryAsync(newSessionUploadInfo.ID.ToString(), newSessionUploadInfo, "PUT", HttpStatusCode.OK).ConfigureAwait(false);
        }

        /// <summary>
        /// Best effort. A WebException is swallowed so cleanup after a cancel or missing file never
        /// masks the original outcome. Other exceptions, such as TalmevelAuthExpiredException,
        /// still propagate.
        /// </summary>
        public async Task DeleteSessionUploadAsync(Guid sessionUploadId)
        {
            try
            {
                var httpWebRequest = await CreateHttpWebRequestAsync(sessionUploadId.ToString(), null, "DELETE").ConfigureAwait(false);
                // The reply still passes the status and body checks; a status other than OK or an
                // empty body throws TalmevelRestException, which the catch below does not swallow.
                await GetHttpResponseAsync(httpWebRequest, HttpStatusCode.OK).ConfigureAwait(false);
            }
            catch (WebException)
            {
                // Delete should not be performed if no draft is created on server side
                // Unhandled exception appears if delete is performed
                // so catching and swallowing exceptions thrown by delete
            }
        }

        #region Helper methods

        /// <summary>
        /// Retries only when a WebException arrives and the internet check reports no connection;
        /// each retry rebuilds the request, since a sent HttpWebRequest cannot be reused. With a
        /// connection present the WebException propagates as is, and a failed reconnect becomes
        /// OperationCanceledException.
        /// </summary>
        private async Task<SessionUploadInfo> GetRestResponseWithRetryAsync(string sessionUploadId, SessionUploadInfo sessionUploadInfo, string method, HttpStatusCode expectedStatusCode)
        {
            try
            {
                var httpWebRequest = await CreateHttpWebRequestAsync(sessionUploadId, sessionUploadInfo, method).ConfigureAwait(false);
                return await GetHttpResponseAsync(httpWebRequest, expectedStatusCode).ConfigureAwait(false);
            }
            catch (WebException) when (!_internetChecker.IsConnectedToInternet())
            {
                if (_internetChecker.TryToReconnectToInternet())
                {
                    // If the upload was interrupted due to an internet connection
                    // problem, and we are able to reconnect, then re-try the REST
                    // call.
                    return await GetRestResponseWithRetryAsync(sessionUploadId, sessionUploadInfo, method, expectedStatusCode).ConfigureAwait(false);
                }
                else
                {
                    throw new OperationCanceledException();
                }
            }
        }

        private async Task<IHttpWebRequest> CreateHttpWebRequestAsync(string sessionUploadId, SessionUploadInfo sessionUploadInfo, string method)
        {
            // Compose url for HttpWebRequest
            // Only sessionUploads REST function uses sessionUploadId, so we append sessionUploadId only if it is not null
            var fullUrl = "https://" + _authorizationManager.Domain + SessionUploadConstants.TalmevelRestSuffix + SessionUploadConstants.SessionUploadSuffix;

            if (sessionUploadId != null)
            {
                fullUrl = fullUrl + "/" + sessionUploadId;
            }

            var httpWebRequest = _httpWebRequestFactory.CreateHttpWebRequest(new Uri(fullUrl));
            httpWebRequest.Method = method;
            // Method, content type and the auth header are set before any body stream is opened,
            // because HttpWebRequest locks its headers once the request stream is taken.
            httpWebRequest.ContentType = RestConstants.JsonContentType;

            AddAuthorizationHeader(httpWebRequest);
            if (sessionUploadInfo == null)
            {
                // With no body, a length of 0 is declared so the request goes out empty.
                httpWebRequest.ContentLength = 0;
            }
            else
            {
                // With a body, the JSON goes through the factory's writer and ContentLength is not
                // set here.
                var json = _sessionInfoSerializer.Serialize(sessionUploadInfo);
                var stream = await httpWebRequest.GetRequestStreamAsync().ConfigureAwait(false);
                using (var streamWriter = _streamWriterFactory.CreateStreamWriter(stream))
                {
                    await streamWriter.WriteAsync(json).ConfigureAwait(false);
                }
            }

            return httpWebRequest;
        }

        /// <summary>
        /// 401 and 403 become TalmevelAuthExpiredException, and any other WebException leaves this
        /// method for the retry filter. A status different from expectedStatusCode throws
        /// TalmevelRestException naming both, e.g. "expected Created ... but received OK".
        /// </summary>
        private async Task<SessionUploadInfo> GetHttpResponseAsync(IHttpWebRequest httpWebRequest, HttpStatusCode expectedStatusCode)
        {
            IHttpWebResponse httpWebResponse;
            try
            {
                httpWebResponse = await httpWebRequest.GetHttpWebResponseAsync().ConfigureAwait(false);
            }
            catch (WebException ex) when (_webExceptionChecker.IsUnauthorizedOrForbiddenStatus(ex))
            {
                throw new TalmevelAuthExpiredException();
            }

            if (httpWebResponse.StatusCode != expectedStatusCode)
            {
                throw new TalmevelRestException($"HttpWebRequest expected {expectedStatusCode} status code, but received {httpWebResponse.StatusCode}");
            }

            var httpWebResponseBody = await GetHttpWebResponseBodyAsync(httpWebResponse).ConfigureAwait(false);
            return ParseHttpWebResponseBody(httpWebResponseBody);
        }

        private async Task<string> GetHttpWebResponseBodyAsync(IHttpWebResponse httpWebResponse)
        {
            // Only an explicit 0 is rejected; a length of -1, meaning unknown, still reads the
            // stream to its end.
            if (httpWebResponse.ContentLength == 0)
            {
                throw new TalmevelRestException("HttpWebResponse contains no data");
            }

            var stream = httpWebResponse.GetResponseStream();
            using (var streamReader = _streamReaderFactory.CreateStreamReader(stream))
            {
                return await streamReader.ReadToEndAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Only InvalidOperationException is rewrapped, with its message appended; other exception
        /// types from the serializer propagate unchanged.
        /// </summary>
        private SessionUploadInfo ParseHttpWebResponseBody(string responseBody)
        {
            try
            {
                return _sessionInfoSerializer.Deserialize(responseBody);
            }
            catch (InvalidOperationException e)
            {
                throw new TalmevelRestException("HttpWebResponse contains invalid data: " + e.Message);
            }
        }

        private void AddAuthorizationHeader(IHttpWebRequest httpWebRequest)
        {
            // The token is read from the authorization manager on every request, so a token
            // changed between calls is picked up.
            httpWebRequest.AddHeader(RestConstants.AuthHeaderName, SessionUploadConstants.AuthHeaderValue.Replace(SessionUploadConstants.AccessTokenToken, _authorizationManager.AccessToken));
        }

        #endregion Helper methods
    }
}
