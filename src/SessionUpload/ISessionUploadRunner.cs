using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Talmevel.SessionUpload
{
    /// <summary>
    /// An interface describing the upload process.
    /// </summary>
    public interface ISessionUploadRunner
    {
        /// <summary>
        /// The session title.
        /// </summary>
        string OutputTitle { get; set; }

        /// <summary>
        /// The session description.
        /// </summary>
        string OutputDescription { get; set; }

        /// <summary>
        /// Whether the session should include captions or not.
        /// </summary>
        bool IncludeCaptions { get; set; }

        /// <summary>
        /// Responsible for uploading the given files and any necessary resources to Talmevel.
        /// </summary>
        /// <param name="files">File Metadata for the files to be used for output.</param>
        /// <param name="outputListener">Output Listener for reporting progress and errors to TSCC.</param>
        /// <param name="cancellationToken">The token to use for monitoring cancellation.</param>
        /// <returns>OutputResultInfo about the outcome of the plug-in execution.</returns>
        Task<OutputResultInfo> RunSessionUploadAsync(IEnumerable<FileMetadata> files, IOutputListener outputListener, CancellationToken cancellationToken);
    }
}
