/*
 * Signals a 401 or 403 reply; both managers throw it in place of the WebException, so their retry
 * filters never match it.
 */
using System;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// Authorization expired
    /// </summary>
    public class TalmevelAuthExpiredException : Exception
    {
        public TalmevelAuthExpiredException() { }

        public TalmevelAuthExpiredException(string message) : base(message) { }

        public TalmevelAuthExpiredException(string message, Exception innerException) : base(message, innerException) { }
    }
}
