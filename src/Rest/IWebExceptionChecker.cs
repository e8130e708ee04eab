using System.Net;

namespace Talmevel.Rest
{
    /// <summary>
    /// A class for checking error conditions of web exceptions.
    /// </summary>
    public interface IWebExceptionChecker
    {
        /// <summary>
        /// Returns whether the web request returned unauthorized (401) or forbidden (403) status code.
        /// </summary>
        /// <param name="e">The exception to inspect.</param>
        /// <returns><c>true</c> if the web request returned unauthorized or forbidden status codes.</returns>
        bool IsUnauthorizedOrForbiddenStatus(WebException e);

        /// <summary>
        /// Returns whether the web request returned bad request (400) status code.
        /// </summary>
        /// <param name="e">The exception to inspect.</param>
        /// <returns><c>true</c> if the web request returned bad request status codes.</returns>
        bool IsBadRequestStatus(WebException e);
    }
}
