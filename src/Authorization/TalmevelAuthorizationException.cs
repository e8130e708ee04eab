using System;

namespace Talmevel.Authorization
{
    /// <summary>
    /// An Exception that represents an exception in <see cref="AuthorizationManager"/>
    /// </summary>
    public class TalmevelAuthorizationException : Exception
    {
        public TalmevelAuthorizationException() : base()
        {
        }

        public TalmevelAuthorizationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException, so its cause and stack trace stay with
        /// this error.
        /// </summary>
        public TalmevelAuthorizationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
