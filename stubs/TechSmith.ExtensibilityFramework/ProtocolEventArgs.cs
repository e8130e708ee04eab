// Stand-in for the host's plug-in SDK: the link that the host received on its URL scheme.
using System;

namespace TechSmith.ExtensibilityFramework.Plugins
{
    public class ProtocolEventArgs : EventArgs
    {
        public ProtocolEventArgs(string protocolString)
        {
            ProtocolString = protocolString;
        }

        /// <summary>
        /// The whole link, scheme included.
        /// </summary>
        public string ProtocolString { get; }
    }
}
