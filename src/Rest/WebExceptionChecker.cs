/*
 * Classifies a WebException by the HTTP status of its response. Exceptions with no response, such
 * as connection failures, match neither check.
 */
using System.Net;

namespace Talmevel.Rest
{
    public class WebExceptionChecker : IWebExceptionChecker
    {
        public bool IsUnauthorizedOrForbiddenStatus(WebException e)
        {
            if (e.Response == null)
            {
                return false;
            }

            var httpResponse = (HttpWebResponse)e.Response;
            // True for 401 or 403; RefreshAccessToken signs the user out on this result or on a
            // 400 from IsBadRequestStatus.
            return httpResponse.StatusCode == HttpStatusCode.Unauthorized
                   || httpResponse.StatusCode == HttpStatusCode.Forbidden;
        }

        public bool IsBadRequestStatus(WebException e)
        {
            if (e.Response == null)
            {
                return false;
            }

            var httpResponse = (HttpWebResponse)e.Response;
            return httpResponse.StatusCode == HttpStatusCode.BadRequest;
        }
    }
}
