// Stand-in for the host's plug-in SDK: what an output plug-in hands back to the host.
using System;

namespace TechSmith.ExtensibilityFramework.Plugins.Output
{
    public class OutputResultInfo
    {
        public OutputResult Result { get; set; }

        /// <summary>
        /// The text that the host shows the user.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Where the output went, for example a share link.
        /// </summary>
        public string OutputLocation { get; set; }

        /// <summary>
        /// What the host runs when the user asks to open the output's destination.
        /// </summary>
        public Action OpenOutputDestinationAction { get; set; }

        /// <summary>
        /// What the host puts on the clipboard.
        /// </summary>
        public string ClipboardData { get; set; }
    }
}
