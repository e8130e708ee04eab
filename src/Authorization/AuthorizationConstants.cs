/*
 * Holds the fixed strings for browser sign-in and the OAuth token exchange. The URL and form-body
 * templates contain brace placeholders that AuthorizationManager fills with string.Replace. The
 * rest are the parameter, header and path names those requests use.
 */
namespace Talmevel.Authorization
{
    public static class AuthorizationConstants
    {
        public const string ClientId = "YOUR_CLIENT_ID";

        /// <summary>
        /// The domain of the platform's hosts, under which the sign-in page also lies.
        /// </summary>
        public const string PlatformDomain = "videoplatform.example";

        public const string CamtasiaProductName = "camtasiastudio";
        public const string AuthProtocolPath = "output/talmevel/auth";
        public const string TalmevelOauthTokenPath = "/Talmevel/oauth2/connect/token";

        /// <summary>
        /// The templates below are matched literally by Replace, so each placeholder must appear
        /// exactly as written there; if it does not, Replace leaves the template unchanged and the
        /// raw placeholder is sent.
        /// </summary>
        public const string ProtocolSchemeToken = "{protocolScheme}";
        public const string CodeVerifierToken = "{codeVerifier}";
        public const string CodeChallengeToken = "{codeChallenge}";
        public const string SignInCodeToken = "{signInCode}";
        public const string RedirectUriToken = "{redirectUri}";
        public const string RefreshTokenToken = "{refreshToken}";

        /// <summary>
        /// The same list gates both the scheme used to launch sign-in and the scheme of the
        /// callback URI; Contains compares case-sensitively.
        /// </summary>
        public static readonly string[] AllowedProtocolSchemes = {"techsmithcamtasia", "techsmithsnagit"};
        /// <summary>
        /// The template is already URL-encoded, with the authorize parameters escaped once more
        /// inside redirectParams. The scheme and code challenge are inserted as given, without
        /// further escaping.
        /// </summary>
        public static readonly string SignInUrl =
            "https://login.videoplatform.example/?" +
            "destination=%2fTalmevel%2foauth2%2fconnect%2fauthorize&" +
            "redirectParams=client_id%3dYOUR_CLIENT_ID" +
            "%26scope%3dapi%20openid%20profile%20offline_access%26redirect_uri%3d{protocolScheme}%3a%2f%2foutput%2ftalmevel%2fauth" +
            "%26response_type%3dcode%20token%26code_challenge%3d{codeChallenge}%26code_challenge_method%3dS256";
        /// <summary>
        /// This form body exchanges the sign-in code; the caller escapes each value with
        /// Uri.EscapeDataString before substituting it.
        /// </summary>
        public static readonly string OauthTokensUrlParams =
            "grant_type=authorization_code&" +
            "code={signInCode}&" +
            "redirect_uri={redirectUri}&code_verifier={codeVerifier}";
        public static readonly string RefreshTokenUrlParams =
            "grant_type=refresh_token&" +
            "refresh_token={refreshToken}";

        /// <summary>
        /// The key keeps the leading '#' because Uri.Fragment includes it and ParseQueryString
        /// strips only a leading '?'. So for '#code=abc&amp;access_token=xyz' the first key is
        /// '#code'.
        /// </summary>
        public const string SignInCodeParam = "#code";
        public const string AccessTokenParam = "access_token";
        public const string UsernameClaimType = "name";
        
        public const string AuthorizationHeaderName = "Authorization";
        public const string AuthorizationHeaderValue =
            "Basic YOUR_BASE64_CLIENT_CREDENTIALS";
        public const string OauthRequestContentType = "application/x-www-form-urlencoded; charset=utf-8";
    }
}
