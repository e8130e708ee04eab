/*
 * Signs the user in through the browser using an OAuth authorization code with PKCE, then
 * exchanges and refreshes tokens and keeps them in a cache. LaunchWebSignIn creates the PKCE codes
 * and opens the sign-in URL. The redirect comes back as a protocol string;
 * OnProtocolStringReceived checks it, takes the sign-in code and a JWT access token from its
 * fragment, and POSTs to the token endpoint. The JWT's issuer host becomes Domain, and every token
 * request is sent there, so a JWT must have been loaded before a refresh. A successful exchange or
 * refresh raises UserSignedIn; SignOut clears everything and raises UserSignedOut.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Talmevel.Rest;
using TechSmith.ExtensibilityFramework.Plugins;

namespace Talmevel.Authorization
{
    public class AuthorizationManager : IAuthorizationManager
    {
        private readonly IProtocolContext _protocolContext;
        private readonly IProcess _process;
        private readonly IPkceFactory _pkceFactory;
        private readonly IJwtSecurityTokenHandlerFactory _jwtSecurityTokenHandlerFactory;
        private readonly IHttpWebRequestFactory _httpWebRequestFactory;
        private readonly IStreamReaderFactory _streamReaderFactory;
        private readonly IAuthorizationWebInfoSerializer _authorizationWebInfoSerializer;
        private readonly IAuthorizationCache _authorizationCache;
        private readonly IWebExceptionChecker _webExceptionChecker;
        private readonly IInternetChecker _internetChecker;
        /// <summary>
        /// An issuer host is accepted only if it equals this domain or is a subdomain of it.
        /// </summary>
        private readonly string _platformDomain;

        /// <summary>
        /// These two fields carry state from the launch and the callback into the token request.
        /// _pkceCodes stays null until LaunchWebSignIn runs, and callbacks that arrive before then
        /// are ignored.
        /// </summary>
        private string _signInCode;
        private PkceCodes _pkceCodes;

        public event EventHandler UserSignedIn;
        public event EventHandler UserSignedOut;

        public AuthorizationManager(
            IProtocolContext protocolContext,
            IProcess process,
            IPkceFactory pkceFactory,
            IJwtSecurityTokenHandlerFactory jwtSecurityTokenHandlerFactory,
            IHttpWebRequestFactory httpWebRequestFactory,
            IStreamReaderFactory streamReaderFactory,
            IAuthorizationWebInfoSerializer authorizationWebInfoSerializer,
            IAuthorizationCache authorizationCache,
            IWebExceptionChecker webExceptionChecker,
            IInternetChecker internetChecker,
            string platformDomain)
        {
            _protocolContext = protocolContext ?? throw new ArgumentNullException(nameof(protocolContext));
            _process = process ?? throw new ArgumentNullException(nameof(process));
            _pkceFactory = pkceFactory ?? throw new ArgumentNullException(nameof(pkceFactory));
            _jwtSecurityTokenHandlerFactory = jwtSecurityTokenHandlerFactory
                                              ?? throw new ArgumentNullException(nameof(jwtSecurityTokenHandlerFactory));
            _httpWebRequestFactory = httpWebRequestFactory ?? throw new ArgumentNullException(nameof(httpWebRequestFactory));
            _streamReaderFactory = streamReaderFactory ?? throw new ArgumentNullException(nameof(streamReaderFactory));
            _authorizationWebInfoSerializer = authorizationWebInfoSerializer
                                              ?? throw new ArgumentNullException(nameof(authorizationWebInfoSerializer));
            _authorizationCache = authorizationCache ?? throw new ArgumentNullException(nameof(authorizationCache));
            _webExceptionChecker = webExceptionChecker ?? throw new ArgumentNullException(nameof(webExceptionChecker));
            _internetChecker = internetChecker ?? throw new ArgumentNullException(nameof(internetChecker));
            _platformDomain = platformDomain ?? throw new ArgumentNullException(nameof(platformDomain));

            // Browser redirects reach this manager only through this event.
            _protocolContext.ProtocolStringReceived +=
                OnProtocolStringReceived;
        }

        /// <summary>
        /// IsSignedIn becomes true only after a successful code exchange or refresh.
        /// LoadCachedTokens restores the tokens but leaves it false.
        /// </summary>
        public bool IsSignedIn { get; private set; }
        public string AccessToken { get; private set; }
        public string RefreshToken { get; private set; }
        public string Username { get; private set; }
        public Guid UserId { get; private set; }
        public string Domain { get; private set; }
        
        /// <summary>
        /// Restores the cached pair only when both tokens are non-blank and the access token passes
        /// the JWT and issuer checks. Otherwise all credentials stay reset. A
        /// TalmevelAuthorizationException is swallowed, but other parse errors, such as a subject
        /// that is not a GUID, propagate.
        /// </summary>
        public void LoadCachedTokens()
        {
            ResetCredentials();

            var accessToken = _authorizationCache.AccessToken;
            var refreshToken = _authorizationCache.RefreshToken;
            if (string.IsNullOrWhiteSpace(accessToken) || string.IsNullOrWhiteSpace(refreshToken))
            {
                return;
            }

            try
            {
                LoadUserDataFromToken(accessToken);
            }
            catch (TalmevelAuthorizationException)
            {
                return;
            }

            // The tokens are assigned only after the user data loads, so a rejected JWT never
            // becomes AccessToken.
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }

        /// <summary>
        /// Throws for a scheme outside AllowedProtocolSchemes. Each call replaces the PKCE pair, so
        /// only the verifier from the latest launch is sent with a later code exchange.
        /// </summary>
        public void LaunchWebSignIn()
        {
            var protocolScheme = _protocolContext.ProtocolScheme;

            if (AuthorizationConstants.AllowedProtocolSchemes.Contains(protocolScheme) == false)
            {
                throw new TalmevelAuthorizationException("Protocol scheme not recognized: " + protocolScheme);
            }

            _pkceCodes = _pkceFactory.GeneratePkceCodes();

            var signInUrl = AuthorizationConstants.SignInUrl
                .Replace(AuthorizationConstants.ProtocolSchemeToken, protocolScheme)
                .Replace(AuthorizationConstants.CodeChallengeToken, _pkceCodes.CodeChallenge);

            // The sign-in result does not come from this call; it arrives later through
            // ProtocolStringReceived.
            _process.Start(signInUrl);
        }

        public void SignOut()
        {
            ResetCredentials();
            // Writing the reset empty strings to the cache makes the next LoadCachedTokens find no
            // tokens.
            CacheTokens();
            UserSignedOut?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// With no refresh token, signs out instead of sending a request. A 401, 403 or 400 from
        /// the token endpoint also signs out. Any other WebException while offline asks the user to
        /// reconnect: on success it retries recursively, and on cancel it throws
        /// OperationCanceledException. WebExceptions while online, and missing tokens in the reply,
        /// propagate.
        /// </summary>
        public void RefreshAccessToken()
        {
            if (string.IsNullOrWhiteSpace(RefreshToken))
            {
                SignOut();
                return;
            }

            try
            {
                var httpWebRequest = CreateRefreshTokenWebRequest();
                var tokenJson = GetTokenWebResponse(httpWebRequest);
                LoadTokensFromJson(tokenJson);
                IsSignedIn = true;
                UserSignedIn?.Invoke(this, EventArgs.Empty);
            }
            catch (WebException e) when(_webExceptionChecker.IsUnauthorizedOrForbiddenStatus(e) 
                                        || _webExceptionChecker.IsBadRequestStatus(e))
            {
                SignOut();
            } 
            catch (WebException) when(_internetChecker.IsConnectedToInternet() == false)
            {
                if(_internetChecker.TryToReconnectToInternet())
                {
                    RefreshAccessToken();
                }
                else
                {
                    throw new OperationCanceledException();
                }  
            }
        }

        /// <summary>
        /// Ignores URIs with a foreign scheme or path, and callbacks before any LaunchWebSignIn.
        /// Credentials are reset before parsing, so a malformed reply leaves the user signed out.
        /// Exceptions from ParseSignInResponse propagate to whoever raised the event. The reconnect
        /// path re-enters with the same event args and repeats the reset and the parsing.
        /// </summary>
        private void OnProtocolStringReceived(object sender, ProtocolEventArgs e)
        {
            // new Uri throws UriFormatException when the string is not an absolute URI.
            var protocolUri = new Uri(e.ProtocolString);
            if (VerifyProtocolUri(protocolUri) == false || _pkceCodes == null)
            {
                return;
            }

            ResetCredentials();

            ParseSignInResponse(protocolUri);

            try
            {
                var httpWebRequest = CreateAccessTokenWebRequest();
                var tokenJson = GetTokenWebResponse(httpWebRequest);
                LoadTokensFromJson(tokenJson);
                IsSignedIn = true;
                UserSignedIn?.Invoke(this, EventArgs.Empty);
            }
            catch (WebException) when(_internetChecker.IsConnectedToInternet() == false)
            {
                if(_internetChecker.TryToReconnectToInternet())    
                {
                    OnProtocolStringReceived(sender, e);
                }
                else
                {
                    throw new OperationCanceledException();
                }
                 
            }
        }

        private void ParseSignInResponse(Uri responseUri)
        {
            // Example: the fragment '#code=abc&access_token=xyz' yields 'abc' for the '#code' key.
            _signInCode = HttpUtility.ParseQueryString(responseUri.Fragment).Get(AuthorizationConstants.SignInCodeParam);
            if (string.IsNullOrWhiteSpace(_signInCode))
            {
                throw new TalmevelAuthorizationException("Sign in code was not found");
            }

            // The access token from the same fragment supplies UserId, Domain and Username. A
            // missing token fails CanReadToken, which throws.
            var jwtAccessToken = HttpUtility.ParseQueryString(responseUri.Fragment).Get(AuthorizationConstants.AccessTokenParam);
            LoadUserDataFromToken(jwtAccessToken);
        }

        private IHttpWebRequest CreateAccessTokenWebRequest()
        {
            var redirectUri = $"{_protocolContext.ProtocolScheme}://{AuthorizationConstants.AuthProtocolPath}";
            var requestBodyString = AuthorizationConstants.OauthTokensUrlParams
                                                          .Replace(AuthorizationConstants.SignInCodeToken, Uri.EscapeDataString(_signInCode))
                                                          .Replace(AuthorizationConstants.RedirectUriToken, Uri.EscapeDataString(redirectUri))
                                                          .Replace(AuthorizationConstants.CodeVerifierToken, Uri.EscapeDataString(_pkceCodes.CodeVerifier));

            return CreateTokenWebRequest(requestBodyString);
        }

        private IHttpWebRequest CreateRefreshTokenWebRequest()
        {
            var requestBodyString = AuthorizationConstants.RefreshTokenUrlParams
                .Replace(AuthorizationConstants.RefreshTokenToken, Uri.EscapeDataString(RefreshToken));

            return CreateTokenWebRequest(requestBodyString);
        }

        /// <summary>
        /// Posts to the token path on Domain, the issuer host of the last loaded JWT, so a JWT must
        /// have been loaded first.
        /// </summary>
        private IHttpWebRequest CreateTokenWebRequest(string requestBodyString)
        {
            var httpWebRequestUrl = $"https://{Domain}{AuthorizationConstants.TalmevelOauthTokenPath}";
            var httpWebRequest = _httpWebRequestFactory.CreateHttpWebRequest(new Uri(httpWebRequestUrl));
            httpWebRequest.Method = "POST";

            var requestBodyBuffer =
                Encoding.UTF8.GetBytes(requestBodyString);
            httpWebRequest.ContentType = AuthorizationConstants.OauthRequestContentType;
            // ContentLength is the UTF-8 byte count, not the character count, and it is set before
            // the body is written.
            httpWebRequest.ContentLength = requestBodyBuffer.Length;

            AddAuthorizationHeaderToRequest(httpWebRequest);

            // Closing the stream finishes the body before GetTokenWebResponse asks for the
            // response.
            using (var postStream = httpWebRequest.GetRequestStream())
            {
                postStream.Write(requestBodyBuffer, 0, requestBodyBuffer.Length);
            }

            return httpWebRequest;
        }

        /// <summary>
        /// Reads the whole body in 4096-char chunks until Read returns 0, and closes the response
        /// even when reading throws. Exceptions from GetHttpWebResponse reach the callers'
        /// WebException filters unchanged.
        /// </summary>
        private string GetTokenWebResponse(IHttpWebRequest httpWebRequest)
        {
            var response = httpWebRequest.GetHttpWebResponse();
            try
            {
                var responseStream = response.GetResponseStream();
                var tokenJson = new StringBuilder();
                var buffer = new char[4096];
                using (var reader = _streamReaderFactory.CreateStreamReader(responseStream))
                {
                    int read;
                    while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        tokenJson.Append(buffer, 0, read);
                    }
                }

                return tokenJson.ToString();
            }
            finally
            {
                response.Close();
            }
        }

        private static void AddAuthorizationHeaderToRequest(IHttpWebRequest httpWebRequest)
        {
            httpWebRequest.AddHeader(AuthorizationConstants.AuthorizationHeaderName,
                AuthorizationConstants.AuthorizationHeaderValue);
        }

        private static bool VerifyProtocolUri(Uri protocolUri)
        {
            if (AuthorizationConstants.AllowedProtocolSchemes.Contains(protocolUri.Scheme) == false)
            {
                return false;
            }

            var authPath = protocolUri.Host + protocolUri.AbsolutePath;
            return string.Equals(
                authPath.TrimEnd(new[] { '/' }),
                AuthorizationConstants.AuthProtocolPath,
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sets UserId from the subject, and Guid's constructor throws FormatException if the
        /// subject is not a GUID. Example with domain 'videoplatform.example':
        /// 'login.videoplatform.example' passes, while 'othervideoplatform.example' fails because
        /// the suffix check includes the dot.
        /// </summary>
        private void LoadUserDataFromToken(string token)
        {
            var jwtSecurityTokenHandler = _jwtSecurityTokenHandlerFactory.CreateJwtSecurityTokenHandler();
            if (jwtSecurityTokenHandler.CanReadToken(token) == false)
            {
                throw new TalmevelAuthorizationException("Cannot read JWT token");
            }

            var securityToken = jwtSecurityTokenHandler.ReadToken(token);
            UserId = new Guid(securityToken.Subject);
            var issuerUri = new Uri(securityToken.Issuer);
            // The token requests go to the issuer's host, so only a host of the platform's domain is taken.
            if (string.Equals(issuerUri.Host, _platformDomain, StringComparison.OrdinalIgnoreCase) == false
                && issuerUri.Host.EndsWith("." + _platformDomain, StringComparison.OrdinalIgnoreCase) == false)
            {
                throw new TalmevelAuthorizationException("Token issuer not recognized: " + issuerUri.Host);
            }

            Domain = issuerUri.Host;
            Username = securityToken.GetClaimFromType(AuthorizationConstants.UsernameClaimType);
        }

        /// <summary>
        /// Nothing is replaced or cached unless both tokens are present; id_token is not used.
        /// </summary>
        private void LoadTokensFromJson(string tokenJson)
        {
            var info = _authorizationWebInfoSerializer.Deserialize(tokenJson);

            if (string.IsNullOrWhiteSpace(info.access_token))
            {
                throw new TalmevelAuthorizationException("OAuth access token was not found");
            }

            if (string.IsNullOrWhiteSpace(info.refresh_token))
            {
                throw new TalmevelAuthorizationException("OAuth refresh token was not found");
            }

            AccessToken = info.access_token;
            RefreshToken = info.refresh_token;

            // Caching here persists every successful exchange or refresh immediately.
            CacheTokens();
        }

        private void CacheTokens()
        {
            _authorizationCache.AccessToken = AccessToken;
            _authorizationCache.RefreshToken = RefreshToken;
        }

        /// <summary>
        /// Empty strings are used rather than null, so the public token and user values are
        /// non-null after a reset.
        /// </summary>
        private void ResetCredentials()
        {
            IsSignedIn = false;
            AccessToken = string.Empty;
            RefreshToken = string.Empty;
            Username = string.Empty;
            UserId = Guid.Empty;
            Domain = string.Empty;
        }
    }
}
