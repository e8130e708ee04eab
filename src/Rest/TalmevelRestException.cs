/*
 * Exception type for REST failures, with the three standard constructors: none, a message, or a
 * message plus the causing exception.
 */
using System;

namespace Talmevel.Rest
{
    public class TalmevelRestException : Exception
    {
        public TalmevelRestException()
        {
        }

        public TalmevelRestException(string message)
            : base(message)
        {
        }
        
        public TalmevelRestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
