namespace Talmevel.Rest
{
    /// <summary>
    /// Constants that represent values relevant to HTTP requests and responses.
    /// </summary>
    public static class RestConstants
    {
        /// <summary>
        /// The UT-8 JSON content type header.
        /// </summary>
        public const string JsonContentType = "application/json; charset=utf-8";

        /// <summary>
        /// The UTF-8 SOAP content-type header.
        /// </summary>
        public const string SoapContentType = "text/xml; charset=utf-8";

        /// <summary>
        /// The name of the #ASPXAUTH Talmevel authentication cookie.
        /// </summary>
        public const string AuthCookieName = ".ASPXAUTH";

        /// <summary>
        /// The Authorization HTTP request header name.
        /// </summary>
        public const string AuthHeaderName = "Authorization";

        /// <summary>
        /// The SOAPAction HTTP request header name.
        /// </summary>
        public const string SoapHeaderName = "SOAPAction";

        /// <summary>
        /// The Set-Cookie HTTP response header name.
        /// </summary>
        public const string SetCookieHeaderName = "Set-Cookie";
    }
}
