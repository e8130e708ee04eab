// Stand-in for the host's plug-in SDK: the host's side of the protocol (custom URL scheme) handling.
using System;

namespace TechSmith.ExtensibilityFramework.Plugins
{
    /// <summary>
    /// Gives a plug-in the URL scheme that the host is registered for, and the links that arrive on it.
    /// </summary>
    public interface IProtocolContext
    {
        /// <summary>
        /// The URL scheme that the host is registered for, for example "techsmithcamtasia".
        /// </summary>
        string ProtocolScheme { get; }

        /// <summary>
        /// Raised when the host is started with a link of its scheme, such as a browser's sign-in callback.
        /// </summary>
        event EventHandler<ProtocolEventArgs> ProtocolStringReceived;
    }
}
